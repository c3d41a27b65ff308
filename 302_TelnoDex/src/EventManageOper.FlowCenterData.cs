/*
 * Counts a user's work-order events per state, closes work orders in bulk through the flow engine,
 * and lists the event templates a user may report, all by building T-SQL text and running it
 * through DatabaseHelper. Caller values enter that text only through SqlText, which doubles single
 * quotes, and SqlNumber, which yields integer text or NULL. The public GetFlowCenterData checks
 * the user and calls its private overload. That overload serves a cached list or runs
 * QueryFlowCenterData and tries to cache the result. Public methods report through statusCode and
 * errMsg, where "0000" with an empty message means success.
 */
using Newtonsoft.Json;
using Robot;
using DBTool = CityServer.Lawer.DBTool;
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Linq;
using System.Runtime.InteropServices;

namespace TelnoDex
{
    public partial class EventManageOper
    {
        #region 事件管理
        /// <summary>
        /// 获取用户事件
        /// </summary>
        /// <param name="userID">用户ID</param>
        /// <param name="businessType">业务类型(在办箱为空字符串代表获取所有)，必传</param>
        /// <returns></returns>
        public List<EventItemState> GetEventStateNum(string userID, string businessType, string eventState, string eventInfo, string dateFrom, string dateTo, string boxType, out string statusCode, out string errMsg)
        {
            // Both out values start as success and are only replaced on a failure path before
            // returning.
            statusCode = "0000";
            errMsg = "";
            // The "1=1" seed lets every optional filter below be appended uniformly as " and ...".
            string querySql = "select * from 工单业务事件配置表 where 1=1";
            if (!string.IsNullOrWhiteSpace(businessType))
            {
                // 分割符改为逗号
                string[] s = businessType.Split(',');
                string types = "";
                foreach (string ss in s)
                {
                    // Each comma-separated business type is quoted with its quotes doubled, so
                    // "A,B" builds "'A','B',", and the trailing comma is stripped when the clause
                    // is appended.
                    types += $"'{SqlText(ss)}',";
                }
                types.TrimEnd(',');
                querySql += $" and 业务类型 in ({types.TrimEnd(',')})"; //如果是","，则去掉
            }

            #region 获取工单需要汇聚状态表
            // Each configuration row names one event main table (事件主表), and each row becomes one
            // union branch in the loop below.
            DataTable dt = DatabaseHelper.Instance.ExecuteDataTable(querySql, out errMsg);

            // summaryNum is the largest count of entries in any row's 摘要字段, so every branch emits
            // the same number of 摘要 columns, as union all requires; for example, "a,b" and "c,d,e"
            // give 3.
            int summaryNum = 0;
            foreach (DataRow item in dt.Rows)
            {
                int tempNum = item["摘要字段"].ToString().Split(',').Length;
                summaryNum = Math.Max(tempNum, summaryNum);
            }

            // Default (in-progress) select list; querySql2 below holds the FROM/WHERE text, with
            // {0} later replaced by the event main table of each branch.
            string querySql1 = "SELECT evet.事件编号, evet.所属流程, evet.事件状态, evet.上报人名称, evet.上报人部门, evet.上报时间, doing.ID0,doing.流程ID, doing.活动名称, doing.活动ID, doing.承办人, doing.承办人ID, doing.承办时间, doing.移交方向, node.节点类型, node.节点ID, landPre.承办意见 ";
            string querySql2 =" FROM [工单流程状态表] caseJoin LEFT JOIN {0} evet ON caseJoin.[事件编号] = evet.[事件编号], FLOWDOINGCASE doing, FLOWNODE node, FLOWCTRLTBL caseInfo, LANDFLOWGLOB landNow LEFT JOIN LANDFLOWGLOB landPre ON landNow.PRESTEP = landPre.ID0 WHERE landNow.ID0 = doing.ID0 AND doing.活动ID = node.活动ID AND doing.流程ID = caseInfo.流程ID AND caseJoin.事件编号 = doing.案件编号 and evet.事件编号 !='' ";

            // The "done" box swaps in a query that takes, per case, the newest LANDFLOWGLOB row
            // for the user (ROW_NUMBER partitioned by 案件编号, ordered by ID0 descending, rid = 1),
            // with {1} filled by the user ID.
            if (boxType == "done")
            {
                querySql1 = "SELECT evet.坐标位置, evet.事件编号, evet.所属流程, evet.事件状态, evet.上报人名称, evet.上报人部门, evet.上报时间, flowCtrl.流程名称, flowNode.节点名称, doneStep.ID0, doneStep.流程ID, doneStep.活动ID, doneStep.承办人ID, doneStep.承办时间, doneStep.办结时间, doneStep.移交方向, lastStep.承办意见, flowNode.节点类型, flowNode.节点ID ";
                querySql2 = " FROM [工单流程状态表] caseJoin LEFT JOIN {0} evet ON caseJoin.[事件编号] = evet.[事件编号], ( SELECT * FROM ( SELECT *, rid = ROW_NUMBER () OVER ( partition BY 案件编号 ORDER BY ID0 DESC ) FROM LANDFLOWGLOB WHERE ( 现状标志 <> 1 OR 历史标志 <> 0 ) AND 承办人ID = {1} ) t WHERE rid = 1 ) doneStep " +
                "\r\n                               LEFT JOIN LANDFLOWGLOB lastStep ON lastStep.ID0 = doneStep.PRESTEP LEFT JOIN ( SELECT *, rid = ROW_NUMBER () OVER ( partition BY PRESTEP ORDER BY ID0 DESC ) FROM LANDFLOWGLOB ) nextStep ON nextStep.PRESTEP = doneStep.ID0 AND nextStep.rid = 1 AND nextStep.现状标志 = 0 LEFT JOIN FLOWNODE flowNode ON doneStep.流程ID = flowNode.流程ID AND doneStep.活动ID = flowNode.活动ID " +
                "\r\n                               LEFT JOIN FLOWCTRLTBL flowCtrl ON doneStep.流程ID = flowCtrl.流程ID WHERE caseJoin.[事件编号] = doneStep.案件编号 AND ( doneStep.现状标志 <> 1 OR doneStep.历史标志 <> 0 ) AND doneStep.承办人ID = {1} AND doneStep.已办事件 IS NOT NULL AND flowNode.节点名称 IS NOT NULL AND evet.[事件编号] != ''";
            }

            // querySql is reused from here on to accumulate the union of per-table branches.
            querySql = querySql1;
            for (int i = 0; i < dt.Rows.Count; i++)
            {
                DataRow dr = dt.Rows[i];

                // Adds a 业务类型 column looked up from the configuration table by this branch's event
                // main table.
                querySql += $",(select 业务类型 from 工单业务事件配置表 where 事件主表 = '{dr["事件主表"].ToString()}') as 业务类型";

                string[] summarys = dr["摘要字段"].ToString().Split(',');
                for (int j = 0; j < summaryNum; j++)
                {
                    // Missing or blank summary slots become empty-string columns; with summaryNum
                    // 3 and 摘要字段 "c,d", 摘要2 is ''.
                    if (summarys.Length <= j || summarys[j] == "")
                    {
                        querySql += ",'' as 摘要" + j;
                    }
                    else
                    {
                        // Each summary expression is cast to varchar(500) so the same-position
                        // columns of all branches share one type.
                        querySql += ", cast(" + summarys[j] + " as varchar(500)) as 摘要" + j;
                    }
                }

                if (boxType == "done")
                {
                    // Only the done query has the {1} placeholder; SqlNumber turns a non-numeric
                    // user ID into the literal NULL.
                    querySql += string.Format(querySql2, dr["事件主表"].ToString(), SqlNumber(userID));
                }
                else
                {
                    querySql += string.Format(querySql2, dr["事件主表"].ToString());
                }

                // Breaking on the last row keeps a trailing "union all" out of the text; each
                // earlier row appends the connector plus a fresh select list.
                if (i + 1 >= dt.Rows.Count) { break; }
                querySql += "union all " + querySql1;
            }
            #endregion
            

            // Wrapping the union as derived table T lets the filters below refer to the shared
            // column aliases of every branch.
            querySql = string.Format("select * from ({0}) T where 1=1", querySql);

            // 状态筛选
            if (!string.IsNullOrWhiteSpace(eventState))
            {
                // 分割符改为逗号
                string[] s = eventState.Split(',');
                string types = "";
                foreach (string ss in s)
                {
                    // Same quoting as the business-type filter; "在办,退单" becomes "'在办','退单'" once
                    // the trailing comma is removed.
                    types += $"'{SqlText(ss)}',";
                }
                types.TrimEnd(',');
                querySql += $" and 事件状态 in ({types.TrimEnd(',')})";
            }
            // 关键字筛选，事件编号 or 上报人名称 or 上报人部门 or 活动名称
            if (!string.IsNullOrWhiteSpace(eventInfo))
            {
                // The keyword is trimmed and has its quotes doubled, then placed inside '%…%' LIKE
                // patterns.
                string keyword = SqlText(eventInfo.Trim());
                // The done select list has no 活动名称 column, so that box matches the keyword against
                // three columns only.
                if (boxType == "done")
                {
                    querySql += $" and (事件编号 like '%{keyword}%' or 上报人名称 like '%{keyword}%' or 上报人部门 like '%{keyword}%')";
                }
                else
                {
                    querySql += $" and (事件编号 like '%{keyword}%' or 上报人名称 like '%{keyword}%' or 上报人部门 like '%{keyword}%' or 所属流程 like '%{keyword}%' or 活动名称 like '%{keyword}%')";
                }
            }
            // 承办人筛选
            if (!string.IsNullOrWhiteSpace(userID))
            {
                // Both select lists expose 承办人ID (from doing or doneStep), so this filter works
                // for either box.
                querySql += $" and 承办人ID={SqlNumber(userID)}";
            }
            // 日期筛选
            if (!string.IsNullOrEmpty(dateFrom) && !string.IsNullOrEmpty(dateTo))
            {
                // The date filter applies only when both bounds are given, and both comparisons
                // are strict.
                DateTime fromDate = DateTime.MinValue, toDate = DateTime.MaxValue;
                DateTime.TryParse(dateFrom, out fromDate);
                DateTime.TryParse(dateTo, out toDate);
                // The done box filters on 办结时间; the other box filters on 上报时间.
                if (boxType == "done")
                {
                    querySql += $" and 办结时间 > '{fromDate.ToString()}' and 办结时间 < '{toDate.ToString()}'";
                }
                else
                {
                    querySql += $" and 上报时间 > '{fromDate.ToString()}' and 上报时间 < '{toDate.ToString()}'";
                }
            }

            // The outermost query reduces the filtered rows to one count per 事件状态.
            querySql = string.Format("select 事件状态,count(事件状态) 数量 from ({0}) T group by 事件状态", querySql);

            //执行sql
            dt = DatabaseHelper.Instance.ExecuteDataTable(querySql, out errMsg);

            // A null table or any error text yields code 1004 and a null list.
            if (dt == null || errMsg != "")
            {
                statusCode = "1004";
                errMsg = "EX1004：获取是在办箱事件状态失败，" + errMsg;
                return null;
            }
            //定义工单列表
            List<EventItemState> models = new List<EventItemState>();
            int num = 0;
            // Seeding the fixed states makes each appear in the output with 0 even when the query
            // returns no row for it; states outside this set are added after them.
            Dictionary<string, int> status = new Dictionary<string, int>()
            {
                {"全部",0 },{"待处理",0 },{"待审核",0 },{"在办",0 },{"撤回",0 },{"退单",0 },{"已办结",0 },{"无效",0 },{"已处理",0 }
            };
            for (int i = 0; i < dt.Rows.Count; i++)
            {
                EventItemState tempEven = new EventItemState();
                tempEven.Status = dt.Rows[i]["事件状态"].ToString();
                tempEven.Num = Convert.ToInt32(dt.Rows[i]["数量"]);
                // The 全部 total counts only the states named in eventState when it is given; with
                // eventState "在办,退单" and rows 在办 3 and 退单 2, the total is 5.
                if (string.IsNullOrEmpty(eventState) || eventState.Split(',').Contains(tempEven.Status))
                {
                    num += tempEven.Num;
                }

                // Replaces a seeded zero, or adds a state that was not seeded.
                if (status.ContainsKey(tempEven.Status))
                {
                    status[tempEven.Status] = tempEven.Num;
                }
                else
                {
                    status.Add(tempEven.Status, tempEven.Num);
                }
            }
            // The total is written after the loop, so 全部 always holds the computed sum.
            status["全部"] = num;
            // Emits one EventItemState per dictionary entry, zero counts included.
            foreach (KeyValuePair<string, int> item in status)
            {
                EventItemState tempEven = new EventItemState();
                tempEven.Status = item.Key;
                tempEven.Num = item.Value;
                models.Add(tempEven);
            }

            statusCode = "0000";
            errMsg = "";
            return models;
        }
        #endregion

