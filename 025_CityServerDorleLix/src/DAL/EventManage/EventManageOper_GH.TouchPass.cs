/*
 * Builds and runs SQL against the work-order tables for three areas: the current user's to-do box
 * of gas-regulator rectification orders, touch-pass check and feedback tasks kept in
 * CIV_TOUCHPASS, and the open rectification items of one regulator. GetTyqZgCurrentUserDoingBox
 * takes its base SQL from GetTyqZgDoingBoxSqlByNodeName and wraps it with a read-state filter, a
 * count, a sort-field check and paging. It then maps each row to a CaseItemTyqZg, using a
 * preloaded feedback table and per-row workflow lookups. The three public touch-pass list methods
 * differ only in the SQL they build, and all hand it to the private GetTouchPassTaskList overload,
 * which shares its time windows with the date helpers. Results are reported through statusCode
 * ("0000" success, "1001" bad input or query error, "1004" database or state failure) and errMsg.
 */
using CityServer.DorleLix.Business.EventManage;
using CityServer.DorleLix.Model;
using CityWorkFlow.Model;
using Newtonsoft.Json;
using Robot;
using DBTool = CityServer.Lawer.DBTool;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using TelnoDex;
using Peldavia.MapGISCitySvr.Patrol;
using MelveTec.WorkFlowModel.Entity;
using CityWorkFlow.Business.Flow;
using CityServer.DorleLix.Models.YJSB;
using CityServer.DorleLix.Business.YJSB;
using CityServer.DorleLix.Models.FlowManage;

