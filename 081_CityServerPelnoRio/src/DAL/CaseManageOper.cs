/*
 * Builds and runs SQL for work orders. It covers department members, per-person repair statistics
 * on the "抢修流程" flow, per-person repair detail, a paged case overview and the time a case was
 * first read at a node. GetCaseOverviewBoxSqlV2 joins every configured event main table into one
 * union query and adds each case's current flow step. GetCaseOverviewBoxWithPaging counts, pages
 * and runs that query, then fills in each row. The statistics method gathers each person's case
 * numbers, the same kind of list GetOneMaintainOfDetailSpssInfo filters on. Public methods report
 * through out parameters: status "0000" unless a step sets another code, with error text in
 * errMsg.
 */
namespace CityServer.PelnoRio.DAL
{
    using Robot;
    using System;
    using System.Collections.Generic;
    using System.Data;
    using System.Linq;
    using TelnoDex;
    using System.Threading;
    using System.Globalization;
    using CityWorkFlow.Module;
    using CityServer.Lawer;
    /// <summary>
    /// Holds no state. Every method works directly against DatabaseHelper.Instance, and
    /// GetCaseOverviewBoxWithPaging calls the static SQL builder and then GetReadCaseTime for each
    /// row.
    /// </summary>
    class CaseManageOper
    {
        /// <summary>
        /// 转义SQL字符串中的单引号
        /// </summary>
        /// <param name="value"></param>
        /// <returns></returns>
        private static string SqlText(string value)
        {
            // Doubles each single quote so the value can sit inside a quoted SQL literal, e.g. a'b
            // becomes a''b; null stays null.
            return value == null ? null : value.Replace("'", "''");
        }

        /// <summary>
        /// 用户名称
        /// </summary>
        /// <param name="deptName"></param>
        /// <returns></returns>
        public List<string> GetDeptInUser(string deptName, out string statuCose, out string errMsg)
        {
            // Returns the names of users linked through FLOW_USER_ROLE to the group whose 名称
            // equals deptName and whose 类型 is 1. A database error gives "1001" and an empty list;
            // no matching group gives an empty list with "0000".
            statuCose = "0000";
            errMsg = "";

            List<string> list = new List<string>(); 
            string deptInUserSql = "select t2.名称 from FLOW_GROUPS t left join FLOW_USER_ROLE t1 on t.机构ID = t1.机构ID " +
                "left join FLOW_USERS t2 on t1.用户ID = t2.用户ID where t.名称 = '" + SqlText(deptName) + "' and t.类型 = 1";
            // ExecuteDataTable reports failure by filling errMsg through ref, so success is judged
            // by errMsg being blank.
            DataTable userTable = DatabaseHelper.Instance.ExecuteDataTable(deptInUserSql, ref errMsg);
            if (!string.IsNullOrWhiteSpace(errMsg))
            {
                statuCose = "1001";
                return list;
            }
           
            foreach(DataRow row in userTable.Rows)
            {
                list.Add(DBTool.ToString(row["名称"]));
            }

            return list;
        }