        #region 工单-关单
        /// <summary>
        /// 工单关单-流程办结
        /// </summary>
        /// <param name="models">待关单的工单列表</param>
        /// <param name="userID">办结用户，用户ID</param>
        /// <param name="statusCode">状态码</param>
        /// <param name="errMsg">异常信息</param>
        /// <returns>关单结果描述</returns>
        public string bulkCloseProject(List<CaseItem> models, string userID, out string statusCode, out string errMsg)
        {
            // errMsg and statusCode are reassigned per case inside the loop, so on return they
            // reflect the last case that set them, not the whole batch.
            statusCode = "0000";
            errMsg = "";
            // A single FlowInfoPostParam is reused; its caseInfo fields are overwritten for each
            // eligible case before WorkFlowFinish is called.
            FlowInfoPostParam flowParam = new FlowInfoPostParam();

            // Tracks case numbers already seen; repeats of a CaseNo are skipped but still counted
            // in spcount.
            List<string> casenoList = new List<string>();

            int sucessCount = 0; // 成功关单的工单数目
            // spcount is the total submitted, including duplicates and ineligible items, so any
            // such item makes sucessCount smaller than it.
            int spcount = models.Count;
            for (int i = 0; i < models.Count; i++)
            {

                if (casenoList.Contains(models[i].CaseNo))
                {
                    continue;
                }
                else
                {
                    casenoList.Add(models[i].CaseNo);
                }


                // 当处于"节点"（即结案阶段）或者 "通知"-"办理关单" 才可以关单
                if (DBTool.ToInt(models[i].NodeType) != 0 && models[i].FlowName.Trim() != "巡检计划审核" && models[i].FlowName.Trim() != "养护计划审核" || DBTool.ToInt(models[i].NodeType) == 0 && DBTool.ToString(models[i].OperType) == "办理关单")
                {
                    // Eligible items are those with a non-zero NodeType whose FlowName is neither
                    // of the two named review flows, or those with NodeType 0 and OperType "办理关单"
                    // (&& binds tighter than ||).
                    CaseItem model = models[i];
                    flowParam.caseInfo.BizCode = model.BusinessCode;
                    flowParam.caseInfo.CaseNo = model.CaseNo;
                    flowParam.caseInfo.CloseEvent = model.CloseEvent;
                    flowParam.caseInfo.Direction = DBTool.ToInt(model.Direction);
                    flowParam.caseInfo.EventCode = model.EventCode;
                    flowParam.caseInfo.EventMainTable = model.EventMainTable;
                    flowParam.caseInfo.EventName = model.EventName;
                    flowParam.caseInfo.FieldGroup = model.FieldGroup;
                    flowParam.caseInfo.FlowName = model.FlowName;
                    flowParam.caseInfo.InterfaceConfig = model.InterfaceConfig;
                    flowParam.caseInfo.IsCreate = DBTool.ToInt(model.IsCreate);
                    flowParam.caseInfo.NodeName = model.ActiveName;
                    flowParam.caseInfo.Opinion = model.Opinion;
                    flowParam.caseInfo.Station = model.Station;
                    flowParam.caseInfo.StepID = DBTool.ToInt(model.StepID);
                    flowParam.caseInfo.Undertakeman = model.UnderTakeMan;
                    // The closing user comes from the userID argument, not from the case item.
                    flowParam.caseInfo.UserID = DBTool.ToInt(userID);

                    // 检测 工单流程节点配置表 是否有  上述 flowName 和 model.ActiveName 关联的 工单对应的表，没有的话返回 失败信息
                    try
                    {
                        // Requires a row in 工单流程节点配置表 for this flow and node name pair before the
                        // flow is finished; names have their quotes doubled.
                        string querySql = string.Format("select  top 1  * from 工单流程节点配置表 where 流程名称='{0}' and 节点名称 ='{1}'", SqlText(model.FlowName), SqlText(model.ActiveName));
                        System.Data.DataTable dt = DatabaseHelper.Instance.ExecuteDataTable(querySql, out errMsg);
                        // A missing configuration sets code 1001 and a message naming the case,
                        // then moves on to the next item without closing this one.
                        if (dt == null || dt.Rows.Count == 0)
                        {
                            errMsg = "工单为" + model.CaseNo + "的工单关单失败，因为工单流程节点配置表中没有配置对应的工单表";
                            statusCode = "1001";
                            continue;
                        }

                        // Only a return value of 1 from WorkFlowFinish counts as a successful
                        // close; statusCode and errMsg are taken from that call.
                        int ret1 = FlowMethod.WorkFlowFinish(flowParam, out statusCode, out errMsg);
                        if (ret1 == 1)sucessCount++;
                    }
                    catch (System.Exception ex)
                    {
                        // An exception only records its message; the loop continues with the next
                        // item.
                        errMsg = ex.Message;
                        continue;
                    }
                }
            }

            // 返回 已选择xx个工单，关单成功xx个，其余跳过，有可能已经结案了。
            string sreturn = "已选择" + spcount + "个工单，成功关单" + sucessCount + "个。";
            // The hint is appended whenever fewer cases were closed than were submitted, whatever
            // the cause.
            if(sucessCount < spcount)
                sreturn += "请选择处于结案节点的工单，并且避免选择重复的工单编号。";
            return sreturn;
        }
        #endregion
        /// <summary>
        /// Checks the user, fetches through the cache-aware overload (never forcing a reload and
        /// ignoring the refresh flag), and turns exceptions into code 1004 with a null list.
        /// </summary>
        public List<FlowCenterData> GetFlowCenterData(
            string userID,
            string type,
            string systemType,
            out string statusCode,
            out string errMsg,
            int isAll = 0)
        {
            statusCode = "0000";
            errMsg = "";

            // A blank user ID returns 2001 before any cache or database access.
            if (string.IsNullOrWhiteSpace(userID))
            {
                statusCode = "2001";
                errMsg = "EX" + statusCode + "： 当前用户无效...";
                return null;
            }

            try
            {
                var dataList = GetFlowCenterData(userID, type, systemType, isAll, false, out var _);

                // An empty result still returns the (empty or null) list; only the code and
                // message mark it as "no report permission".
                if (dataList == null || dataList.Count == 0)
                {
                    statusCode = "1004";
                    errMsg = "EX" + statusCode + "：该用户没有事件上报权限";
                }

                return dataList;

            }
            catch (Exception ex)
            {
                statusCode = "1004";
                errMsg = "EX" + statusCode + "：" + ex.Message;
                return null;
            }
        }