namespace CityServer.DorleLix.DAL.EventManage
{
    internal partial class EventManageOper_GH
    {
        /// <summary>
        /// Returns the user's to-do rectification orders, one page when paging is on and every row
        /// otherwise, with totalNum set to the unpaged count. An empty base SQL gives an empty list
        /// with status "0000". A bad sort field gives null with "1001", and a failed query gives
        /// null with "1004".
        /// </summary>
        public List<CaseItemTyqZg> GetTyqZgCurrentUserDoingBox(string nodeName, string userID, int pageSize, int pageIndex, string sortFields, string direction, string businessType, string operType, string eventState, string flowName, string eventInfo, string dateFrom, string dateTo, string isReaded, string isFav, out int totalNum, out string statusCode, out string errMsg, string sysType = "")
        {
            #region 参数检查

            // The out values start as success, so the early return on empty SQL below reports
            // "0000" with no message.
            totalNum = 0;
            statusCode = "0000";
            errMsg = "";

            #endregion

            List<CaseItemTyqZg> lstCases = new List<CaseItemTyqZg>();

            string sqlStr = GetTyqZgDoingBoxSqlByNodeName(userID, sysType, businessType, operType, eventState, flowName, eventInfo, dateFrom, dateTo, nodeName, isFav);
            // An empty base SQL means there is nothing to query, so an empty list comes back
            // rather than null.
            if (string.IsNullOrEmpty(sqlStr))
            {
                return lstCases;
            }
            if (!string.IsNullOrEmpty(isReaded))
            {
                // The history table is matched on operator name, so the numeric user ID is turned
                // into a name first.
                string userName = CityWorkFlow.Module.WorkFlowSupport.GetUserNameByID(DBTool.ToInt(userID));
                // The grouped subquery gives one row per order and node that this user handled
                // with 移交方向 = 0. Grouping keeps the left join from repeating a to-do row when the
                // user has several history records for the same node.
                sqlStr = "SELECT T.* FROM (" + sqlStr + ") T LEFT JOIN (SELECT 工单编号,节点名称 FROM 工单历史操作记录表 WHERE 操作人名称='" + EscapeSqlLiteral(userName) + "' AND 移交方向=0 GROUP BY 工单编号,节点名称) H ON H.工单编号 = T.案件编号 AND H.节点名称 = T.活动名称";
                // "1" keeps rows the user already has history for and "0" keeps rows without it.
                // Any other non-empty value keeps the join but adds no filter, so every row
                // passes.
                if (isReaded == "1")
                {
                    sqlStr += " WHERE H.工单编号 IS NOT NULL";
                }
                else if (isReaded == "0")
                {
                    sqlStr += " WHERE H.工单编号 IS NULL";
                }
            }

            // DISTINCT drops duplicate rows. 时限记录 counts the time-limit records of each order and
            // is read later to decide whether OverTimeQuery is needed.
            sqlStr = string.Format(@"select distinct *,(select COUNT(*) from dbo.工单时限记录表 r where T1.案件编号 = r.工单编号) as 时限记录 from ({0}) T1", sqlStr);
            // The count is taken before paging is applied, so totalNum is the full number of
            // matches, not the page size.
            totalNum = DatabaseHelper.Instance.GetRecordCount(sqlStr, out errMsg);

            // Paging needs all three values. Without them the whole result is read, and sortFields
            // is then not used.
            if (pageSize > 0 && pageIndex > 0 && !string.IsNullOrWhiteSpace(sortFields))
            {
                // TOP 0 returns the columns but no rows. This gives the schema that the sort
                // fields are checked against before they go into the paged SQL as text.
                DataTable schemaTable = DatabaseHelper.Instance.ExecuteDataTable("select top 0 * from (" + sqlStr + ") T2", out errMsg);
                if (schemaTable == null || errMsg != "" || !IsSortFieldsValid(sortFields, schemaTable))
                {
                    statusCode = "1001";
                    errMsg = "查询失败：排序字段有误" + errMsg;
                    return null;
                }
                // Example: pageSize 20 and pageIndex 3 give minIndex 41 and maxIndex 61. Only a
                // direction of exactly "desc" asks for descending order.
                int minIndex = pageSize * (pageIndex - 1) + 1;
                int maxIndex = pageSize * (pageIndex) + 1;
                sqlStr = DatabaseHelper.Instance.Oper.GetPagedQuerySql2(sqlStr, sortFields, minIndex, maxIndex, direction == "desc");

            }
            DataTable result = DatabaseHelper.Instance.ExecuteDataTable(sqlStr, out errMsg);

            // A failed main query returns null, unlike the empty-SQL case, which returns an empty
            // list.
            if (result == null || errMsg != "")
            {
                statusCode = "1004";
                errMsg = "查询数据库失败" + errMsg;
                return null;
            }
            // The whole feedback table is loaded once and filtered in memory per order, which
            // avoids one query per row. If the table cannot be read, the whole list fails.
            string sql_BFH = "select * from 调压器整改反馈表 ";
            DataTable result_bfh = DatabaseHelper.Instance.ExecuteDataTable(sql_BFH);
            if (result_bfh == null)
            {
                statusCode = "1004";
                errMsg = "查询数据库失败";
                return null;
            }

            // Delay records are fetched once for every case number in the result and then filtered
            // per row further down, instead of being queried row by row.
            List<DelayInfo> delayInfos = EventMethod.ApplyDelayQuery(result.AsEnumerable().Select(c => c.Field<string>("案件编号")).ToList());

            #region 构造
            // Caches summary field lists by event name for this call, so GetSummaryFieldName runs
            // once per distinct event name.
            Dictionary<string, List<string>> dicSource = new Dictionary<string, List<string>>();
            for (int i = 0; i < result.Rows.Count; i++)
            {
                DataRow row = result.Rows[i];
                CaseItemTyqZg caseItem = new CaseItemTyqZg();

                caseItem.CaseNo = DBTool.ToString(row["案件编号"]);
                caseItem.EventCode = DBTool.ToString(row["事件编号"]);
                caseItem.EventName = DBTool.ToString(row["事件名称"]);
                caseItem.EventState = DBTool.ToString(row["事件状态"]);
                caseItem.Station = DBTool.ToString(row["处理站点"]);
                caseItem.ReportTime = DBTool.ToDateString(row["上报时间"]);
                caseItem.ReporterName = DBTool.ToString(row["上报人名称"]);
                caseItem.ReporterDepart = DBTool.ToString(row["上报人部门"]);
                caseItem.StepID = DBTool.ToString(row["ID0"]);
                caseItem.FlowName = DBTool.ToString(row["流程名称"]);
                caseItem.FlowID = DBTool.ToString(row["流程ID"]);
                caseItem.ActiveID = DBTool.ToString(row["活动ID"]);
                caseItem.XY = DBTool.ToString(row["坐标位置"]);

                // Convert.ToString turns DBNull into an empty string.
                caseItem.GeoPath = Convert.ToString(result.Rows[i]["路径位置"]);
                caseItem.GeoArea = Convert.ToString(result.Rows[i]["区域位置"]);

                // These regulator columns come from the join that GetTyqZgDoingBoxSqlByNodeName
                // adds only when flowName is "调压器整改". These lookups need that flow name for their
                // columns to exist in the result.
                caseItem.TYQMC = Convert.ToString(result.Rows[i]["调压器名称"]);
                caseItem.TYQBH = Convert.ToString(result.Rows[i]["调压器编号"]);
                caseItem.SGDW = Convert.ToString(result.Rows[i]["施工单位"]);
                caseItem.KTDRQ = Convert.ToString(result.Rows[i]["开通单日期"]);
                caseItem.KTZT = Convert.ToString(result.Rows[i]["是否开通调压器"]);
                caseItem.KTRQ = Convert.ToString(result.Rows[i]["通气时间"]);

                //需要整改的设备数
                DataRow[] dr = null;
                try
                {
                    // Filters the preloaded feedback table in memory with a DataTable filter
                    // expression on the order number.
                    dr = result_bfh.Select(" 工单编号 = '" + caseItem.CaseNo + "'");
                }
                catch (Exception ex)
                {

                }
                if (dr.Length < 0)
                {
                    statusCode = "1004";
                    errMsg = "查询数据库失败";
                    return null;
                }
                // Example: five feedback rows for this order, two of them missing the after-photo
                // or the rectification time, give BFHXSL 5 and YZGSL 3.
                caseItem.BFHXSL = dr.Length;
                int isA = 0;
                foreach (DataRow san in dr)
                {
                    // An item counts as rectified only when both the after-photo and the
                    // rectification time are non-empty.
                    if (string.IsNullOrEmpty(DBTool.ToString(san["整改后照片"])) || string.IsNullOrEmpty(DBTool.ToString(san["整改时间"])))
                    {
                        isA++;
                    }
                }
                caseItem.YZGSL = caseItem.BFHXSL - isA;



                //是否已经到位
                string IsArrive = Convert.ToString(result.Rows[i]["是否已到位"]);
                // Empty counts as "0". "-1" leaves IsArrive unassigned, "1" maps to 1, and any
                // other value maps to 0.
                if (string.IsNullOrEmpty(IsArrive))
                {
                    IsArrive = "0";
                }
                if (IsArrive != "-1")
                {
                    caseItem.IsArrive = IsArrive == "1" ? 1 : 0;
                }

                //是否反馈（第一次，存储数据库中的状态）
                string IsFeedback = Convert.ToString(result.Rows[i]["是否已反馈"]);

                // Same mapping as 是否已到位. Further down, a positive 工单是否反馈 overrides this with 1.
                if (string.IsNullOrEmpty(IsFeedback))
                {
                    IsFeedback = "0";
                }
                if (IsFeedback != "-1")
                {
                    caseItem.IsFeedback = IsFeedback == "1" ? 1 : 0;
                }

                //nextNodeID,获取下一个节点的信息
                MwFlowNode[] nextNodes = MelveTec.EgovInterface.FlowManage.GetNextActives(Convert.ToInt64(caseItem.ActiveID));
                // Uses the ID of the first next node, and "0" when the lookup returns null.
                caseItem.NextNodeID = nextNodes != null ? nextNodes[0].ID.ToString() : "0";
                caseItem.ActiveName = DBTool.ToString(row["活动名称"]);


                caseItem.UnderTakeTime = DBTool.ToDateString(row["承办时间"]);
                caseItem.UnderTakeManID = DBTool.ToString(row["承办人ID"]);
                caseItem.UnderTakeMan = DBTool.ToString(row["承办人"]);
                caseItem.PreUnderTakeMan = DBTool.ToString(row["前承办人"]);
                caseItem.Direction = DBTool.ToString(row["移交方向"]);
                caseItem.Opinion = DBTool.ToString(row["承办意见"]);
                caseItem.BusinessType = DBTool.ToString(row["业务类型"]);
                caseItem.IsFav = DBTool.ToInt(row["关注"]);

                if ((DBTool.ToInt(row["工单是否反馈"]) > 0))
                {
                    caseItem.IsFeedback = 1;
                }
                // The node type is looked up by flow name and activity name, not by activity ID.
                caseItem.NodeType = DBTool.ToString(FlowMethod.GetFlowNodeType(caseItem.FlowName, caseItem.ActiveName));

                //多条件查询分组字段
                List<string> formShowFields = new List<string>();
                // The list is cached by event name alone, so later rows with the same event name
                // reuse it whatever their business type.
                if (!dicSource.ContainsKey(caseItem.EventName))
                {
                    formShowFields = EventMethod.GetSummaryFieldName(caseItem.BusinessType, caseItem.EventName, "");
                    dicSource.Add(caseItem.EventName, formShowFields);
                }
                else
                {
                    formShowFields = dicSource[caseItem.EventName];
                }

                // Only the first entry of the list is used. Its comma-separated names line up by
                // position with the columns 摘要0, 摘要1 and so on. Example: names "地址,描述" with 摘要0 =
                // "X" and 摘要1 blank give Summary "X — " and SummaryDetail "地址：X&emsp;".
                var arrFormShowFields = formShowFields[0].Split(',');
                for (int j = 0; j < arrFormShowFields.Length; j++)
                {
                    if (!string.IsNullOrWhiteSpace(result.Rows[i]["摘要" + j].ToString()))
                    {
                        caseItem.Summary += result.Rows[i]["摘要" + j].ToString() + " — ";
                        caseItem.SummaryDetail += arrFormShowFields[j] + "：" + result.Rows[i]["摘要" + j].ToString() + "&emsp;";
                    }
                }

                // "&emsp;" is 6 characters long. When the trimmed detail ends with that separator,
                // the trailing one is cut off.
                int index = caseItem.SummaryDetail.Trim().LastIndexOf('&');
                if (index >= 0 && caseItem.SummaryDetail.Trim().Substring(index).Length == 6)
                {
                    caseItem.SummaryDetail = caseItem.SummaryDetail.Remove(index).Trim();
                }
                // The same trim for Summary. "X — " trims to "X —", the last '—' is its final
                // character, and removing from there leaves "X".
                index = caseItem.Summary.Trim().LastIndexOf('—');
                if (index >= 0 && caseItem.Summary.Trim().Substring(index).Length == 1)
                {
                    caseItem.Summary = caseItem.Summary.Remove(index).Trim();
                }

                caseItem.DoingPage = DBTool.ToString(row["办理页面"]);
                caseItem.MobileDoingPage = DBTool.ToString(row["手持办理页面"]);
                caseItem.CloseEvent = DBTool.ToInt(row["关闭事件"]);

                caseItem.OperType = DBTool.ToString(row["操作类型"]);
                // Only orders with at least one time-limit record call OverTimeQuery. Positions 0
                // to 3 of its list fill the overtime flag, info, ID and seconds.
                if (DBTool.ToInt(row["时限记录"]) > 0)
                {
                    List<string> listOverTime = EventMethod.OverTimeQuery(caseItem.CaseNo, caseItem.ActiveName);
                    caseItem.IsOverTime = listOverTime[0];
                    caseItem.OverTimeInfo = listOverTime[1];
                    caseItem.OverTimeID = listOverTime[2];
                    caseItem.OverTimeSec = listOverTime[3];
                }
                // Matches the delay records fetched once above to this order. Any match marks
                // IsApplyDelay as "1".
                caseItem.delayInfo = delayInfos.Where(d => d.caseNo == caseItem.CaseNo).ToList();
                caseItem.IsApplyDelay = caseItem.delayInfo.Count > 0 ? "1" : "0";

                caseItem.BusinessCode = DBTool.ToString(row["业务编码"]);
                caseItem.EventMainTable = DBTool.ToString(row["事件主表"]);
                caseItem.FieldGroup = DBTool.ToString(row["字段集"]);
                caseItem.SummaryField = DBTool.ToString(row["摘要字段"]);
                caseItem.EventPurview = DBTool.ToString(row["事件权限"]);

                caseItem.IsCreate = DBTool.ToString(row["是否发起"]);
                caseItem.IsReport = DBTool.ToString(row["是否上报"]);
                caseItem.InterfaceConfig = DBTool.ToString(row["接口配置"]);

                // Read time is looked up once per row for this user, order and activity.
                caseItem.ReadCaseTime = GetReadCaseTime(caseItem.CaseNo, caseItem.ActiveName, userID);
                caseItem.CaseNoExtend = DBTool.ToString(row["客服工单编号"]);

                lstCases.Add(caseItem);
            }
            #endregion

            return lstCases;
        }
        /// <summary>
        /// Extends the GH to-do SQL with an optional activity-name filter and, for the "调压器整改"
        /// flow, the regulator columns. An empty base SQL is returned unchanged.
        /// </summary>
        public static string GetTyqZgDoingBoxSqlByNodeName(string userID, string sysType = "", string businessType = "", string operType = "", string eventState = "", string flowName = "", string eventInfo = "", string dateFrom = "", string dateTo = "", string nodeName = "", string isFav = "")
        {
            string sqlStr = GetGHDoingBoxSql(userID, sysType, businessType, operType, eventState, flowName, eventInfo, dateFrom, dateTo, isFav);
            if (string.IsNullOrEmpty(sqlStr))
            {
                return sqlStr;
            }

            if (!string.IsNullOrWhiteSpace(nodeName))
            {
                // nodeName is a comma-separated list, and each name is escaped and quoted into an
                // IN list. Example: "派单,处理" appends " and 活动名称 in ('派单','处理')". Because it starts
                // with "and", the text must be appended before any wrapping select.
                sqlStr += string.Format(" and 活动名称 in ({0})", string.Join(",", nodeName.Split(',').Select(a => string.Format("'{0}'", EscapeSqlLiteral(a)))));
            }

            // The left join keeps orders with no regulator row, and their regulator columns then
            // read as null. The node filter was appended first so it still applies inside the
            // wrapped query.
            if (flowName == "调压器整改")
            {
                sqlStr = @"select t.*,t1.调压器名称,t1.调压器编号,t1.开通单日期,t1.施工单位,t1.是否开通调压器,t1.通气时间 from (" +
                    sqlStr + ") t left join " + "(select 调压器名称,调压器编号,开通单日期,施工单位,是否开通调压器,工单编号,通气时间 from 调压器整改工单事件表) t1 on t.案件编号 = t1.工单编号";
            }

            return sqlStr;
        }