        /// <summary>
        /// 维修信息统计
        /// </summary>
        /// <returns></returns>
        /// <param name="dateFrom">开始时间</param>
        /// <param name="dateto">结束时间</param>
        /// <returns></returns>
        public List<StatisticsModel> GetMaintainOfDetailSpssInfo(string dateFrom, string dateTo, string dept,string user, out string statusCode, out string errMsg)
        {
            // Produces one StatisticsModel per person who handled the 办理 node of 抢修流程, with their
            // total, finished and within-24-hours case counts. The SQL finds cases at or past 办理,
            // the rows are cut in memory to one per case, and then they are grouped by person
            // name. Any exception puts its message in errMsg and returns the models built so far,
            // with statusCode still "0000".
            statusCode = "0000";
            errMsg = "";
            List<StatisticsModel> list = new List<StatisticsModel>();
            string strSql = string.Empty;
            try
            {
                //获取流程编号
                int flowId = CityWorkFlow.Module.WorkFlowSupport.GetFlowIDByName("抢修流程");

                //表示办理的节点顺序号
                string activityIdSql1 = string.Format("select [序号] from [FLOWNODE] where 流程ID={0} and [节点名称]='办理' ", flowId);
                // 序号 of the 办理 node, compared below with the node of each case's latest step to
                // tell whether the case has reached 办理.
                int activeTypeID1 = DBTool.ToInt(DatabaseHelper.Instance.ExecuteScalar(activityIdSql1));

                //表示办理表示的节点Id
                string activityIdSql2 = string.Format("select 活动ID from [FLOWNODE] where 流程ID={0} and [节点名称]='办理' ", flowId);
                // 活动ID of the same node, used to pick the rows where a case sat at 办理.
                int activeTypeID2 = DBTool.ToInt(DatabaseHelper.Instance.ExecuteScalar(activityIdSql2));
             
                // The inner query numbers each case's LANDFLOWGLOB rows by ID0 descending and
                // keeps b=1, the latest step. Joining FLOWNODE with 序号 >= the 办理 序号 keeps only
                // cases at 办理 or later. The second LANDFLOWGLOB join then returns every row of
                // those cases at the 办理 activity, with handler, 承办时间 and 办结时间.
                string sqlOfFinishCaseAndLasttime = string.Format(@"select distinct doneLob.案件编号,doneLob.承办人ID,doneLob.承办时间, doneLob.办结时间 from 
                                    (SELECT
	                                *
                                    FROM
                                    (SELECT
		                                *, Row_Number () OVER (
			                                partition BY landEx.案件编号
			                                ORDER BY
				                                landEx.ID0 DESC
		                                ) AS b
		                                FROM  LANDFLOWGLOB landEx where [流程ID]={0}
		                                ) t21 where b=1 ) landNow 
                                    join [FLOWNODE]  on FLOWNODE.[流程ID]=landNow.流程ID and FLOWNODE.[活动ID]=landNow.活动ID
                                    and FLOWNODE.[序号]>={1}
                                    join LANDFLOWGLOB doneLob on doneLob.案件编号=landNow.案件编号 and doneLob.[活动ID]={2}", flowId, activeTypeID1, activeTypeID2);

                 // Adds the handler's name and the name of their type-1 group. The optional
                 // filters below are appended to the ON clause of this last inner join, where they
                 // filter rows just as a WHERE would.
                 strSql += @"select distinct caseT.*, userT.名称 人员名称,groupT.名称 部门名称
                         from (" + sqlOfFinishCaseAndLasttime + @") caseT
                         join FLOW_USERS userT on caseT.承办人ID=userT.用户ID
                         join FLOW_USER_ROLE roleT on roleT.用户ID = userT.用户ID 
                         join FLOW_GROUPS  groupT on groupT.机构ID=roleT.机构ID and groupT.类型 = 1";
                //日期范围
                if (!string.IsNullOrWhiteSpace(dateFrom) && !string.IsNullOrWhiteSpace(dateTo))
                {
                    // The range is half-open: 承办时间 from dateFrom inclusive up to dateTo exclusive.
                    // It applies only when both ends are given.
                    strSql += " and  caseT.承办时间 >= '" + SqlText(dateFrom) + "' and caseT.承办时间 < '" + SqlText(dateTo) + "' ";
                }
                if (!string.IsNullOrWhiteSpace(dept))
                {
                    strSql += " and groupT.名称='" + SqlText(dept) + "'";
                }
                if (!string.IsNullOrWhiteSpace(user))
                {
                    strSql += " and userT.名称 = '" + SqlText(user) + "'";
                }

                strSql += " order by groupT.名称";
                DataTable orignTable = DatabaseHelper.Instance.ExecuteDataTable(strSql);
                // An empty result is reported through errMsg only; statusCode stays "0000".
                if (orignTable == null || orignTable.Rows.Count == 0)
                {
                    errMsg = "未查询到数据";
                    return list;
                }

                //始终获取最后办理的节点，增加if语句保证不增加重复的行，选最后的一行
                DataTable confirmFinishCasesTable = orignTable.Clone();
                // listofCseQued marks case numbers already handled, and the cloned table, which
                // has columns but no rows, receives one chosen row per case.
                List<string> listofCseQued = new List<string>();
                // For the first row of each case, all rows of that case are gathered and the one
                // with the latest 承办时间 is kept. Only a strictly later time replaces the current
                // row, so ties keep the row met first. Example: rows for case A at 09:00 and 14:00
                // leave only the 14:00 row, and its handler gets the case.
                foreach (DataRow rowT in orignTable.Rows)
                {
                    


                    string casei = DBTool.ToString(rowT["案件编号"]);
                    // DateTime.Parse throws on an empty or unparsable 承办时间, which ends in the
                    // catch below.
                    DateTime ttimei = DateTime.Parse(DBTool.ToString(rowT["承办时间"]));
                    if (!listofCseQued.Contains(casei))
                    {
                        listofCseQued.Add(casei);
                        // Select evaluates a DataTable filter expression in memory, scanning the
                        // table once per distinct case.
                        DataRow[] rowTtemp = orignTable.Select(" 案件编号='" + casei + "' ");
                        if (rowTtemp.Length > 1)
                        {

                            DataRow rowTtemp2 = rowT;
                            foreach (DataRow d in rowTtemp)
                            {
                                DateTime ttimej = DateTime.Parse(DBTool.ToString(d["承办时间"]));
                                if (ttimej > ttimei)
                                {
                                    ttimei = ttimej;
                                    rowTtemp2 = d;
                                }
                            }
                           
                            confirmFinishCasesTable.ImportRow(rowTtemp2);

                        }
                        else
                        {
                            confirmFinishCasesTable.ImportRow(rowT);
                        }

                    }


                }

                // staffNameQue makes each person name yield exactly one model. Later rows for the
                // same name are skipped because the Select calls below have already counted them.
                List<string> staffNameQue = new List<string>();
                for (int i = 0; i < confirmFinishCasesTable.Rows.Count; i++)
                {
                        string curStaffName = DBTool.ToString(confirmFinishCasesTable.Rows[i]["人员名称"]);
                    if (!staffNameQue.Contains(curStaffName))
                    {
                        staffNameQue.Add(curStaffName);
                        StatisticsModel staticsModel = new StatisticsModel();
                        staticsModel.维修部门 = confirmFinishCasesTable.Rows[i]["部门名称"].ToString();
                        staticsModel.维修人 = confirmFinishCasesTable.Rows[i]["人员名称"].ToString();
                        // 序号 is the row position in the deduplicated table plus one; e.g. a person
                        // whose first case is the fourth row gets 4.
                        staticsModel.序号 = i + 1;


                        DataRow[] tempRows;
                        // Finished cases are this person's rows with non-null 办结时间. Their numbers
                        // go into caseNos and their count becomes 已处理工单数.
                        tempRows = confirmFinishCasesTable.Select(" 人员名称='" + staticsModel.维修人 + "' and 办结时间 is not null");
                        foreach (DataRow drow in tempRows)
                        {
                            staticsModel.caseNos.Add(DBTool.ToString(drow["案件编号"]));
                        }
                        //已处理工单数
                        staticsModel.已处理工单数 = tempRows.Length;
                        //维修工单总数
                        staticsModel.维修工单总数 = confirmFinishCasesTable.Select(" 人员名称='" + staticsModel.维修人 + "' ").Length;
                        //工单处理率
                        staticsModel.工单处理率 = Math.Round(((double)staticsModel.已处理工单数 / staticsModel.维修工单总数), 4) * 100 + "%";
                        //二十四小些处理工单数
                        staticsModel.二十四小时处理工单数 = Get24OnTimeCaseNum(tempRows);
                        //处理及时率
                        staticsModel.处理及时率 = Math.Round(((double)staticsModel.二十四小时处理工单数 / staticsModel.维修工单总数), 4) * 100 + "%";

                        // Before the model is added, each rate is rounded to four places and
                        // scaled to a percentage; e.g. 3 finished of 7 gives 0.4286, shown as
                        // about 42.86%. The total is at least one because the current row matches.
                        // Only finished rows are passed to Get24OnTimeCaseNum, which parses 办结时间.
                        list.Add(staticsModel);
                    }

                }
                
            }
            catch (Exception ex)
            {
                errMsg = ex.Message;
                return list;
            }

            return list;
        }
       
        /// <summary>
        /// 计算二十处理的案件数
        /// </summary>
        /// <param name="hasDoneCases"></param>
        /// <returns></returns>
        private int Get24OnTimeCaseNum(DataRow[] hasDoneCases)
        {
            // Counts rows whose 办结时间 is no later than 承办时间 plus 24 hours. Example: taken at 08:00
            // and finished at 07:59 the next day counts; finished at 08:01 it does not. Both
            // values go through DateTime.Parse, so every row passed in must have 办结时间 set.
            int rightNum = 0;
            foreach (DataRow row in hasDoneCases)
            {
                string underTookDateStr = DBTool.ToString(row["承办时间"]);
                string doneDateStr = DBTool.ToString(row["办结时间"]);
                if (DateTime.Parse(doneDateStr) <= DateTime.Parse(underTookDateStr).AddHours(24))
                {
                    rightNum += 1;
                }
            }

            return rightNum;
        }

        /// <summary>
        /// 获取维修统计信息
        /// </summary>
        /// <param name="userName"></param>
        /// <param name="deptName"></param>
        /// <param name="caseNos"></param>
        /// <param name="statusCode"></param>
        /// <param name="errMsg"></param>
        /// <returns></returns>
        public List<MaintainOfDetailSpssDetailModel> GetOneMaintainOfDetailSpssInfo(string userName, string deptName,List<string> caseNos, out string statusCode, out string errMsg)
        {
            // Builds detail rows for one repair person in one department, limited to the given
            // work-order numbers. A blank userName or deptName, or an empty caseNos, returns an
            // empty list with "1001"; caseNos must not be null. The hotline and patrol event
            // tables are loaded whole first, and each detail row then takes its content and
            // address from them in memory.
            statusCode = "0000";
            errMsg = "";

            List<MaintainOfDetailSpssDetailModel> list = new List<MaintainOfDetailSpssDetailModel>();
            string strSql = "";
            if (string.IsNullOrWhiteSpace(userName) || string.IsNullOrWhiteSpace(deptName) || caseNos.Count <= 0)
            {
                statusCode = "1001";
                errMsg = "参数错误，请检查";
                return list;
            }
            // Quotes each number and joins them into an IN list, e.g. A1 and B'2 become
            // 'A1','B''2'.
            string caseStr = string.Join("','", caseNos.Select(SqlText));
            caseStr = "'" + caseStr + "'";


            strSql = "select 事件编号,服务内容,地址 from 热线事件上报表";
            DataTable hstable = DatabaseHelper.Instance.ExecuteDataTable(strSql, ref errMsg);
            if (!string.IsNullOrWhiteSpace(errMsg))
            {
                statusCode = "1001";
                return list;
            }
            strSql = "select 事件编号,事件内容,地址 from 巡线事件上报表";
            DataTable pstable =  DatabaseHelper.Instance.ExecuteDataTable(strSql, ref errMsg);
            if (!string.IsNullOrWhiteSpace(errMsg))
            {
                statusCode = "1001";
                return list;
            }
            // feedback keeps each work order's latest 抢修反馈表 row for this person, by 结束时间
            // descending, with event data from 工单流程状态表. caseinfo keeps each case's latest
            // LANDFLOWGLOB row at the 办理 node of 抢修流程 handled by the same person. Because of the
            // left join, orders without such a flow row still come through, with empty 承办时间 and
            // 办结时间.
            strSql = @"select feedback.*,caseinfo.承办时间,caseinfo.办结时间 from 
                            (select * from (select t.工单编号,t.抢修人部门,t.抢修人,t.处理内容,t1.事件编号,t1.事件名称 as 事件类型,t1.是否结束,
                             Row_Number () OVER (partition BY t.工单编号 ORDER BY t.结束时间 DESC) AS b 
                            from 抢修反馈表 t left join 工单流程状态表 t1 on t.工单编号 = t1.工单编号 where 抢修人 = '" + SqlText(userName) + @"') t2 where b = 1) feedback 
                            left join 
                            (select * from (select t.*,Row_Number () OVER (partition BY t.案件编号 ORDER BY t.ID0 DESC) AS c from LANDFLOWGLOB t 
                            left join FLOWCTRLTBL t1 on t.流程ID = t1.流程ID left join FLOWNODE t2 on t.活动ID = t2.活动ID 
                            left join FLOW_USERS t4 on t.承办人ID = t4.用户ID where t1.流程名称 = '抢修流程' and t2.节点名称 = '办理' and t4.名称 = '" + SqlText(userName) + @"') t3 where c = 1) caseinfo 
                            on feedback.工单编号 = caseinfo.案件编号 where 工单编号 in (" + caseStr + ") and 抢修人部门 = '" + SqlText(deptName) + "'";
            DataTable detailTable = DatabaseHelper.Instance.ExecuteDataTable(strSql, ref errMsg);
            // A failed query or no match returns an empty list without changing statusCode.
            if (detailTable == null || detailTable.Rows.Count==0)
            {
                return list;
            }
            DataRow[] tempRows;
            for (int i = 0; i < detailTable.Rows.Count; i++)
            {
                MaintainOfDetailSpssDetailModel model = new MaintainOfDetailSpssDetailModel();
                model.序号 = i + 1;
                model.工单编号 = detailTable.Rows[i]["工单编号"].ToString();
                model.事件类型 = detailTable.Rows[i]["事件类型"].ToString();
                model.处理结果 = detailTable.Rows[i]["处理内容"].ToString();
                model.机构 = detailTable.Rows[i]["抢修人部门"].ToString();
                model.名称 = detailTable.Rows[i]["抢修人"].ToString();
                model.分派时间=DBTool.ToDateString( detailTable.Rows[i]["承办时间"]);
                // 是否结束 of "1" maps to 完成; anything else, including a null value, maps to 未完成.
                model.是否完成= detailTable.Rows[i]["是否结束"].ToString()=="1"? "完成" : "未完成";
                //现场维修处理时间-------计算时间错
                string doneTime = detailTable.Rows[i]["办结时间"].ToString();
                // Gives the duration in minutes from 分派时间, the formatted 承办时间, to 办结时间, rounded to
                // two decimals; e.g. 10:00 to 11:30 gives "90". Without 办结时间 the duration stays
                // empty.
                if (!string.IsNullOrWhiteSpace(doneTime))
                {
                    TimeSpan ts = Convert.ToDateTime(doneTime) - Convert.ToDateTime(model.分派时间);
                    model.现场维修处理时长 = Math.Round(ts.TotalMinutes, 2).ToString();
                }
                else
                {
                    model.现场维修处理时长 = "";
                }
                

                string eventCode = detailTable.Rows[i]["事件编号"].ToString();
                tempRows = null;
                // Only these two event types are looked up, and any other type leaves 事件内容 and
                // 事发地址 unset. A failing filter is swallowed and leaves tempRows null, so the
                // fields stay unset. The first matching event row wins.
                if (model.事件类型 == "热线事件")
                {
                    try
                    {
                        tempRows = hstable.Select(" 事件编号 = '" + eventCode + "'");
                    }
                   catch
                    {
                    }
                    
                    if (tempRows != null && tempRows.Length != 0)
                    {
                        model.事件内容 = tempRows[0]["服务内容"].ToString();
                        model.事发地址 = tempRows[0]["地址"].ToString();
                    }
                }
                if (model.事件类型 == "巡线事件")
                {
                    try
                    {
                        tempRows = pstable.Select(" 事件编号 = '" + eventCode + "'");
                    }
                    catch
                    {
                    }
                   
                    if (tempRows != null && tempRows.Length != 0)
                    {
                        model.事件内容 = tempRows[0]["事件内容"].ToString();
                        model.事发地址 = tempRows[0]["地址"].ToString();
                    }
                }
                list.Add(model);
            }
            return list;
        }

        /// <summary>
        /// Returns one page of overview items, plus totalNum for the whole unpaged query. An empty
        /// SQL string from the builder means no event configuration matched and yields an empty
        /// list. A failed data query yields null with "1004". Each row gets summary text, overtime
        /// state, delay requests and read time, and several of these run their own queries for
        /// every row.
        /// </summary>
        public List<CaseItem> GetCaseOverviewBoxWithPaging(int pageSize, int pageIndex, string sortFields, string direction, string sysType, string eventType, string businessType, string operType, string station, string eventState, string eventInfo, string dateFrom, string dateTo, string flowName, string flowNodeName, string caseState, string userId, string reporDateFrom, string reporDateTo, string handleDeptName, out int totalNum, out string statusCode, out string errMsg)
        {
            totalNum = 0;
            statusCode = "0000";
            errMsg = "";

            List<CaseItem> caseOverviewBoxList = new List<CaseItem>();            

            //--------------通过SQL语句获取工单总信息---------------
            string oSql = GetCaseOverviewBoxSqlV2(sysType, eventType, businessType, operType, station, eventState, eventInfo, dateFrom, dateTo, flowName, flowNodeName, caseState, userId, reporDateFrom, reporDateTo, handleDeptName);
            if (string.IsNullOrEmpty(oSql))
            {
                return caseOverviewBoxList;
            }
            // Counted before paging is applied, so totalNum covers every matching case.
            totalNum = DatabaseHelper.Instance.GetRecordCount(oSql, ref errMsg);

            // Paging needs a positive size and index plus a sort field; otherwise the full result
            // is read. Example: pageSize 20 and pageIndex 3 give oStart 41 and oEnd 61.
            if (pageSize > 0 && pageIndex > 0 && !string.IsNullOrWhiteSpace(sortFields))
            {
                int oStart = pageSize * (pageIndex - 1) + 1;
                int oEnd = pageSize * pageIndex + 1;
                oSql = DatabaseHelper.Instance.Oper.GetPagedQuerySql2(oSql, sortFields, oStart, oEnd, direction == "desc");
            }
            DataTable oTable = DatabaseHelper.Instance.ExecuteDataTable(oSql, ref errMsg);
            if (oTable == null || errMsg != "")
            {
                statusCode = "1004";
                errMsg = "查询数据库失败"+errMsg;
                return null;
            }
            //--------------查询延迟信息--------------   
            List<DelayInfo> delayCaseInfo = EventMethod.ApplyDelayQuery(oTable.AsEnumerable().Select(c => c.Field<string>("工单编号")).ToList());

            // Caches the summary field names per event name, so GetSummaryFieldName runs once per
            // distinct event on the page.
            Dictionary<string, List<string>> summaryFieldCache = new Dictionary<string, List<string>>();


            for (int i = 0; i < oTable.Rows.Count; ++i)
            {
                DataRow oRow = oTable.Rows[i];
                CaseItem item = new CaseItem();
                item.CaseNo = DBTool.ToString(oRow["工单编号"]);
                item.EventCode = DBTool.ToString(oRow["事件编号"]);
                item.EventName = DBTool.ToString(oRow["事件名称"]);

                item.IsOver = DBTool.ToString(oRow["是否结束"]);
                item.EventState = DBTool.ToString(oRow["事件状态"]);
                item.Station = DBTool.ToString(oRow["处理站点"]);

                item.ReportTime = DBTool.ToDateString(oRow["上报时间"]);
                item.ReporterName = DBTool.ToString(oRow["上报人名称"]);
                item.ReporterDepart = DBTool.ToString(oRow["上报人部门"]);
                item.XY = DBTool.ToString(oRow["坐标位置"]);

                item.StepID = DBTool.ToString(oRow["ID0"]);
                item.FlowName = DBTool.ToString(oRow["流程名称"]);
                item.FlowID = DBTool.ToString(oRow["流程ID"]);
                item.ActiveID = DBTool.ToString(oRow["活动ID"]);
                if (!string.IsNullOrWhiteSpace(userId))
                {
                    // The 关注 column exists only when the builder received a userId, so it is read
                    // only then.
                    item.IsFav = DBTool.ToInt(oRow["关注"]);
                }
                
                item.NextNodeID = "0";
                item.ActiveName = DBTool.ToString(oRow["节点名称"]);

                item.UnderTakeTime = DBTool.ToDateString(oRow["承办时间"]);
                item.UnderTakeMan = DBTool.ToString(oRow["承办人"]);
                item.Direction = DBTool.ToString(oRow["移交方向"]);
                item.Opinion = DBTool.ToString(oRow["承办意见"]);

                item.BusinessType = DBTool.ToString(oRow["业务类型"]);


                //工单当前状态
                item.caseState = DBTool.ToString(oRow["工单当前状态"]);
                

                List<string> summaryFieldName = new List<string>();
                //如果已经优化过了，直接查询优化结果
                if (!summaryFieldCache.ContainsKey(item.EventName))
                {
                    summaryFieldName = EventMethod.GetSummaryFieldName(item.BusinessType, item.EventName, "");
                    summaryFieldCache.Add(item.EventName, summaryFieldName);
                }
                else
                {
                    summaryFieldName = summaryFieldCache[item.EventName];
                }

                // The first entry holds this event's comma-separated field names, and column 摘要k
                // holds the value of the k-th name. The loop is therefore bounded by this event's
                // own count, not by the widest configuration.
                string[] summaryFieldNames = summaryFieldName[0].Split(',');
                for (int k = 0; k < summaryFieldNames.Length; ++k)
                {
                    // Blank values are skipped. Summary joins the values with " — ", and
                    // SummaryDetail pairs each name with its value, followed by "&emsp;".
                    if (!string.IsNullOrWhiteSpace(oTable.Rows[i]["摘要" + k].ToString()))
                    {
                        item.Summary += oTable.Rows[i]["摘要" + k].ToString() + " — ";
                        item.SummaryDetail += summaryFieldNames[k] + "：" + oTable.Rows[i]["摘要" + k].ToString() + "&emsp;";
                    }

                }
                // Removes the trailing "&emsp;", which is exactly six characters long from its
                // '&'; e.g. "a：1&emsp;b：2&emsp;" becomes "a：1&emsp;b：2".
                int charIndex = item.SummaryDetail.Trim().LastIndexOf('&');
                if (charIndex >= 0 && item.SummaryDetail.Trim().Substring(charIndex).Length == 6)
                {
                    item.SummaryDetail = item.SummaryDetail.Remove(charIndex).Trim();
                }
                // Drops the dash after the last value; e.g. "1 — 2 — " trims to "1 — 2 —" and then
                // becomes "1 — 2".
                charIndex = item.Summary.Trim().LastIndexOf('—');
                if (charIndex >= 0 && item.Summary.Trim().Substring(charIndex).Length == 1)
                {
                    item.Summary = item.Summary.Remove(charIndex).Trim();
                }


                item.DoingPage = DBTool.ToString(oRow["办理页面"]);
                item.MobileDoingPage = DBTool.ToString(oRow["手持办理页面"]);
                item.CloseEvent = DBTool.ToInt(oRow["关闭事件"]);
                item.OperType = DBTool.ToString(oRow["操作类型"]);


                //获取超时相关
                List<string> overTimeResult = EventMethod.OverTimeQuery(item.CaseNo, item.ActiveName);
                // The first element is the overtime flag; the second is the overtime text.
                item.IsOverTime = overTimeResult[0];
                item.OverTimeInfo = overTimeResult[1];


                // Delay requests were fetched once for all case numbers on the page; each item
                // keeps those matching its own caseNo.
                item.delayInfo = delayCaseInfo.Where(d => d.caseNo == item.CaseNo).ToList();
                item.IsApplyDelay = item.delayInfo.Count > 0 ? "1" : "0";
                // Read time at the current node, with no user filter.
                item.ReadCaseTime = GetReadCaseTime(item.CaseNo, item.ActiveName);

                item.BusinessCode = DBTool.ToString(oRow["业务编码"]);
                item.EventMainTable = DBTool.ToString(oRow["事件主表"]);
                item.FieldGroup = DBTool.ToString(oRow["字段集"]);
                item.SummaryField = DBTool.ToString(oRow["摘要字段"]);
                item.EventPurview = DBTool.ToString(oRow["事件权限"]);
                item.IsCreate = DBTool.ToString(oRow["是否发起"]);
                item.IsReport = DBTool.ToString(oRow["是否上报"]);
                caseOverviewBoxList.Add(item);
            }

            return caseOverviewBoxList;
        }
        
        /// <summary>
        /// 旧版总览箱sql语句
        /// </summary>
        /// <param name="businessType"></param>
        /// <param name="eventType"></param>
        /// <param name="operType"></param>
        /// <param name="dateFrom"></param>
        /// <param name="dateTo"></param>
        /// <param name="station"></param>
        /// <param name="flowName"></param>
        /// <param name="flowNodeName"></param>
        /// <param name="userId"></param>
        /// <param name="eventState"></param>
        /// <param name="eventInfo"></param>
        /// <param name="handleDeptName"></param>
        /// <returns></returns>
        public static string GetCaseOverviewBoxSqlV2(string sysType = "业务系统", string eventType = "", string businessType = "", string operType = "", string station = "", string eventState = "", string eventInfo = "", string dateFrom = "", string dateTo = "", string flowName = "", string flowNodeName = "", string caseState = "",string userId = "", string reporDateFrom = "", string reporDateTo = "", string handleDeptName = "")
        {
            // Builds the overview query in two steps. First it reads 工单事件配置表, filtered by
            // businessType, eventType and sysType. For each configured event it emits a select
            // from that event's main table with fixed columns plus 摘要0..摘要n-1, and joins these
            // with union all. Then it wraps the union with each case's current flow step and
            // configuration, adds 关注 when a userId is given, and appends the remaining filters.
            // Returns "" when no configuration matches. It may add an int 是否删除 column to main
            // tables, and it sets the thread culture when date filters are used.
            string err = "";

            string sql1 = "select * from 工单事件配置表 where 1=1";
            if (!string.IsNullOrWhiteSpace(businessType))
            {
                sql1 = sql1 + $" and 业务类型 in ({string.Join(",",businessType.Split(',').Select(a=>$"'{SqlText(a)}'"))}) "; 
            }

            if (!string.IsNullOrWhiteSpace(eventType))
            {
                sql1 = sql1 + $" and 事件名称 in ({string.Join(",", eventType.Split(',').Select(a => $"'{SqlText(a)}'"))}) ";
            }

            // "业务系统" excludes events whose 事件权限 contains ",工程管理". Any other value keeps only
            // events whose 事件权限 contains "," followed by that value. A blank sysType adds no
            // permission filter.
            if(!string.IsNullOrWhiteSpace(sysType))
            {
                switch (sysType)
                {
                    case "业务系统":
                        sql1 = sql1 + $" and 工单事件配置表.事件权限 not like '%,工程管理%'";
                        break;
                    case "工程管理":
                        sql1 = sql1 + $" and 工单事件配置表.事件权限 like '%,{sysType}%'";
                        break;
                    default:
                        sql1 = sql1 + $" and 工单事件配置表.事件权限 like '%,{SqlText(sysType)}%'";
                        break;
                }
            }

            DataTable dt1 = DatabaseHelper.Instance.ExecuteDataTable(sql1);
            if (dt1 == null || dt1.Rows.Count == 0)
            {
                return "";
            }

            //先获取摘要字段最多的一个业务的摘要字段数量，保证各个查询语句union带来的结果是同样的行数
            int summaryFieldMax = 0;
            // Example: configurations with 摘要字段 "a,b,c" and "d" give 3, so the second branch
            // selects d as 摘要0 and '' as 摘要1 and 摘要2. An empty 摘要字段 still splits into one empty
            // entry, so it counts as 1.
            foreach (DataRow row in dt1.Rows)
            {
                summaryFieldMax = Math.Max(row["摘要字段"].ToString().Split(',').Length, summaryFieldMax);
            }

            //执行第一步的sql语句
            sql1 = "select 事件名称,事件编号,事件状态,上报人名称,上报人部门,上报时间,更新时间,上报站点,处理站点,更新状态,坐标位置,是否删除";


            // Collects main tables lacking 是否删除. Every union branch selects that column, so it
            // must exist before the query runs.
            List<string> addDeleteCol = new List<string>();

            //循环表
            for (int i = 0; i < dt1.Rows.Count; i++)
            {
                DataRow row = dt1.Rows[i];
                string[] fields = row["摘要字段"].ToString().Split(',');

                //从信息库查出这个表的所有字段及其类型
                string infoSchemaSql =
                    $@"select * from 工单表字段配置表, information_schema.columns 
                                        where 表名 = '{row["事件主表"]}' 
                                        and 工单表字段配置表.表名 = information_schema.columns.TABLE_NAME 
                                        and 工单表字段配置表.字段名 = information_schema.columns.COLUMN_NAME";
                // Split always returns at least one element, so the IN list limiting the lookup to
                // this event's summary fields is always added.
                if (fields.Length > 0)
                {
                    infoSchemaSql += $" and 字段名 in ({string.Join(",", fields.Select(a => $"'{a}'") )})";
                }
                // Reads the configured fields of this main table together with their
                // information_schema DATA_TYPE.
                DataTable infoSchemaTable = DatabaseHelper.Instance.ExecuteDataTable(infoSchemaSql);
                // Emits exactly summaryFieldMax summary columns in every branch, because union all
                // needs the same column count in each.
                for (int j = 0; j < summaryFieldMax; j++)
                {
                    //是否已经成功选用了字段，有些特殊单子的字段与通用的不一样
                    bool isFound = false;
                    if (fields.Length <= j || fields[j] == "")
                    {
                       sql1 += $"," + @"'' as 摘要" + j;
                     continue;
                    }

                    //获取这个表对应的字段的数据类型
                    for (int k = 0; k < infoSchemaTable.Rows.Count; k++)
                    {
                       if (infoSchemaTable.Rows[k]["字段名"].ToString().Equals(fields[j]))
                       {
                            // Every summary column becomes varchar(500), so the union column types
                            // agree. date and datetime use convert style 20, giving yyyy-mm-dd
                            // hh:mi:ss.
                            if (infoSchemaTable.Rows[k]["DATA_TYPE"].ToString().Equals("datetime") || infoSchemaTable.Rows[k]["DATA_TYPE"].ToString().Equals("date"))
                            {
                                sql1 += ", convert(varchar(500),"+ fields[j] + ",20) as 摘要" + j + "";
                            }
                            else
                            {
                                sql1 += ", convert(varchar(500)," +fields[j] +") as 摘要" + j + "";
                            }
                            isFound = true;
                            break;
                        }
                    }

                    //如果未找到，则用空补上，保证字段数相同
                    if (!isFound)
                    {
                        // A configured field missing from the column metadata still gets an empty
                        // placeholder, keeping the column count equal.
                        sql1 += $",'' as 摘要" + j;
                    }
                }

                //为没有是否删除列的表添加列
                if (!DatabaseHelper.Instance.ExistColumn(row["事件主表"].ToString(),"是否删除",ref err))
                {
                    addDeleteCol.Add(row["事件主表"].ToString());
                }


                sql1 += $" from {row["事件主表"]} where 事件名称 = '{row["事件名称"]}'";
                // Stops after the last branch so no trailing union all is left; otherwise it
                // starts the next branch with the same leading columns.
                if (i + 1 >= dt1.Rows.Count)
                {
                    break;
                }
                else
                {
                    sql1 += " union all select 事件名称,事件编号,事件状态,上报人名称,上报人部门,上报时间,更新时间,上报站点,处理站点,更新状态,坐标位置,是否删除";
                }
            }

            //添加其他列
            if (addDeleteCol.Count > 0)
            {
                // Adds the missing column to every collected table before the query text is
                // returned, so a later run finds 是否删除 in each branch.
                DatabaseHelper.Instance.InsertColumn(addDeleteCol.ToArray(), new string[] { "是否删除" }, new string[] { "int" }, ref err);
            }

            //执行第二步的Sql语句
            sql1 = $@"
            select T.*,eventConfig.业务类型,eventConfig.业务编码,eventConfig.事件主表,eventConfig.字段集,eventConfig.摘要字段,eventConfig.事件权限,eventConfig.是否发起,eventConfig.是否上报
            ,landNow.ID0, landNow.流程ID, landNow.活动ID, landNow.承办人ID, users.名称 as 承办人,
	        landNow.承办时间, landNow.承办意见, landNow.移交方向, caseInfo.流程名称, node.节点ID, node.节点名称,
	        node.节点类型, caseJoin.工单编号, caseJoin.开始时间, caseJoin.结束时间,caseJoin.是否结束,caseJoin.更新状态 as 工单当前状态,
            nodeConfig.操作类型,flowConfig.办理页面,flowConfig.手持办理页面,flowConfig.关闭事件
            from ({sql1}) T
            inner hash join 工单流程状态表 caseJoin on T.事件编号 = caseJoin.事件编号 and T.事件名称 = caseJoin.事件名称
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
            join 工单流程配置表 flowConfig on caseJoin.流程名称 = flowConfig.流程名称"; ;

            // In the wrapped query, landNow keeps each case's latest LANDFLOWGLOB row by ID0 among
            // rows matching the three 历史标志 and 已办事件 combinations. The inner joins drop cases whose
            // flow, node or configuration rows are missing. The user join is a left join, so an
            // unknown 承办人ID keeps the case with an empty 承办人.
            if (string.IsNullOrWhiteSpace(userId))
            {
                // Wrapping the query as mainTable lets the filters below name the joined columns
                // plainly.
                sql1 = $"select mainTable.* from ({sql1}) mainTable ";
            }
            else
            {
                // 关注 is 1 when 工单用户关注表 holds this order for that user, and 0 otherwise.
                sql1 = $"select mainTable.* from(select mainTable.*,(CASE WHEN fav.工单编号 IS NULL THEN 0 ELSE 1 END ) AS 关注  from ({sql1}) mainTable LEFT JOIN 工单用户关注表 fav ON mainTable.工单编号 = fav.工单编号 AND fav.用户ID = '{SqlText(userId)}') mainTable";
            }

            // 1=1 lets every following filter start with " and".
            sql1 += " where 1=1 ";

            // Each comma-separated station becomes a LIKE on 处理站点, and these are ORed; e.g. "A,B"
            // matches rows whose 处理站点 contains A or B.
            if (!string.IsNullOrWhiteSpace(station))
            {
                string[] stations = station.Split(',');
                List<string> subsql = new List<string>();
                for (int i = 0; i < stations.Length; i++)
                {
                    subsql.Add(@" 处理站点 like '%" + SqlText(stations[i]) + "%' ");
                }
                sql1 += " and (" + string.Join("or", subsql) + ")";
            }

            if (!string.IsNullOrWhiteSpace(eventState))
            {
                sql1 += $" and 事件状态 in ({string.Join(",", eventState.Split(',').Select(a => $"'{SqlText(a)}'"))}) ";
            }

            // Searches the trimmed text in the numbers, the reporter fields, the flow and node
            // names, and every summary column up to summaryFieldMax.
            if (!string.IsNullOrWhiteSpace(eventInfo))
            {
                eventInfo = SqlText(eventInfo.Trim());
                sql1 += $" and (事件编号 like '%{eventInfo}%' or 工单编号 like '%{eventInfo}%' or 上报人名称 like '%{eventInfo}%' or 上报人部门 like '%{eventInfo}%' or 流程名称 like '%{eventInfo}%' or 节点名称 like '%{eventInfo}%'";
            
                string tmp = "";
                for (int i = 0; i < summaryFieldMax; i++)
                {
                    tmp += string.Format(@" or 摘要" + i + " like '%{0}%'", eventInfo);
                }
                sql1 += tmp + ")";
            }

            // Applies only when both ends are non-empty. An unparsable dateFrom leaves
            // DateTime.MinValue, and dateTo passes through ToolMethod.GetRightDateTo. The culture
            // set here stays on the current thread after the method returns.
            if (!string.IsNullOrEmpty(dateFrom) && !string.IsNullOrEmpty(dateTo))
            {
                DateTime dtfrom;
                DateTime.TryParse(dateFrom, out dtfrom);
                // 为确保DateTime.ToString()始终转换为YYYY-MM-DD hh:mm:ss
                Thread.CurrentThread.CurrentCulture = CultureInfo.CreateSpecificCulture("zh-CN");
                DateTime dtTo = ToolMethod.GetRightDateTo(dateTo);
                sql1 += string.Format(@" and 承办时间 >= '{0}' and 承办时间 <= '{1}'", dtfrom.ToString(), dtTo.ToString());
            }

            //上报日期范围查询
            if (!string.IsNullOrEmpty(reporDateFrom) && !string.IsNullOrEmpty(reporDateTo))
            {
                // Same handling as the 承办时间 range, applied to 上报时间.
                DateTime dtfrom;
                DateTime.TryParse(reporDateFrom, out dtfrom);

                // 为确保DateTime.ToString()始终转换为YYYY-MM-DD hh:mm:ss
                Thread.CurrentThread.CurrentCulture = CultureInfo.CreateSpecificCulture("zh-CN");
                DateTime dtTo = ToolMethod.GetRightDateTo(reporDateTo);
                sql1 += string.Format(@" and 上报时间 >= '{0}' and 上报时间 <= '{1}'", dtfrom.ToString(), dtTo.ToString());
            }

            if (!string.IsNullOrWhiteSpace(operType))
            {
                sql1 += $" and 操作类型='{SqlText(operType)}'";
            }
            if (!string.IsNullOrWhiteSpace(flowName))
            {
                sql1+= $" and 流程名称 in ({string.Join(",", flowName.Split(',').Select(a => $"'{SqlText(a)}'"))})";
            }
            if (!string.IsNullOrWhiteSpace(flowNodeName))
            {
                 sql1+=$" and 节点名称 in ({string.Join(",", flowNodeName.Split(',').Select(a => $"'{SqlText(a)}'"))})";
            }
            // Each comma-separated state is trimmed before quoting, so "0, 1" matches both 0 and
            // 1.
            if (!string.IsNullOrWhiteSpace(caseState))
            {
                sql1 +=$" and 是否结束 in ({string.Join(",", caseState.Split(',').Select(a => $"'{SqlText(a.Trim())}'"))})";
            } 

            // Rows with a null 是否删除 count as not deleted.
            sql1 += " and (是否删除 is null or 是否删除 <> 1)";

            //处理部门
            if (!string.IsNullOrWhiteSpace(handleDeptName))
            {
                // Keeps cases where a member of the type-1 group with this name finished the 管网部分派
                // node of 抢修流程.
                string caseNoSqlBydept = $@"select distinct t.案件编号 from LANDFLOWGLOB t left join FLOWCTRLTBL t1 on t.流程ID = t1.流程ID 
                                                           left join FLOWNODE t2 on t.活动ID = t2.活动ID left join FLOW_USER_ROLE t3 on t.承办人ID = t3.用户ID 
                                                           left join FLOW_GROUPS t4 on t3.机构ID = t4.机构ID where t.办结时间 is not null and t1.流程名称 = '抢修流程' 
                                                           and t2.节点名称 = '管网部分派' and t4.类型 = 1 and t4.名称 = '{SqlText(handleDeptName)}'";
                sql1 = sql1 + $" and 工单编号 in ({ caseNoSqlBydept})";

            }

            return sql1;
        }

        /// <summary>
        /// 查询工单在节点上的阅件时间
        /// </summary>
        /// <param name="caseNo"></param>
        /// <param name="nodeName"></param>
        /// <param name="userID"></param>
        /// <returns></returns>
        public string GetReadCaseTime(string caseNo, string nodeName = "", string userID = "")
        {
            // Returns the time of one history record with 移交方向 0 for this case at this node,
            // formatted by DBTool.ToDateString, or "" when there is none. A given userID is
            // resolved to a name, and the record must then also match that operator.
            string userName = "";
            if (!string.IsNullOrWhiteSpace(userID))
            {
                userName = CityWorkFlow.Module.WorkFlowSupport.GetUserNameByID(DBTool.ToInt(userID));
            }
            
            string sql = $"select top 1 操作时间 from [dbo].[工单历史操作记录表] where 移交方向 = 0 and 工单编号 = '{SqlText(caseNo)}' and 节点名称 = '{SqlText(nodeName)}'";

            if (!string.IsNullOrWhiteSpace(userName))
            {
                sql = sql + $" and 操作人名称 = '{SqlText(userName)}'";
            }
            object time = DatabaseHelper.Instance.ExecuteScalar(sql);
            if (time==null)
            {
                return "";
            }
            return DBTool.ToDateString(time);

        }
    }
}