        /// <summary>
        /// Queries flow center data with optional cache.
        /// </summary>
        /// <param name="ignoreCachedData">If true, skip the cache lookup and query the data from DB.</param>
        /// <param name="isCacheRefreshed">If true, the queried data was inserted into the cache.</param>
        /// <returns>queried data</returns>
        private List<FlowCenterData> GetFlowCenterData(
            string userID,
            string type,
            string systemType,
            int isAll,
            bool ignoreCachedData,
            out bool isCacheRefreshed)
        {
            // The flag stays false unless the insert below succeeds.
            isCacheRefreshed = false;

            List<FlowCenterData> dataList = null;
            // The cache key is built from the user, the client type, the system type and isAll.
            string cacheKey = GetFlowCenterCacheKey(userID, type, systemType, isAll);

            // A cache hit is used only when the caller has not asked to bypass the cache.
            if (!ignoreCachedData && TryGetFlowCenterCache(cacheKey, out dataList))
            {
                return dataList;
            }

            // A miss is logged only when caching is enabled and a lookup was actually tried, so
            // forced reloads are not logged as misses.
            if (enableFlowCenterCache && !ignoreCachedData)
            {
                AppUtil.WriteLog("[Cache Miss]: " + cacheKey);
            }
            // Runs on a miss or a forced reload; query errors surface as exceptions to the caller.
            dataList = QueryFlowCenterData(userID, type, systemType, isAll);

            // isCacheRefreshed reports whether TryInsertFlowCenterCache accepted the freshly
            // queried list.
            if (TryInsertFlowCenterCache(cacheKey, dataList))
            {
                isCacheRefreshed = true;
            }

            return dataList;
        }