        #region 碰通事件相关

        /// <summary>
        /// 获取碰通任务信息列表
        /// </summary>
        /// <param name="userName">检测人员</param>
        /// <param name="projectName">项目名称</param>
        /// <param name="isFuzzyMatch">检测人员和项目名称是否进行模糊匹配</param>
        /// <param name="statusCode">返回的状态码</param>
        /// <param name="errMsg">返回的错误信息</param>
        /// <returns>碰通任务信息列表</returns>
        public List<TouchPassEventItem> GetTouchPassTaskList(string userName, string projectName, bool isFuzzyMatch, out string statusCode, out string errMsg, bool queryWithoutRealEntity = false)
        {
            // Lists touch-pass events that still need the 24-hour check or the one-week recheck,
            // using the shared loader.
            string queryTaskSql = GetTouchPassTaskQuerySql(userName, projectName, isFuzzyMatch);
            return GetTouchPassTaskList(queryTaskSql, queryWithoutRealEntity, out statusCode, out errMsg);
        }
        private string GetTouchPassTaskQuerySql(string userName, string projectName, bool isFuzzyMatch)
        {
            string dateTimeFormat = "yyyy-MM-dd HH:mm:ss";
            // The bounds are formatted as text because they are compared with 碰通日期 inside the SQL
            // string.
            string _24hChecStartTime = GetTouchPass24hCheckStartTime().ToString(dateTimeFormat);
            string _1WeekRecheckStartTime = GetTouchPass1WeekRecheckStartTime().ToString(dateTimeFormat);
            string _1WeekRecheckEndTime = GetTouchPass1WeekRecheckEndTime().ToString(dateTimeFormat);
            // Keeps valid, undeleted events that either lack the 24-hour check and were touched
            // since yesterday 00:00, or lack the recheck and were touched within the recheck
            // window. A null flag counts as not done. The loader applies the same windows again to
            // set checkFlag.
            string queryTaskSql = $@"SELECT * FROM CIV_TOUCHPASS WHERE 事件状态 != '无效' AND (是否删除 IS NULL OR 是否删除 = 0)
                AND (((二十四小时检测 IS NULL OR 二十四小时检测 != 1) AND 碰通日期 >= '{_24hChecStartTime}') OR ((一周复检 IS NULL OR 一周复检 != 1) AND 碰通日期 BETWEEN '{_1WeekRecheckStartTime}' AND '{_1WeekRecheckEndTime}'))";
            if (!string.IsNullOrWhiteSpace(userName))
            {
                // Fuzzy matching wraps the name in % for LIKE, and exact matching uses =. The
                // project name is always matched with LIKE, whatever isFuzzyMatch says.
                if (isFuzzyMatch)
                {
                    queryTaskSql += $@" AND 检测人员 LIKE '%{EscapeSqlLiteral(userName)}%'";
                }
                else
                {
                    queryTaskSql += $@" AND 检测人员 = '{EscapeSqlLiteral(userName)}'";
                }
            }
            if (!string.IsNullOrWhiteSpace(projectName))
            {
                queryTaskSql += $@" AND 工程名称 LIKE '%{EscapeSqlLiteral(projectName)}%'";
            }
            return queryTaskSql;
        }