        /// <summary>
        /// Queries flow center data from Database.
        /// </summary>
        /// <param name="type">web/mobile</param>
        /// <param name="systemType">业务系统/巡检系统/工程管理</param>
        private List<FlowCenterData> QueryFlowCenterData(string userID, string type, string systemType, int isAll)
        {
            // First branch: templates with 是否发起 = 0, allowed when 事件权限 contains ",groupname," for
            // a group of the user's organisation; the flow and node columns are empty literals so
            // the three branches line up for union all.
            var eventSql = $@"select distinct eventConf.显示顺序,eventConf.业务类型,eventConf.字段集,eventConf.业务编码,eventConf.事件主表,eventConf.事件名称,eventConf.视图模块,
                                            eventConf.摘要字段,eventConf.是否发起,'' as 流程名称,'' as 节点名称,'' 操作类型,'' 移交方式,'' as 节点别名 from
                                            dbo.工单事件配置表 eventConf
                                            , dbo.FLOW_GROUPS groups
                                            , dbo.FLOW_USER_ROLE userRole
                                            where eventConf.事件权限 like '%,' + groups.名称 + ',%'
                                            and userRole.机构ID = groups.机构ID
                                            and userRole.用户ID = {SqlNumber(userID)}
                                            and 是否发起 = 0 and 是否上报 = 1";
            // Each branch gets the same client-type and system-type conditions; they use the
            // eventConf alias that every branch defines.
            eventSql += sqlUnionAuth(isAll, type, systemType);

            eventSql += " union all ";

            // Second branch: templates with 是否发起 = 2, expanded per flow and node, permission taken
            // from 流程权限, and limited to nodes whose 操作类型 is '上报'.
            eventSql += $@"select distinct eventConf.显示顺序,eventConf.业务类型,eventConf.字段集,eventConf.业务编码,eventConf.事件主表,eventConf.事件名称,eventConf.视图模块,
                                            eventConf.摘要字段,eventConf.是否发起,
                                            flowConf.流程名称,nodeConf.节点名称,nodeConf.操作类型,nodeConf.移交方式,nodeConf.节点别名
                                            from
                                            dbo.工单事件配置表 eventConf
                                            left join dbo.工单事件流程配置表 flowConf on flowConf.事件名称 = eventConf.事件名称
                                            left join dbo.工单流程节点配置表 nodeConf on nodeConf.流程名称 = flowConf.流程名称
                                            , dbo.FLOW_GROUPS groups
                                            , dbo.FLOW_USER_ROLE userRole
                                            where flowConf.流程权限 like '%,' + groups.名称 + ',%'
                                            and userRole.机构ID = groups.机构ID
                                            and userRole.用户ID = {SqlNumber(userID)}
                                            and 是否发起 = 2 and 是否上报 = 1
                                            and (nodeConf.操作类型 = '上报')";
            eventSql += sqlUnionAuth(isAll, type, systemType);

            eventSql += " union all ";

            // Third branch: templates with 是否发起 = 1, with the field set taken from the node
            // configuration; it requires a flow with 流程状态 1 and a matching FLOWNODE of 节点类型 1, and
            // accepts 操作类型 '上报' or '分派'.
            eventSql += $@"select distinct eventConf.显示顺序,eventConf.业务类型,nodeConf.字段集,eventConf.业务编码,eventConf.事件主表,eventConf.事件名称,eventConf.视图模块,
                                            eventConf.摘要字段,eventConf.是否发起,
                                            flowConf.流程名称,nodeConf.节点名称,nodeConf.操作类型,nodeConf.移交方式,nodeConf.节点别名
                                            from
                                            dbo.工单事件配置表 eventConf
                                            left join dbo.工单事件流程配置表 flowConf on flowConf.事件名称 = eventConf.事件名称
                                            left join dbo.工单流程节点配置表 nodeConf on nodeConf.流程名称 = flowConf.流程名称
                                            join [FLOWCTRLTBL] on nodeConf.流程名称 =[FLOWCTRLTBL].流程名称 and [FLOWCTRLTBL].流程状态=1
                                            join  [FLOWNODE] on [FLOWCTRLTBL].流程ID=[FLOWNODE].流程ID  and [FLOWNODE].节点名称=nodeConf.节点名称 and [FLOWNODE].节点类型=1
                                            , dbo.FLOW_GROUPS groups
                                            , dbo.FLOW_USER_ROLE userRole
                                            where flowConf.流程权限 like '%,' + groups.名称 + ',%'
                                            and userRole.机构ID = groups.机构ID
                                            and userRole.用户ID = {SqlNumber(userID)}
                                            and 是否发起 = 1 and 是否上报 = 1
                                            and (nodeConf.操作类型 = '上报' or nodeConf.操作类型 = '分派')";

            eventSql += sqlUnionAuth(isAll, type, systemType);

            // The ORDER BY applies to the whole union, so the merge loop below sees rows in 显示顺序
            // order.
            eventSql += " order by eventConf.显示顺序";

            var dataTable = DatabaseHelper.Instance.ExecuteDataTable(eventSql, out var error);

            // Errors are thrown rather than returned; the public wrapper reports them as 1004.
            if (!String.IsNullOrWhiteSpace(error))
            {
                throw new Exception($"查询用户上报权限失败 ({error})");
            }

            var result = new List<FlowCenterData>();

            // No rows gives an empty list, not null.
            if (dataTable == null || dataTable.Rows.Count < 1)
            {
                return result;
            }

            foreach (DataRow drEvent in dataTable.Rows)
            {
                string bizCode = DBTool.ToString(drEvent["业务编码"]);
                string flowName = DBTool.ToString(drEvent["流程名称"]);
                string nodeName = DBTool.ToString(drEvent["节点名称"]);
                // Skips rows that repeat a business code, flow and node already collected.
                FlowCenterData existingModel = result.Find(info => info.BizCode == bizCode && info.FlowName == flowName && info.NodeName == nodeName);
                if (existingModel != null)
                {
                    continue;
                }

                // Another flow or node for a known business code is merged into comma-joined
                // lists; flow A with node N1 followed by flow B with node N2 gives "A,B" and
                // "N1,N2", and the other fields keep the first row's values.
                existingModel = result.Find(info => info.BizCode == bizCode);
                if (existingModel != null)
                {
                    existingModel.FlowName = $"{existingModel.FlowName},{flowName}";
                    existingModel.NodeName = $"{existingModel.NodeName},{nodeName}";
                    continue;
                }
                
                // The first row seen for a business code, in display order, supplies all fields of
                // the model.
                FlowCenterData model = new FlowCenterData();
                model.EventName = DBTool.ToString(drEvent["事件名称"]);
                model.HandoverMode = DBTool.ToString(drEvent["移交方式"]);
                model.OperType = DBTool.ToString(drEvent["操作类型"]);
                model.BusinessType = DBTool.ToString(drEvent["业务类型"]);
                model.BizCode = DBTool.ToString(drEvent["业务编码"]);
                model.TableName = DBTool.ToString(drEvent["事件主表"]);
                model.FlowName = DBTool.ToString(drEvent["流程名称"]);
                model.NodeName = DBTool.ToString(drEvent["节点名称"]);
                model.FieldGroup = DBTool.ToString(drEvent["字段集"]);
                model.IsCreate = DBTool.ToInt(drEvent["是否发起"]);
                model.ViewModule = DBTool.ToString(drEvent["视图模块"]);
                model.NodeAlias = DBTool.ToString(drEvent["节点别名"]);
                result.Add(model);
            }

            return result;
        }