        /// <summary>
        /// 获取24小时检测开始时间（昨天的00:00:00）
        /// </summary>
        private static DateTime GetTouchPass24hCheckStartTime()
        {
            // On day D this returns D-1 at 00:00:00.
            return DateTime.Today.AddDays(-1);
        }
        /// <summary>
        /// 获取1周复检开始时间（8天前的00:00:00）
        /// </summary>
        private static DateTime GetTouchPass1WeekRecheckStartTime()
        {
            // On day D this returns D-8 at 00:00:00.
            return DateTime.Today.AddDays(-8);
        }
        /// <summary>
        /// 获取1周复检时间
        /// </summary>
        private static DateTime GetTouchPass1WeekRecheckEndTime()
        {
            // On day D this returns D-2 at 23:59:59. The recheck window is therefore D-8 00:00:00
            // through D-2 23:59:59, ending one second before the 24-hour window starts.
            DateTime todayZero = DateTime.Today;
            todayZero = todayZero.AddDays(-1);
            return todayZero.AddSeconds(-1);
        }
        /// <summary>
        /// 获取碰通事件实体列表
        /// </summary>
        /// <param name="queryTaskSql">查询语句</param>
        /// <param name="queryWithoutRealEntity">仅查询事件总数。若为true，则list返回的结果中只包含正确的元素个数，但其中的值均为无效。原因：获取真正的实体信息代价过大，仅查询实体个数的代价小。</param>
        private List<TouchPassEventItem> GetTouchPassTaskList(string queryTaskSql, bool queryWithoutRealEntity, out string statusCode, out string errMsg)
        {
            // Loads the touch-pass event configuration, runs the given task SQL and maps each row.
            // Errors return an empty list with "1001", not null.
            statusCode = "0000";
            errMsg = "";
            List<TouchPassEventItem> list = new List<TouchPassEventItem>();

            // 查询对应的事件大类（碰通事件上报）相关数据
            string queryEventImcomeInfoSql = $@"SELECT * FROM 工单事件配置表 WHERE 事件名称 = '碰通事件上报' AND 事件主表 = 'CIV_TOUCHPASS'";
            // The configuration row supplies the event name, main table, business type and field
            // group that each returned item carries.
            DataTable eventImcomeTable = DatabaseHelper.Instance.ExecuteDataTable(queryEventImcomeInfoSql, out errMsg);
            if (!string.IsNullOrWhiteSpace(errMsg))
            {
                statusCode = "1001";
                errMsg = $@"查询失败:{errMsg}";
                return list;
            }
            if (eventImcomeTable == null || eventImcomeTable.Rows.Count == 0)
            {
                statusCode = "1001";
                errMsg = $@"查询失败:未查询到碰通相关的事件配置信息";
                return list;
            }
            // Only the first configuration row is used, and its four values are copied onto every
            // item.
            DataRow eventImcomeRow = eventImcomeTable.Rows[0];
            string eventName = DBTool.ToString(eventImcomeRow["事件名称"]);
            string eventMainTable = DBTool.ToString(eventImcomeRow["事件主表"]);
            string businessType = DBTool.ToString(eventImcomeRow["业务类型"]);
            string fieldGroup = DBTool.ToString(eventImcomeRow["字段集"]);

            // 查询碰通信息
            DataTable touchPassTaskTable = DatabaseHelper.Instance.ExecuteDataTable(queryTaskSql, out errMsg);
            if (!string.IsNullOrWhiteSpace(errMsg))
            {
                statusCode = "1001";
                errMsg = $@"查询失败:{errMsg}";
                return list;
            }
            // Count-only mode returns one empty item per row, so only the list's Count is
            // meaningful.
            if (queryWithoutRealEntity)
            {
                foreach (DataRow _ in touchPassTaskTable.Rows)
                {
                    list.Add(new TouchPassEventItem());
                }
                return list;
            }

            // The same window bounds as in the SQL, recomputed as DateTime values for the
            // in-memory comparison.
            DateTime _24hChecStartTime = GetTouchPass24hCheckStartTime();
            DateTime _1WeekRecheckStartTime = GetTouchPass1WeekRecheckStartTime();
            DateTime _1WeekRecheckEndTime = GetTouchPass1WeekRecheckEndTime();
            foreach (DataRow row in touchPassTaskTable.Rows)
            {
                TouchPassEventItem touchPass = new TouchPassEventItem();
                touchPass.no = DBTool.ToString(row["碰通编号"]);
                touchPass.eventCode = DBTool.ToString(row["事件编号"]);
                touchPass.eventName = eventName;
                touchPass.eventMainTable = eventMainTable;
                touchPass.businessType = businessType;
                touchPass.fieldGroup = fieldGroup;
                touchPass.touchPassTime = DBTool.ToDateString(row["碰通日期"]);
                touchPass.endTime = DBTool.ToDateString(row["结束时间"]);
                touchPass.projectName = DBTool.ToString(row["工程名称"]);
                touchPass.projectAddress = DBTool.ToString(row["施工地点"]);
                touchPass.projectUnit = DBTool.ToString(row["施工单位"]);
                touchPass.pipeDiameter = DBTool.ToString(row["管径"]);
                touchPass.pipeMaterial = DBTool.ToString(row["材质"]);
                touchPass.pipePressureLevel = DBTool.ToString(row["压力级制"]);
                touchPass.coordinate = DBTool.ToString(row["坐标"]);
                touchPass.eventNote = DBTool.ToString(row["备注"]);
                touchPass.relatedSwitchValve = DBTool.ToInt(row["老阀门"]);
                touchPass.relatedSwitchTYQ = DBTool.ToInt(row["老调压器"]);
                touchPass.newAddedTYQ = DBTool.ToInt(row["新开通调压器"]);
                touchPass.relatedValveFeedbackState = DBTool.ToString(row["阀门反馈状态"]);
                touchPass.relatedTYQFeedbackState = DBTool.ToString(row["调压器反馈状态"]);
                touchPass.newAddedTYQFeedbackState = DBTool.ToString(row["调压器开通状态"]);
                touchPass.touchTouchCheckPerson = DBTool.ToString(row["检测人员"]);
                touchPass.touchPassValvePerson = DBTool.ToString(row["阀门调压人员"]);
                touchPass.touchPassTYQPerson = DBTool.ToString(row["调压器调压人员"]);
                bool _24hCheck = DBTool.ToInt(row["二十四小时检测"]) == 1;
                bool _1WeekRecheck = DBTool.ToInt(row["一周复检"]) == 1;
                DateTime touchPassDateTime;
                // The 24-hour check wins when both apply. An unparsable date or a date outside
                // both windows leaves checkFlag at its default. The valve and regulator queries do
                // not filter by date, so many of their items keep that default.
                if (DateTime.TryParse(touchPass.touchPassTime, out touchPassDateTime))
                {
                    if (!_24hCheck && (touchPassDateTime >= _24hChecStartTime))
                    {
                        touchPass.checkFlag = 1;
                    }
                    else if (!_1WeekRecheck && touchPassDateTime >= _1WeekRecheckStartTime && touchPassDateTime <= _1WeekRecheckEndTime)
                    {
                        touchPass.checkFlag = 2;
                    }
                }
                list.Add(touchPass);
            }
            return list;
        }
        /// <summary>
        /// 获取碰通采集任务信息列表
        /// </summary>
        /// <param name="userName">采集人员</param>
        /// <param name="projectName">项目名称</param>
        /// <param name="isFuzzyMatch">采集人员和项目名称是否进行模糊匹配</param>
        /// <param name="statusCode">返回的状态码</param>
        /// <param name="errMsg">返回的错误信息</param>
        /// <returns>碰通任务信息列表</returns>
        public List<TouchPassEventItem> GetTouchPassValveTaskList(string userName, string projectName, bool isFuzzyMatch, out string statusCode, out string errMsg, bool queryWithoutRealEntity = false)
        {
            // Lists touch-pass events whose valve feedback is not finished, through the shared
            // loader.
            string queryTaskSql = GetTouchPassValveTaskQuerySql(userName, projectName, isFuzzyMatch);
            return GetTouchPassTaskList(queryTaskSql, queryWithoutRealEntity, out statusCode, out errMsg);
        }
        private string GetTouchPassValveTaskQuerySql(string userName, string projectName, bool isFuzzyMatch)
        {
            // A null 阀门反馈状态 counts as open. No date window applies here.
            string queryTaskSql = $@"SELECT * FROM CIV_TOUCHPASS WHERE 事件状态 != '无效' AND (是否删除 IS NULL OR 是否删除 = 0) 
                    AND (阀门反馈状态 IS NULL OR 阀门反馈状态 != '已完成')";
            if (!string.IsNullOrWhiteSpace(userName))
            {
                if (isFuzzyMatch)
                {
                    queryTaskSql += $@" AND 阀门调压人员 LIKE '%{EscapeSqlLiteral(userName)}%'";
                }
                else
                {
                    queryTaskSql += $@" AND 阀门调压人员 = '{EscapeSqlLiteral(userName)}'";
                }
            }
            if (!string.IsNullOrWhiteSpace(projectName))
            {
                queryTaskSql += $@" AND 工程名称 LIKE '%{EscapeSqlLiteral(projectName)}%'";
            }
            return queryTaskSql;
        }
        /// <summary>
        /// 获取碰通调压器调压任务信息列表
        /// </summary>
        /// <param name="userName">调压器调压人员</param>
        /// <param name="projectName">项目名称</param>
        /// <param name="isFuzzyMatch">调压器调压人员和项目名称是否进行模糊匹配</param>
        /// <param name="statusCode">返回的状态码</param>
        /// <param name="errMsg">返回的错误信息</param>
        /// <returns>碰通任务信息列表</returns>
        public List<TouchPassEventItem> GetTouchPassTYQTaskList(string userName, string projectName, bool isFuzzyMatch, out string statusCode, out string errMsg, bool queryWithoutRealEntity = false)
        {
            // Lists touch-pass events whose regulator work is not finished, through the shared
            // loader.
            string queryTaskSql = GetTouchPassTYQTaskQuerySql(userName, projectName, isFuzzyMatch);
            return GetTouchPassTaskList(queryTaskSql, queryWithoutRealEntity, out statusCode, out errMsg);
        }
        private string GetTouchPassTYQTaskQuerySql(string userName, string projectName, bool isFuzzyMatch)
        {
            // A row is kept when either the regulator feedback state or the regulator opening
            // state is not "已完成". Null counts as not finished.
            string queryTaskSql = $@"SELECT * FROM CIV_TOUCHPASS WHERE 事件状态 != '无效' AND (是否删除 IS NULL OR 是否删除 = 0) 
                    AND ((调压器反馈状态 IS NULL OR 调压器反馈状态 != '已完成') OR (调压器开通状态 IS NULL OR 调压器开通状态 != '已完成'))";
            if (!string.IsNullOrWhiteSpace(userName))
            {
                if (isFuzzyMatch)
                {
                    queryTaskSql += $@" AND 调压器调压人员 LIKE '%{EscapeSqlLiteral(userName)}%'";
                }
                else
                {
                    queryTaskSql += $@" AND 调压器调压人员 = '{EscapeSqlLiteral(userName)}'";
                }
            }
            if (!string.IsNullOrWhiteSpace(projectName))
            {
                queryTaskSql += $@" AND 工程名称 LIKE '%{EscapeSqlLiteral(projectName)}%'";
            }
            return queryTaskSql;
        }
        /// <summary>
        /// 处理碰通检测状态同步、碰通结束的响应处理
        /// </summary>
        /// <param name="eventCode">碰通事件编号</param>
        /// <param name="checkType">1-24小时检测 2-1周复检</param>
        /// <param name="statusCode">返回的状态码</param>
        /// <param name="errMsg">返回的错误信息</param>
        public void SyncTouchPassCheckState(string eventCode, int checkType, out string statusCode, out string errMsg)
        {
            statusCode = "0000";
            errMsg = "";
            // && binds tighter than ||, so this rejects a checkType other than 1 or 2, or an empty
            // event code.
            if (checkType != 1 && checkType != 2 || string.IsNullOrEmpty(eventCode))
            {
                statusCode = "1001";
                errMsg = "操作失败：参数有误";
                return;
            }
            // 1. 处理检测状态
            string updateField = checkType == 1 ? "二十四小时检测" : "一周复检";
            string updateCheckStateSql = $@"UPDATE CIV_TOUCHPASS SET {updateField}=1 WHERE 事件编号 = '{EscapeSqlLiteral(eventCode)}'";
            int updateCheckStateSqlNum = DatabaseHelper.Instance.ExecuteNonQuery(updateCheckStateSql, ref errMsg);
            // Neither failure branch returns. Step 2 still runs, and statusCode and errMsg keep
            // the failure.
            if (!string.IsNullOrEmpty(errMsg))
            {
                statusCode = "1001";
                errMsg = $@"操作失败：{errMsg}";
            }
            else if (updateCheckStateSqlNum < 1)
            {
                statusCode = "1001";
                errMsg = $@"操作失败：未查询到相应的碰通事件信息";
            }

            // 2. 根据检测状态，处理是否允许结束事件的问题
            string queryAllowClosedEventSql = $"SELECT 二十四小时检测, 一周复检 FROM CIV_TOUCHPASS WHERE 事件编号 = '{EscapeSqlLiteral(eventCode)}'";
            DataTable queryAllowClosedEventTable = DatabaseHelper.Instance.ExecuteDataTable(queryAllowClosedEventSql);
            if (queryAllowClosedEventTable != null && queryAllowClosedEventTable.Rows.Count > 0)
            {
                int _24hCheck = DBTool.ToInt(queryAllowClosedEventTable.Rows[0]["二十四小时检测"]);
                int _1WeekRecheck = DBTool.ToInt(queryAllowClosedEventTable.Rows[0]["一周复检"]);
                if (_24hCheck > 0 && _1WeekRecheck > 0)
                {
                    // 检测状态满足结束事件的条件，更新碰通事件状态为已完成
                    string updateCloseEventSql = $"UPDATE CIV_TOUCHPASS SET {"检测状态"} = '{"已完成"}' WHERE 事件编号 = '{EscapeSqlLiteral(eventCode)}'";
                    DatabaseHelper.Instance.ExecuteNonQuery(updateCloseEventSql);
                }
            }
        }
        /// <summary>
        /// 更新碰通反馈状态
        /// </summary>
        /// <param name="eventCode">碰通事件编号</param>
        /// <param name="type">阀门反馈状态、调压器反馈状态或者调压器开通状态</param>
        /// <param name="state">状态信息，允许的值有：未完成|已完成|无需反馈</param>
        /// <param name="statusCode">返回的状态码</param>
        /// <param name="errMsg">返回的错误信息</param>
        /// <returns>更新结果：成功=true，失败=false</returns>
        public bool UpdateTouchPassFeedbackState(string eventCode, string type, string state, out string statusCode, out string errMsg)
        {
            statusCode = "0000";
            errMsg = "";
            // 合法性校验
            HashSet<string> feedbackTypeSet = new HashSet<string>() {"阀门反馈状态", "调压器反馈状态", "调压器开通状态"};
            HashSet<string> stateSet = new HashSet<string>() {"未完成", "已完成", "无需反馈"};
            // Both values are limited to fixed sets. type is used as a column name and state is
            // put into the UPDATE without escaping, so only these listed strings can reach the
            // SQL.
            if (!feedbackTypeSet.Contains(type) || !stateSet.Contains(state))
            {
                statusCode = "1001";
                errMsg = "操作失败：请求参数有误";
                return false;
            }

            // 当将状态修改为'已完成'时，需要检查是否存在未完成的关联工单
            if (state == "已完成")
            {
                string flowName = "";
                string tableField = "";
                #region State Machine
                // Maps each feedback type to the flow that must exist and to the CIV_TOUCHPASS
                // count column that says whether the event has related items of that kind.
                switch (type)
                {
                    case "阀门反馈状态":
                    {
                        flowName = "配合开关阀门";
                        tableField = "老阀门";
                        break;
                    }
                    case "调压器反馈状态":
                    {
                        flowName = "配合开关调压器";
                        tableField = "老调压器";
                        break;
                    }
                    case "调压器开通状态":
                    {
                        flowName = "调压器开通";
                        tableField = "新开通调压器";
                        break;
                    }
                    default:
                    {
                        break;
                    }
                }
                #endregion
                string isExistFeedback = $@"SELECT {tableField} FROM CIV_TOUCHPASS WHERE 事件编号 = '{EscapeSqlLiteral(eventCode)}'";
                object isExistObj = DatabaseHelper.Instance.ExecuteScalar(isExistFeedback);
                // The flow check runs only when the related count column is above zero. Null or
                // zero skips it, and the state can be set directly.
                if (isExistObj != null && DBTool.ToInt(isExistObj) > 0)
                {
                    string queryUnfinishedFlow = $"SELECT COUNT(*) FROM 工单流程状态表 where 事件编号 = '{EscapeSqlLiteral(eventCode)}' and 流程名称 = '{flowName}'";
                    isExistObj = DatabaseHelper.Instance.ExecuteScalar(queryUnfinishedFlow);
                    // Fails when 工单流程状态表 has no row for this event and flow. Example: 老阀门 = 2 with
                    // no "配合开关阀门" row gives "1004".
                    if (isExistObj == null || (isExistObj != null && DBTool.ToInt(isExistObj) < 1))
                    {
                        statusCode = "1004";
                        errMsg = $"操作失败：存在未完成的'{flowName}'";
                        return false;
                    }
                }
            }

            // An update that touches no rows means the event number was not found, and false is
            // returned with "1004".
            string sqlStr = $"UPDATE CIV_TOUCHPASS SET {type}='{state}' WHERE 事件编号 = '{EscapeSqlLiteral(eventCode)}'";
            int sqlOperNum = DatabaseHelper.Instance.ExecuteNonQuery(sqlStr, ref errMsg);
            if (!string.IsNullOrEmpty(errMsg))
            {
                statusCode = "1004";
                errMsg = $@"操作失败：{errMsg}";
                return false;
            }
            else if (sqlOperNum < 1)
            {
                statusCode = "1004";
                errMsg = $@"操作失败：未查询到相应的碰通事件信息";
                return false;
            }
            return true;
        }

        #endregion

        #region 设备整改项相关
        /// <summary>
        /// Returns the rectification items of one regulator, identified by its GIS code. Items are
        /// taken only from undeleted orders whose flow has not ended, and deleted items are left
        /// out. A blank code returns an empty list with "1001".
        /// </summary>
        public List<CorrectiveItem> GetTYQDeviceCorrectiveItems(string gisCode, int userId, out string statusCode, out string errMsg)
        {
            statusCode = "0000";
            errMsg = "";
            List<CorrectiveItem> correctiveItems = new List<CorrectiveItem>();
            if (string.IsNullOrWhiteSpace(gisCode))
            {
                statusCode = "1001";
                errMsg = "查询失败：查询参数不能为空";
                return correctiveItems;
            }

            // The inner joins drop orders with no flow-state row or no feedback rows. Each
            // remaining feedback row becomes one item.
            string queryCorrectiveSql = $@"SELECT a.调压器编号, c.* FROM 调压器整改工单事件表 a 
                    JOIN 工单流程状态表 b ON a.工单编号 = b.工单编号 AND (b.是否结束 IS NULL OR b.是否结束 = 0) 
                    JOIN 调压器整改反馈表 c ON c.工单编号 = a.工单编号 AND (c.是否删除 IS NULL OR c.是否删除 = 0) 
                    WHERE (a.是否删除 IS NULL OR a.是否删除 = 0) AND a.调压器编号 = '{EscapeSqlLiteral(gisCode)}'";
            DataTable correctiveTable = DatabaseHelper.Instance.ExecuteDataTable(queryCorrectiveSql, out errMsg);
            if (!string.IsNullOrWhiteSpace(errMsg) || correctiveTable == null)
            {
                statusCode = "1004";
                errMsg = $"查询失败：{errMsg}";
                return correctiveItems;
            }
            foreach (DataRow row in correctiveTable.Rows)
            {
                CorrectiveItem correctiveItem = new CorrectiveItem();
                correctiveItem.ID = DBTool.ToInt(row["ID"]);
                correctiveItem.TYQGisCode = DBTool.ToString(row["调压器编号"]);
                correctiveItem.CaseNo = DBTool.ToString(row["工单编号"]);
                correctiveItem.Name = DBTool.ToString(row["整改项"]);
                correctiveItem.Desc = DBTool.ToString(row["整改描述"]);
                correctiveItem.CorrectTime = DBTool.ToDateString(row["整改时间"]);
                correctiveItem.Remark = DBTool.ToString(row["备注"]);
                correctiveItem.BeforePic = DBTool.ToString(row["整改前照片"]);
                correctiveItem.AfterPic = DBTool.ToString(row["整改后照片"]);
                correctiveItems.Add(correctiveItem);
            }
            return correctiveItems;
        }
        #endregion