        /// <summary>
        /// Returns extra " and ..." conditions on eventConf, or an empty string when neither type
        /// nor systemType is given.
        /// </summary>
        public string sqlUnionAuth(int isAll, string type, string systemType)
        {
            var sql = string.Empty;

            if (!String.IsNullOrWhiteSpace(type))
            {
                // A non-zero isAll skips the client-type condition; a type other than "web" or
                // "mobile" adds nothing.
                if (isAll == 0)
                {
                    if (type == "web")
                    {
                        // A NULL permission column counts as allowed, the same as 1.
                        sql += " and (eventConf.前端权限 = 1 or eventConf.前端权限 is null)";
                    }
                    else if (type == "mobile")
                    {
                        sql += " and (eventConf.手持权限 = 1 or eventConf.手持权限 is null)";
                    }
                }
            }

            if (!String.IsNullOrWhiteSpace(systemType))
            {
                // These two system types exclude templates whose 事件权限 contains ",工程管理" followed by
                // anything; "工程管理" requires it.
                if (systemType == "业务系统" || systemType == "巡检系统")
                {
                    sql += $" and eventConf.事件权限 not like '%,工程管理%'";
                }
                else if (systemType == "工程管理")
                {
                    sql += $" and eventConf.事件权限 like '%,工程管理%'";
                }
                else
                {
                    // Any other system type is used as a LIKE fragment after its quotes are
                    // doubled.
                    sql += $" and eventConf.事件权限  like '%,{SqlText(systemType)}%'";
                }
            }

            return sql;
        }