        /// <summary>
        /// 检查排序字段是否均为查询结果中的列（可带asc/desc）
        /// </summary>
        private static bool IsSortFieldsValid(string sortFields, DataTable schema)
        {
            // Example: "上报时间 desc, [案件编号]" checks 上报时间 and 案件编号 against the schema's columns.
            // Matching of " asc" and " desc" ignores case.
            foreach (string part in sortFields.Split(','))
            {
                string field = part.Trim();
                string lower = field.ToLowerInvariant();
                if (lower.EndsWith(" asc"))
                {
                    field = field.Substring(0, field.Length - 4).Trim();
                }
                else if (lower.EndsWith(" desc"))
                {
                    field = field.Substring(0, field.Length - 5).Trim();
                }
                // Surrounding brackets are stripped before the lookup. A name still containing ']'
                // is rejected because the text is later placed into SQL.
                if (field.StartsWith("[") && field.EndsWith("]") && field.Length > 2)
                {
                    field = field.Substring(1, field.Length - 2);
                }
                // An empty part, such as the one left by a trailing comma in "a,", makes the whole
                // list invalid.
                if (field.Length == 0 || field.IndexOf(']') >= 0 || !schema.Columns.Contains(field))
                {
                    return false;
                }
            }
            return true;
        }

    }
}