        /// <summary>
        /// 获取移动端上报事件模板
        /// </summary>
        /// <param name="userID"></param>
        /// <param name="type"></param>
        /// <param name="statusCode"></param>
        /// <param name="errMsg"></param>
        /// <returns></returns>
        public List<FlowCenterData> GetFlowCenterDataForRelateEvent(string userID, string type, string systemType, out string statusCode, out string errMsg)
        {
            statusCode = "0000";
            errMsg = "";

            var result = new List<FlowCenterData>();
            // A blank user ID returns 2001 and null before any column checks or queries.
            if (string.IsNullOrWhiteSpace(userID))
            {
                statusCode = "2001";
                errMsg = "EX" + statusCode + "：当前用户无效...";
                return null;
            }

            string eventSql = "";
            // 检测转单字段集是否存在
            if (DatabaseHelper.Instance.ExistColumn("工单事件配置表", "转单字段集", out errMsg))
            {
                eventSql = $@"select distinct eventConf.显示顺序,eventConf.业务类型,eventConf.转单字段集 as 字段集,eventConf.业务编码,eventConf.事件主表,eventConf.事件名称,
                                            eventConf.摘要字段,eventConf.是否发起,'' as 流程名称,'' as 节点名称,'' 操作类型,'' 移交方式 from
                                            dbo.工单事件配置表 eventConf
                                            , dbo.FLOW_GROUPS groups
                                            , dbo.FLOW_USER_ROLE userRole
                                            where eventConf.事件权限 like '%,' + groups.名称 + ',%'
                                            and userRole.机构ID = groups.机构ID
                                            and userRole.用户ID = {SqlNumber(userID)}
                                            and 是否发起 = 0 and 是否上报 = 1";
            }
            else // 不存在的话，转单字段集 用 显示字段集 代替，避免影响其他工程
            {
                eventSql = $@"select distinct eventConf.显示顺序,eventConf.业务类型,eventConf.显示字段集 as 字段集,eventConf.业务编码,eventConf.事件主表,eventConf.事件名称,
                                            eventConf.摘要字段,eventConf.是否发起,'' as 流程名称,'' as 节点名称,'' 操作类型,'' 移交方式 from
                                            dbo.工单事件配置表 eventConf
                                            , dbo.FLOW_GROUPS groups
                                            , dbo.FLOW_USER_ROLE userRole
                                            where eventConf.事件权限 like '%,' + groups.名称 + ',%'
                                            and userRole.机构ID = groups.机构ID
                                            and userRole.用户ID = {SqlNumber(userID)}
                                            and 是否发起 = 0 and 是否上报 = 1";
            }


            // The client-type condition is added only when both the 前端权限 and 手持权限 columns exist;
            // unlike sqlUnionAuth, there is no isAll override.
            if (!String.IsNullOrWhiteSpace(type))
            {
                if (DatabaseHelper.Instance.ExistColumn("工单事件配置表", "前端权限", out errMsg))
                {
                    if (DatabaseHelper.Instance.ExistColumn("工单事件配置表", "手持权限", out errMsg))
                    {
                        if (type == "web")
                        {
                            eventSql += " and (eventConf.前端权限 = 1 or eventConf.前端权限 is null)";
                        }
                        else if (type == "mobile")
                        {
                            eventSql += " and (eventConf.手持权限 = 1 or eventConf.手持权限 is null)";
                        }
                    }
                }
            }

            // These patterns require commas on both sides, so they match ",工程管理," as a whole
            // entry.
            if (!String.IsNullOrWhiteSpace(systemType))
            {
                if (systemType == "业务系统" || systemType == "巡检系统")
                {
                    eventSql += $" and eventConf.事件权限 not like '%,工程管理,%'";
                }
                else if (systemType == "工程管理")
                {
                    eventSql += $" and eventConf.事件权限 like '%,工程管理,%'";
                }
                else
                {
                    eventSql += $" and eventConf.事件权限 like '%,{SqlText(systemType)},%'";
                }
            }

            eventSql += " union all ";

            // Second branch: templates with 是否发起 1 or 2 whose node 操作类型 is '上报', with the field
            // set taken from the node configuration and no check against FLOWCTRLTBL or FLOWNODE.
            eventSql += $@"select distinct eventConf.显示顺序,eventConf.业务类型,nodeConf.字段集,eventConf.业务编码,eventConf.事件主表,eventConf.事件名称,
                                            eventConf.摘要字段,eventConf.是否发起,
                                            flowConf.流程名称,nodeConf.节点名称,nodeConf.操作类型,nodeConf.移交方式
                                            from
                                            dbo.工单事件配置表 eventConf
                                            left join dbo.工单事件流程配置表 flowConf on flowConf.事件名称 = eventConf.事件名称
                                            left join dbo.工单流程节点配置表 nodeConf on nodeConf.流程名称 = flowConf.流程名称
                                            , dbo.FLOW_GROUPS groups
                                            , dbo.FLOW_USER_ROLE userRole
                                            where flowConf.流程权限 like '%,' + groups.名称 + ',%'
                                            and userRole.机构ID = groups.机构ID
                                            and userRole.用户ID = {SqlNumber(userID)}
                                            and (是否发起 = 1 or 是否发起 = 2) and 是否上报 = 1
                                            and nodeConf.操作类型 = '上报'";

            // The same column-gated client-type condition is repeated for the second branch.
            if (!String.IsNullOrWhiteSpace(type))
            {
                if (DatabaseHelper.Instance.ExistColumn("工单事件配置表", "前端权限", out errMsg))
                {
                    if (DatabaseHelper.Instance.ExistColumn("工单事件配置表", "手持权限", out errMsg))
                    {
                        if (type == "web")
                        {
                            eventSql += " and (eventConf.前端权限 = 1 or eventConf.前端权限 is null)";
                        }
                        else if (type == "mobile")
                        {
                            eventSql += " and (eventConf.手持权限 = 1 or eventConf.手持权限 is null)";
                        }
                    }
                }
            }

            // In this branch only the three named system types add a condition; any other value
            // leaves it unfiltered.
            if (!String.IsNullOrWhiteSpace(systemType))
            {
                if (systemType == "业务系统" || systemType == "巡检系统")
                {
                    eventSql += $" and eventConf.事件权限 not like '%,工程管理,%'";
                }
                else if (systemType == "工程管理")
                {
                    eventSql += $" and eventConf.事件权限 like '%,工程管理,%'";
                }
            }

            eventSql += " order by eventConf.显示顺序";


            DataTable dataTable = DatabaseHelper.Instance.ExecuteDataTable(eventSql, out errMsg);

            // A null table, error text or zero rows all return 1004 with a null list.
            if (dataTable == null || !String.IsNullOrWhiteSpace(errMsg) || dataTable.Rows.Count < 1)
            {
                statusCode = "1004";
                errMsg = "EX" + statusCode + "：该用户没有事件上报权限";
                return null;
            }

            // One model per row with no merging by business code, so a template with several flows
            // or nodes yields several entries.
            foreach (DataRow drEvent in dataTable.Rows)
            {
                FlowCenterData model = new FlowCenterData();
                model.EventName = DBTool.ToString(drEvent["事件名称"]);
                model.HandoverMode = DBTool.ToString(drEvent["移交方式"]);
                model.OperType = DBTool.ToString(drEvent["操作类型"]);
                model.BusinessType = DBTool.ToString(drEvent["业务类型"]);
                model.BizCode = DBTool.ToString(drEvent["业务编码"]);
                model.TableName = DBTool.ToString(drEvent["事件主表"]);
                model.FlowName = DBTool.ToString(drEvent["流程名称"]);
                model.NodeName = DBTool.ToString(drEvent["节点名称"]);
                model.FieldGroup = DBTool.ToString(drEvent["字段集"]);
                model.IsCreate = DBTool.ToInt(drEvent["是否发起"]);
                result.Add(model);
            }

            statusCode = "0000";
            errMsg = "";
            return result;
        }

        /// <summary>
        /// 转义SQL字符串中的单引号
        /// </summary>
        private static string SqlText(string value)
        {
            // Null passes through unchanged; otherwise each quote is doubled, so it's becomes
            // it''s.
            return value == null ? value : value.Replace("'", "''");
        }

        /// <summary>
        /// 将数值参数转为SQL数值，非数值时返回NULL
        /// </summary>
        private static string SqlNumber(string value)
        {
            long number;
            // Integer text is re-emitted in normalised form ("42" stays "42"), while non-numeric
            // text or null gives the SQL literal NULL.
            return long.TryParse(value, out number) ? number.ToString() : "NULL";
        }
    }
}
