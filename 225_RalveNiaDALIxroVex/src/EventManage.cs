/*
 * Builds SQL text for customer lookups, hotline events, delay cases and repair cases, runs it
 * through a shared database helper, and copies each returned row into list objects inside paged
 * result types. Most query methods follow one path: compose a base query with the caller's filters
 * quote-escaped or parsed as integers, wrap it with paging or paging1 to fetch one page, map the
 * rows, then pass the unwrapped base query to QueryCount so the total covers every matching row
 * rather than just the page. The private helpers rewrite sort columns, direction and comma lists
 * before they are spliced into SQL. The small classes at the end carry a SQL request, paging
 * parameters and status and result values.
 */
using RalveNia.DAL.BRITENIX_IDAL;
using RalveNia.DAL.ValdaLia;
using RalveNia_WorkFlowForm.Code.Module;
using System;
using System.Collections.Generic;
using System.Configuration;
using System.Data;
using System.Linq;


namespace RalveNia.DAL.IxroVex
{
    // The DatabaseHelper of 104 (global DatabaseDAL), not a class of RalveNia.DAL.DatabaseDAL.
    using DatabaseDAL = global::DatabaseDAL;

    /// <summary>
    /// Holds no fields, so every call is independent. All queries except QueryCustomerByNo go
    /// through DatabaseDAL.DatabaseHelper.BusinessDBInstance. Row values are read with ToString,
    /// and DBNull.ToString() returns an empty string, so NULL text columns arrive as "". The
    /// integer columns read with Convert.ToInt32 throw InvalidCastException on NULL instead.
    /// </summary>
    public class EventManage:IEventManage
    {
        /// <summary>
        /// Doubles every single quote so the value can sit inside a '...' literal; for example,
        /// O'Neil becomes O''Neil. Null stays null, and both string.Format and concatenation render
        /// null as nothing. A null filter inside like '%{0}%' therefore becomes '%%', which matches
        /// every non-null value.
        /// </summary>
        private static string EscapeSql(string value)
        {
            return value == null ? null : value.Replace("'", "''");
        }

        /// <summary>
        /// Splits on commas, trims spaces and any existing square brackets from each name, doubles
        /// any ']' left inside, and re-wraps the name in brackets. For example, " ID, [上报时间]"
        /// becomes "[ID],[上报时间]". A dotted name such as c.ID becomes the single identifier [c.ID],
        /// so callers must pass plain column names of the paged result set. Null or empty input is
        /// returned unchanged.
        /// </summary>
        private static string SafeSortFields(string sortFields)
        {
            if (string.IsNullOrEmpty(sortFields)) return sortFields;
            return string.Join(",", sortFields.Split(',').Select(f => "[" + f.Trim().Trim('[', ']').Replace("]", "]]") + "]"));
        }

        /// <summary>
        /// Only "desc", compared case-insensitively after trimming, yields DESC. Null, empty or any
        /// other text, such as "descending", yields ASC.
        /// </summary>
        private static string SafeDirection(string direction)
        {
            return string.Equals((direction ?? "").Trim(), "desc", StringComparison.OrdinalIgnoreCase) ? "DESC" : "ASC";
        }

        /// <summary>
        /// Rebuilds a comma list as quoted SQL literals for an IN clause. Each item is trimmed, its
        /// outer quotes are stripped and its inner quotes are doubled, so "a, 'b'" becomes
        /// "'a','b'". An empty string splits into one empty item and gives '', which matches only
        /// empty names. Null is returned as null.
        /// </summary>
        private static string SafeNameList(string list)
        {
            if (list == null) return null;
            return string.Join(",", list.Split(',').Select(s => "'" + EscapeSql(s.Trim().Trim('\'')) + "'"));
        }

        /// <summary>
        /// Rebuilds a comma list as plain integers for an IN clause, trimming spaces and quotes
        /// first, so "3,'7'" becomes "3,7". Any item that is not numeric, including an empty item
        /// from "" or from a trailing comma, makes Convert.ToInt32 throw FormatException before any
        /// SQL is built.
        /// </summary>
        private static string SafeIdList(string list)
        {
            if (list == null) return null;
            return string.Join(",", list.Split(',').Select(s => Convert.ToInt32(s.Trim().Trim('\''))));
        }

        /// <summary>
        /// Pages by exclusion. The outer query takes the first pageSize rows of the base query in
        /// sort order whose id is not among the first (pageIndex-1)*pageSize ids in the same order.
        /// With pageIndex 3 and pageSize 10, it takes TOP 10 where id is not in TOP 20. The base
        /// query must expose an id column, and ids must be unique for the page boundaries to line
        /// up. The base text is embedded twice, so it runs twice. pageIndex 1 gives TOP 0 in the
        /// subquery, which excludes nothing.
        /// </summary>
        public string paging(string queyrStr,int pageIndex,int pageSize,string sortFields,string direction) 
        {
            return string.Format(@"SELECT TOP {2} * FROM ({0}) a WHERE id NOT IN ( SELECT TOP {1} id FROM ({0}) b ORDER BY {3} {4} ) ORDER BY {3} {4}", queyrStr, (pageIndex - 1) * pageSize, pageSize, SafeSortFields(sortFields), SafeDirection(direction));
        }

        public string paging1(string queyrStr, int pageIndex, int pageSize, string sortFields, string direction)
        {
            // Pages by numbering. ROW_NUMBER over the same ORDER BY assigns a rank, and the rows
            // ranked pageSize*(pageIndex-1)+1 through pageSize*pageIndex are kept. With pageIndex
            // 3 and pageSize 10, that is ranks 21 to 30. It needs no id column, but each row comes
            // back with an extra rank column. The base query's column names must be unique because
            // it is used as a derived table.
            return string.Format(@"
                            select * from 
                            ( 
                            select *,ROW_NUMBER() OVER (ORDER BY {3} {4}) as rank from 
                            (
                             {0}
                            ) it
                            )  as ot where ot.rank between {1} and {2}
                            ORDER BY {3} {4} ", queyrStr, pageSize * (pageIndex - 1) + 1, pageSize * pageIndex, SafeSortFields(sortFields), SafeDirection(direction));
        }

        #region 查询记录数
        /// <summary>
        /// Counting is delegated to GetRecordCount. The error text it reports through strException
        /// is dropped, so callers see only the returned number. Callers always pass the unpaged
        /// base query, so the count spans all pages.
        /// </summary>
        public int QueryCount(string queyrStr)
        {
            string strException;
            return DatabaseDAL.DatabaseHelper.BusinessDBInstance.GetRecordCount(queyrStr, out strException);
        }
        #endregion

        #region  查询客户
        /// <summary>
        /// Uses its own DatabaseHelper built from the DataServerType and YingYeString app settings
        /// rather than BusinessDBInstance, so it can read from a different database. On success,
        /// msg carries the SQL text that was run. When any step throws, msg carries the exception
        /// message and QueryCustomers is not assigned.
        /// </summary>
        public QueryCustomerResult QueryCustomerByNo(string customerNo)
        {
            QueryCustomerResult queryResult = new QueryCustomerResult();
            try
            {
                DatabaseDAL.DatabaseHelper dbHelper = new DatabaseDAL.DatabaseHelper(ConfigurationManager.AppSettings["DataServerType"], ConfigurationManager.AppSettings["YingYeString"]);
                // Matches customerNo anywhere in yhbh and returns at most 10 rows. There is no
                // ORDER BY, so which 10 rows come back is not fixed. An empty or null number
                // matches every row with a non-null yhbh.
                string strSQL = @"select top 10 * from yhjbxx where yhbh like '%" + EscapeSql(customerNo) + "%'";
                DataTable dt = dbHelper.ExcuteDataTable(strSQL);
                List<Customer> cuList = new List<Customer>();
                for (int i = 0; i < dt.Rows.Count; i++)
                {
                    DataRow row = dt.Rows[i];
                    Customer cCustomer = new Customer();
                    cCustomer.yhbh = row["yhbh"].ToString(); ;
                    cCustomer.yhmc = row["yhmc"].ToString(); ;
                    cCustomer.yhdz = row["yhdz"].ToString(); ;
                    cCustomer.yhsj = row["yhsj"].ToString(); ;
                    cCustomer.chmc = row["chmc"].ToString(); ;
                    cuList.Add(cCustomer);
                }
                queryResult.QueryCustomers = cuList;
                // The executed SQL is returned in msg, so the caller can see exactly what was run.
                queryResult.msg = strSQL;
            }
            catch(Exception e)
            {
                // Any exception, including a connection failure or a missing column in the row
                // mapping, ends up here, so the method never throws to its caller.
                queryResult.msg = e.Message;
            }
            return queryResult;
        }
        #endregion

        #region 查询客户对应的热线工单
        /// <summary>
        /// 根据客户编号查询热线工单SQL
        /// </summary>
        /// <param name="customerNo"></param>
        /// <returns></returns>
        public string FormatHotStr(string customerNo)
        {
            // Shared by GetHotlineEventsTotalNum. It keeps only rows whose EventState is 2 and
            // whose 客户编号 contains the escaped customerNo anywhere.
            return string.Format(@"select * from CIV_GD_HOTLINEEVENT where 客户编号 like '%{0}%' and EventState = 2",EscapeSql(customerNo));
        }
        /// <summary>
        /// 获取热线工单总条数
        /// </summary>
        /// <param name="customerNo"></param>
        /// <returns></returns>
        public int GetHotlineEventsTotalNum(string customerNo)
        {
            // Counts by loading every matching row and reading Rows.Count instead of calling
            // GetRecordCount, so the cost grows with the number of matches.
            string sql = FormatHotStr(customerNo);
            return DatabaseDAL.DatabaseHelper.BusinessDBInstance.ExcuteDataTable(sql).Rows.Count;
        }
        /// <summary>
        /// 根据客户编号查询热线工单
        /// </summary>
        /// <param name="customerNo"></param>
        /// <returns></returns>
        public QueryHotlineEventResult GetHotlineEvents(string customerNo, Int32 pageSize, Int32 pageIndex, string sortFields, string direction)
        {
            Convert.ToInt32(pageSize);
            Convert.ToInt32(pageIndex);

            // Selects events with no 客户编号 whose EventState equals the nodeid of the dictionary
            // entry named '未处理'. If that name matches more than one dictionary row, the scalar
            // subquery makes SQL Server raise an error.
            string sql = @"SELECT * FROM [CIV_GD_HOTLINEEVENT] where EventState = (select nodeid from sysdatadictionary where nodename = '未处理') and 客户编号 is null";
            // Paged with the TOP/NOT IN form, so the table's ID column serves as the key that
            // pages are cut on.
            DataTable dt = DatabaseDAL.DatabaseHelper.BusinessDBInstance.ExcuteDataTable(paging(sql, pageIndex, pageSize, sortFields, direction));
            List<HotlineEvent> hotList = new List<HotlineEvent>();
            for (int i = 0; i < dt.Rows.Count; i++)
            {
                DataRow row = dt.Rows[i];
                HotlineEvent cHotlineEvent = new HotlineEvent();
                // ID is parsed strictly and throws on NULL. The remaining fields become "" when
                // NULL.
                cHotlineEvent.ID = Convert.ToInt32(row["ID"]);
                cHotlineEvent.EventState = row["EventState"].ToString();
                cHotlineEvent.EventType = row["EventType"].ToString();
                cHotlineEvent.EventCategory = row["事件类型"].ToString();
                cHotlineEvent.ReportTime = row["上报时间"].ToString();
                cHotlineEvent.CustomerNo = row["客户编号"].ToString();
                cHotlineEvent.PhoneNo = row["联系电话"].ToString();
                cHotlineEvent.CustomerName = row["客户名称"].ToString();
                cHotlineEvent.CustomerAddr = row["客户地址"].ToString();
                cHotlineEvent.InfoType = row["信息类型"].ToString();
                cHotlineEvent.SendDpt = row["发送部门"].ToString();
                cHotlineEvent.EventContent = row["事项内容"].ToString();
                hotList.Add(cHotlineEvent);
            }
            QueryHotlineEventResult queryResult = new QueryHotlineEventResult();
            queryResult.HotlineEventList = hotList;
            queryResult.currentPageIndex = pageIndex;
            // Counts the unpaged base query, so totalRcdNum is the total across pages while
            // HotlineEventList holds one page.
            queryResult.totalRcdNum = QueryCount(sql);
            return queryResult;
        }
        #endregion

        #region  修改热线工单状态
        /// <summary>
        /// Both hotId and stateId are parsed as integers while the SQL is built, so non-numeric
        /// input throws FormatException before the database is touched.
        /// </summary>
        public Rnt ChangeHotlineEventStateById(string  userId,string hotId, string stateId)
        {
            string sql = string.Format(@"update CIV_GD_HOTLINEEVENT set EventState = {0} where ID = {1}", Convert.ToInt32(stateId), Convert.ToInt32(hotId));

            Int32 iRnt = DatabaseDAL.DatabaseHelper.BusinessDBInstance.ExecuteNonQuery(sql);
            Rnt rnt = new Rnt();
            // Success means at least one row changed. An ID with no matching row affects 0 rows
            // and reports failure rather than throwing.
            if (iRnt > 0)
            {
                rnt.success = true;
                rnt.msg = "修改成功";
            }
            else
            {
                rnt.success = false;
                rnt.msg = "修改失败";
            }
            return rnt;
        }
        #endregion

        #region  查询我的延时案件
        /// <summary>
        /// Returns one page of cases that have delay records whose delay case is currently at the
        /// activity named by the DelaySupName setting and assigned to userId. The results are
        /// narrowed by a substring match on the customer number.
        /// </summary>
        public QueryDelayCaseResult GetDelayCaseList(string userId, string customerNo, Int32 pageSize, Int32 pageIndex, string sortFields, string direction)
        {
            Convert.ToInt32(pageSize);
            Convert.ToInt32(pageIndex);

            // The configured activity name is placed inside the quoted literal exactly as read, so
            // it must equal 活动名称 exactly.
            string activityName = MapgisCity_WorkFlowForm.Code.Module.Utility.GetConfigValue("DelaySupName");
            // userId is parsed as an integer, so non-numeric input throws FormatException. The
            // inner join yields one row per matching delay record, so a case with several delays
            // appears several times with the same ID.
            string sql =
            string.Format(@"select c1.ID,g.ID0,c1.CaseNo,c1.EventSource,c1.EventID,c1.ProcessTimeLimit,c1.Position,c1.Remark,c1.事件类型,c1.上报时间,c1.客户编号,c1.联系电话,c1.客户名称,c1.客户地址,c1.信息类型,c1.发送部门,c1.事项内容,c1.派单时间,g.CaseStep,g.DelayCaseNo,g.Applicator,g.ApplicationTime,g.CurrentEndTime,g.DelayTimeLength,g.Reason from CIV_GD_WX_CASELIST c1 join ( select * from CIV_GD_CASEDELAY c , FLOWDOINGCASE f where c.DelayCaseNo = f.案件编号 and 活动名称 = '{0}') g on c1.CaseNo = g.CaseNo where g.承办人ID = {1} and c1.客户编号 like '%{2}%'"
                        , activityName, Convert.ToInt32(userId), EscapeSql(customerNo));
            // Paging keys on id, which here is c1.ID from the case list.
            DataTable dt = DatabaseDAL.DatabaseHelper.BusinessDBInstance.ExcuteDataTable(paging(sql, pageIndex, pageSize, sortFields, direction));
            List<DelayCase> delayCaseList = new List<DelayCase>();
            for (int i = 0; i < dt.Rows.Count; i++)
            {
                DataRow row = dt.Rows[i];
                DelayCase cDelayCase = new DelayCase();
                // ID and ID0 are parsed strictly and throw on NULL. The remaining fields become ""
                // when NULL.
                cDelayCase.ID = Convert.ToInt32(row["ID"]);
                cDelayCase.ID0 = Convert.ToInt32(row["ID0"]);
                cDelayCase.CaseNo = row["CaseNo"].ToString(); ;
                cDelayCase.EventSource = row["EventSource"].ToString();
                cDelayCase.EventCategory = row["事件类型"].ToString();
                cDelayCase.ReportTime = row["上报时间"].ToString();
                cDelayCase.CaseNo = row["CaseNo"].ToString();
                cDelayCase.CustomerNo = row["客户编号"].ToString();
                cDelayCase.PhoneNo = row["联系电话"].ToString();
                cDelayCase.CustomerName = row["客户名称"].ToString();
                cDelayCase.CustomerAddr = row["客户地址"].ToString();
                cDelayCase.InfoType = row["信息类型"].ToString();
                cDelayCase.SendDpt = row["发送部门"].ToString();
                cDelayCase.EventContent = row["事项内容"].ToString();
                cDelayCase.DispatchTime = row["派单时间"].ToString();
                cDelayCase.CaseStep = row["CaseStep"].ToString();
                cDelayCase.DelayCaseNo = row["DelayCaseNo"].ToString();
                cDelayCase.Applicator = row["Applicator"].ToString();
                cDelayCase.ApplicationTime = row["ApplicationTime"].ToString();
                cDelayCase.CurrentEndTime = row["CurrentEndTime"].ToString();
                cDelayCase.DelayTimeLength = row["DelayTimeLength"].ToString();
                cDelayCase.Reason = row["Reason"].ToString();
                delayCaseList.Add(cDelayCase);
            }
            QueryDelayCaseResult queryResult = new QueryDelayCaseResult();
            queryResult.DelayCaseList = delayCaseList;
            queryResult.currentPageIndex = pageIndex;
            // The count uses the unpaged join, so it counts delay rows, not distinct cases.
            queryResult.totalRcdNum = QueryCount(sql);
            return queryResult;
        }
        #endregion

        #region  查询我的延时案件延时列表
        /// <summary>
        /// Lists the delay records for one case, identified by its case-list ID, whose delay case
        /// is at the configured flow and activity and assigned to userId. This list is not paged.
        /// Only the delay fields of each DelayCase are filled in.
        /// </summary>
        public List<DelayCase> GetDelayCaseSubList(string userId, string caseId)
        {
            string flowName = MapgisCity_WorkFlowForm.Code.Module.Utility.GetConfigValue("DelayFlowName");
            string activityName = MapgisCity_WorkFlowForm.Code.Module.Utility.GetConfigValue("DelaySupName");
            
            // caseno is compared with a scalar subquery. An unknown caseId yields NULL and
            // therefore no rows. Both IDs are parsed as integers, so non-numeric input throws
            // FormatException.
            string sql = string.Format(@"select * from CIV_GD_CASEDELAY where caseno = (select CaseNo from CIV_GD_WX_CASELIST where ID = {0}) and DelayCaseNo in (select 案件编号 from FLOWDOINGCASE where 流程名称 = '{1}' and 活动名称 = '{2}' and 承办人ID = {3})", Convert.ToInt32(caseId), flowName, activityName, Convert.ToInt32(userId));

            DataTable dt = DatabaseDAL.DatabaseHelper.BusinessDBInstance.ExcuteDataTable(sql);
            List<DelayCase> delayCaseList = new List<DelayCase>();
            for (int i = 0; i < dt.Rows.Count; i++)
            {
                DataRow row = dt.Rows[i];
                DelayCase cDelayCase = new DelayCase();
                cDelayCase.CaseStep = row["CaseStep"].ToString();
                cDelayCase.DelayCaseNo = row["DelayCaseNo"].ToString();
                cDelayCase.Applicator = row["Applicator"].ToString();
                cDelayCase.ApplicationTime = row["ApplicationTime"].ToString();
                cDelayCase.CurrentEndTime = row["CurrentEndTime"].ToString();
                cDelayCase.DelayTimeLength = row["DelayTimeLength"].ToString();
                cDelayCase.Reason = row["Reason"].ToString();
                delayCaseList.Add(cDelayCase);
            }
            return delayCaseList;
        }
        #endregion

        #region  查询我的派单案件
        /// <summary>
        /// Returns one page of cases whose open workflow row is assigned to userId at either of the
        /// two activities named by the FixDispatchName and EventSuperviseName settings, filtered by
        /// a substring of the customer number.
        /// </summary>
        public QueryCaseResult GetDispatchCaseList(string userId, string customerNo, Int32 pageSize, Int32 pageIndex, string sortFields, string direction)
        {
            Convert.ToInt32(pageSize);
            Convert.ToInt32(pageIndex);
            string dispatchName = MapgisCity_WorkFlowForm.Code.Module.Utility.GetConfigValue("FixDispatchName");
            string superviseName = MapgisCity_WorkFlowForm.Code.Module.Utility.GetConfigValue("EventSuperviseName");
            // The join uses select *, so each row carries both the case columns and the
            // FLOWDOINGCASE columns, such as ID0, 流程名称 and 承办人, that the mapping below reads.
            string sql = string.Format(@"select * from CIV_GD_WX_CASELIST c join FLOWDOINGCASE f on c.CaseNo = f.案件编号 where f.承办人ID = {0} and f.活动名称 in ('{1}','{2}')  and c.客户编号 like '%{3}%'", Convert.ToInt32(userId), dispatchName, superviseName, EscapeSql(customerNo));
            DataTable dt = DatabaseDAL.DatabaseHelper.BusinessDBInstance.ExcuteDataTable(paging(sql, pageIndex, pageSize, sortFields, direction));
            List<RalveNia.DAL.ValdaLia.Case> caseList = new List<Case>();
            for (int i = 0; i < dt.Rows.Count; i++)
            {
                DataRow row = dt.Rows[i];
                Case cCase = new Case();
                // ID and ID0 must be non-null integers, or Convert.ToInt32 throws and the whole
                // call fails.
                cCase.ID = Convert.ToInt32(row["ID"]);
                cCase.ID0 = Convert.ToInt32(row["ID0"]);
                cCase.EventCategory = row["事件类型"].ToString();
                cCase.CaseNo = row["CaseNo"].ToString();
                cCase.ReportTime = row["上报时间"].ToString();
                cCase.CustomerNo = row["客户编号"].ToString();
                cCase.PhoneNo = row["联系电话"].ToString();
                cCase.CustomerName = row["客户名称"].ToString();
                cCase.CustomerAddr = row["客户地址"].ToString();
                cCase.SendDpt = row["发送部门"].ToString();
                cCase.EventContent = row["事项内容"].ToString();
                cCase.FlowId = row["流程ID"].ToString();
                cCase.FlowName = row["流程名称"].ToString();
                cCase.ActivityId = row["活动ID"].ToString();
                cCase.ActivityName = row["活动名称"].ToString();
                cCase.ManageManName = row["承办人"].ToString(); ;
                cCase.ManageManId = row["承办人ID"].ToString(); ;
                cCase.ManageAdvise = row["承办意见"].ToString();
                caseList.Add(cCase);
            }
            QueryCaseResult queryResult = new QueryCaseResult();
            queryResult.CaseList = caseList;
            queryResult.currentPageIndex = pageIndex;
            queryResult.totalRcdNum = QueryCount(sql);
            return queryResult;
        }
        #endregion

        #region　查询案件 (搜索)
        /// <summary>
        /// Runs the case search. It combines each case with its current activity, its repair
        /// feedback and the handler recorded in LANDFLOWGLOB, then appends the caller's filters and
        /// pages with paging1. Besides the page, it returns the unpaged SQL in sqlStr and a column
        /// string in columnStr, so the caller can reuse the same query.
        /// </summary>
        public QueryCaseResult GetSearchCaseList(
            string externalCondition,
            string configValue,
            string fixStartTime,
            string fixEndTime,
            string fixMan,
            string CaseNo,
            string hotReceiver,
            string sendDpt,
            string startDate,
            string endDate,
            string customerphone,
            string customeraddr,
            string userId,
            string eventcategory,
            string activityname,
            string customerno,
            string customername,
            Int32 pageSize,
            Int32 pageIndex,
            string sortFields,
            string direction)
        {
            DateTime myTime = DateTime.Now;
            Convert.ToInt32(pageSize);
            Convert.ToInt32(pageIndex);         
            // Cases with no FLOWDOINGCASE row get the activity name '已归档' through isnull. The
            // feedback UNION fills columns that the first table lacks with '' or 0, and casts 主管规格
            // to varchar(20), so both branches have the same shape; UNION also drops identical
            // feedback rows. len(t.CaseNo) > 0 removes NULL or empty case numbers. The
            // LANDFLOWGLOB join is fixed to flow ID 4 and activity ID 13, and requires 已办事件 to be
            // set.
            string sql = @"SELECT distinct EventTable.案卷编号 as mycaseno, flowUsers.名称 as 受理员,EventTable.*,flowUsers.用户ID as 受理员ID from (
               SELECT DISTINCT		   
                    t.CaseNo as 案卷编号,	
				    ID,
				    事件来源,
				    事件类型,				 							
					发送部门,
					客户编号,
					联系电话,
					客户名称,
					客户地址,
					上报时间,					
					事项内容,
					信息类型,
					活动名称,
					派单时间,

                    w.到场时间,
                    w.结束时间,
                    w.维修员,
                    w.具体原因,
                    w.维修方法,
                    w.材质类型,     
                    w.服务内容,
                    w.原表底数,
                    w.水表口径,
                    w.新表底数,
                    w.新表编号,
                    w.封铅号,
                    w.损坏部位,
					w.主管规格,
                    w.是否有材料
            FROM
                (
                    SELECT
                        *
                    FROM
                        (
                            SELECT
                                ID,
                                事件类型,
                                EventSource AS 事件来源,
                                CaseNo,
                                上报时间,
                                客户编号,
                                联系电话,
                                客户名称,
                                客户地址,
                                发送部门,
                                事项内容,
                                信息类型,
								派单时间,
                                isnull(活动名称, '已归档') AS 活动名称
                            FROM
                                CIV_GD_WX_CASELIST c
                            LEFT JOIN FLOWDOINGCASE f ON c.CaseNo = f.案件编号
                        ) s
                   
                ) t
            LEFT JOIN (
                    SELECT
                    g.CASENO,
                    g.到场时间,
                    g.结束时间,
                    g.维修员,
                    g.具体原因,
                    g.维修方法,
                    g.材质类型,     
                    g.服务内容,                    
                    '' as 处理结果,
                     0 as 原表底数,
                     0 as 水表口径,
                     0 as 新表底数,
                    '' as 新表编号,
                    '' as 封铅号,
                    '' as 损坏部位,
                    g.是否有材料,
                    cast(g.主管规格 as varchar(20)) as 主管规格
                FROM
                    CIV_GD_WX_CASELIST c,
                    CIV_GD_WX_GW_FEEDBACK g
                WHERE
                    c.CASENO = g.CASENO  
                UNION 
                SELECT
                    s.CASENO,
                    s.到场时间,
                    s.结束时间,
                    s.维修员,
                    s.具体原因,
                    s.维修方法,
                    s.材质类型,     
                    s.服务内容,
                    s.处理结果,
                    s.原表底数,
                    s.水表口径,
                    s.新表底数,
                    s.新表编号,
                    s.封铅号,
                    s.损坏部位,
                    s.是否有材料,
                    cast(s.主管规格 as varchar(20)) as 主管规格
                    FROM
                        CIV_GD_WX_CASELIST c,
                        CIV_GD_WX_SB_FEEDBACK s
                    WHERE
                        c.CASENO = s.CASENO  
            ) w ON t.CASENO = w.CASENO
            WHERE
                len(t.CaseNo) > 0
            ) EventTable
            , LANDFLOWGLOB landGlob
            , FLOW_USERS flowUsers
            where 
            landGlob.流程ID = 4
            and landGlob.活动ID = 13
            and landGlob.承办人ID = flowUsers.用户ID
            and landGlob.已办事件 is not null
            and EventTable.案卷编号 = landGlob.案件编号 ";

            // Every LIKE filter becomes '%%' when its argument is empty or null, which still
            // excludes rows where that column is NULL. activityname must be a comma list of names,
            // turned into quoted literals by SafeNameList.
            sql += string.Format(@"
                            and 事件类型 like '%{0}%'
                            and 活动名称 in ({1})   
                            and 发送部门 like '%{2}%'
                            and 案卷编号 like '%{3}%'
                            and 客户编号 like '%{4}%'
                            and flowUsers.名称 like '%{5}%'"
           , EscapeSql(eventcategory), SafeNameList(activityname), EscapeSql(sendDpt), EscapeSql(CaseNo), EscapeSql(customerno), EscapeSql(hotReceiver));
           
            // The date filter applies only when both ends are given. The end is moved forward one
            // day with dateadd, so every time on the end day is included; because BETWEEN is
            // inclusive, an exact midnight on the following day matches too.
            if (!string.IsNullOrEmpty(startDate) && !string.IsNullOrEmpty(endDate))
            {
                sql += string.Format(@" and 上报时间 between '{0}' and dateadd(dd,1,'{1}')", EscapeSql(startDate), EscapeSql(endDate));

            }
            // externalCondition is appended as-is after the fixed WHERE chain, so it must begin
            // with its own connector, such as " and ...".
            if (!string.IsNullOrEmpty(externalCondition))
            {
                sql += externalCondition;

            }
            //支持排序
            string strSql = paging1(sql, pageIndex, pageSize, sortFields, direction);
            // The paging1 form is used here, so the search result needs no id column for paging.
            DataTable dt = DatabaseDAL.DatabaseHelper.BusinessDBInstance.ExcuteDataTable(strSql);
            var cost1 = (DateTime.Now - myTime).TotalMilliseconds;
            myTime = DateTime.Now;
            List<RalveNia.DAL.ValdaLia.Case> caseList = new List<Case>();
            string  columnString = "";
            // columnString is built only when the page has rows, so an empty page returns an empty
            // columnStr.
            if (dt.Rows.Count > 0)
            {
                MiscSqlOperate my = new MiscSqlOperate();
                columnString = my.getDtZhColumnString(dt);
                // Keeps the text before the last comma. If the string has no comma, LastIndexOf
                // returns -1 and Substring throws ArgumentOutOfRangeException.
                int posIndex = columnString.LastIndexOf(',');
                columnString = columnString.Substring(0, posIndex);
                for (int i = 0; i < dt.Rows.Count; i++)
                {
                    // Each row is mapped inside its own try, so a row that fails, for example with
                    // a NULL ID, is left out of CaseList while the other rows still map. The
                    // caught exception is discarded.
                    try
                    {
                        DataRow row = dt.Rows[i];
                        Case cCase = new Case();
                        cCase.ID = Convert.ToInt32(row["ID"]);
                        cCase.EventCategory = row["事件类型"].ToString();
                        cCase.ReportTime = row["上报时间"].ToString();
                        cCase.CustomerNo = row["客户编号"].ToString();
                        cCase.PhoneNo = row["联系电话"].ToString();
                        cCase.CustomerName = row["客户名称"].ToString();
                        cCase.CustomerAddr = row["客户地址"].ToString();
                        cCase.SendDpt = row["发送部门"].ToString();
                        cCase.EventContent = row["事项内容"].ToString();
                        cCase.ActivityName = row["活动名称"].ToString();
                        cCase.CaseNo = row["案卷编号"].ToString();
                        cCase.FixEndTime = row["结束时间"].ToString();
                        cCase.FixMethod = row["维修方法"].ToString();
                        cCase.HotTransactionMan = row["受理员"].ToString();
                        cCase.HotTransactionManID = row["受理员ID"].ToString();
                        cCase.FixMan = row["维修员"].ToString();
                        cCase.EventSource = row["事件来源"].ToString();
                        cCase.InfoType = row["信息类型"].ToString();
                        caseList.Add(cCase);
                    }
                    catch (Exception m)
                    {
                        m.Message.ToString();
                    }
                }
            }
            var cost2 = (DateTime.Now - myTime).TotalMilliseconds;
            myTime = DateTime.Now;
            QueryCaseResult queryResult = new QueryCaseResult();
            queryResult.CaseList = caseList;
            queryResult.currentPageIndex = pageIndex;        
            // The count and sqlStr both use sql before paging1 wraps it, including the date filter
            // and externalCondition, so the total reflects the same filters as the page.
            queryResult.totalRcdNum = QueryCount(sql);
            queryResult.sqlStr = sql;
            queryResult.columnStr = columnString;
            var cost3 = (DateTime.Now - myTime).TotalMilliseconds;
            myTime = DateTime.Now;
            return queryResult;
        }

        #endregion
        #region  查询案件（工单）列表（未办结）
        /// <summary>
        /// Returns one page of open cases joined to FLOWDOINGCASE for one flow and a set of
        /// activity IDs. The customer number, serial number and handler filters are added only when
        /// those arguments are non-empty.
        /// </summary>
        public QueryCaseResult GetDoingCaseList(string CustomerNo, string FlowNo, string transactionManId,string flowId,string activeId, Int32 pageSize, Int32 pageIndex, string sortFields, string direction)
        {
            string otherCondition = "";
            // Only an exact "" skips a filter here. Null passes the check, and after escaping to
            // nothing it produces like '%%', which drops rows whose column is NULL.
            if (CustomerNo != "")
            {
                otherCondition = otherCondition + " and a.客户编号 like '%" + EscapeSql(CustomerNo) + "%'";
            }
            if (FlowNo != "")
            {
                otherCondition = otherCondition + " and a.流水号 like '%" + EscapeSql(FlowNo) + "%'";
            }
            // The handler ID is compared as a quoted string literal, not parsed as an integer.
            if (transactionManId != "" && transactionManId!=null)
            {
                otherCondition = otherCondition + " and b.承办人Id  = '" + EscapeSql(transactionManId) + "'";
            }
            // flowId is quoted as text, and activeId must be a comma list of integers or
            // SafeIdList throws. otherCondition is appended after the Format call, so its text
            // never passes through string.Format.
            string sql = string.Format(@"select a.id,a.CaseNo,a.事件类型,a.客户编号,a.联系电话,a.客户名称,a.客户地址,a.发送部门,a.事项内容,
                  b.ID0,b.流程ID,b.流程名称,b.活动ID,b.活动名称,b.承办人ID,b.承办人,b.承办意见,b.前活动 from [CIV_GD_WX_CASELIST] a  ,FLOWDOINGCASE b
                  where a.CaseNo=b.案件编号  and  b.流程ID='{0}' and b.活动ID in ({1})  ",EscapeSql(flowId),SafeIdList(activeId)) + otherCondition;
           
            // Paging keys on id, which here is a.id from the case list.
            DataTable dt = DatabaseDAL.DatabaseHelper.BusinessDBInstance.ExcuteDataTable(paging(sql, pageIndex, pageSize, sortFields, direction));
            List<RalveNia.DAL.ValdaLia.Case> caseList = new List<Case>();
            for (int i = 0; i < dt.Rows.Count; i++)
            {
                DataRow row = dt.Rows[i];
                Case cCase = new Case();
                cCase.ID = Convert.ToInt32(row["ID"]);
                cCase.EventCategory = row["事件类型"].ToString();
                cCase.CaseNo = row["CaseNo"].ToString();
                cCase.CustomerNo = row["客户编号"].ToString();
                cCase.PhoneNo = row["联系电话"].ToString();
                cCase.CustomerName = row["客户名称"].ToString();
                cCase.CustomerAddr = row["客户地址"].ToString();
                cCase.SendDpt = row["发送部门"].ToString();
                cCase.EventContent = row["事项内容"].ToString();
                cCase.FlowId = row["流程ID"].ToString();
                cCase.FlowName = row["流程名称"].ToString();
                cCase.ActivityId = row["活动ID"].ToString();
                cCase.ActivityName = row["活动名称"].ToString();
                cCase.ManageManName = row["承办人"].ToString();
                cCase.ManageManId = row["承办人ID"].ToString(); ;
                cCase.ManageAdvise = row["承办意见"].ToString();
                // ID0 comes from the FLOWDOINGCASE side and must be non-null, or Convert.ToInt32
                // throws.
                cCase.ID0 = Convert.ToInt32( row["ID0"]);
                cCase.LastActivityName = row["前活动"].ToString();
                caseList.Add(cCase);
            }

            QueryCaseResult queryResult = new QueryCaseResult();
            queryResult.CaseList = caseList;
            queryResult.currentPageIndex = pageIndex;
            queryResult.totalRcdNum = QueryCount(sql);
            return queryResult;
        }
        #endregion

        #region  查询案件（维修、设表）列表（已办结）
        /// <summary>
        /// Returns one page of distinct cases in flow flowId whose flow_caseinfo row has a 办结时间,
        /// filtered by substrings of the customer number and the case number.
        /// </summary>
        public QueryCaseResult GetFinishCaseList(string userId, string CustomerNo, string FlowNo, string flowId, Int32 pageSize, Int32 pageIndex, string sortFields, string direction,string activeId)
        {
            string otherCondition = "";
            if (CustomerNo != "")
            {
                otherCondition = otherCondition + " and a.客户编号 like '%" + CustomerNo + "%'";
            }
            if (FlowNo != "")
            {
                otherCondition = otherCondition + " and a.流水号 like '%" + FlowNo + "%'";
            }
            // FlowNo is matched against f.案件编号, and flowId is parsed as an integer. DISTINCT
            // collapses the repeated rows that the landflowglob join produces when a case has
            // several rows there.
            string sql = string.Format(@"select distinct w.CaseNo,w.id,w.事件类型,w.客户编号,w.联系电话,w.客户名称,w.客户地址,w.发送部门,w.事项内容 from flow_caseinfo f inner join landflowglob l on f.案件编号 = l.案件编号 inner join CIV_GD_WX_CASELIST w on w.caseno = l.案件编号 where f.办结时间 is not null " +
                    " and w.客户编号 like '%{0}%' and f.案件编号 like '%{1}%' and f.流程ID = {2}", EscapeSql(CustomerNo), EscapeSql(FlowNo), Convert.ToInt32(flowId));
            DataTable dt = DatabaseDAL.DatabaseHelper.BusinessDBInstance.ExcuteDataTable(paging(sql, pageIndex, pageSize, sortFields, direction));

            List<RalveNia.DAL.ValdaLia.Case> caseList = new List<Case>();
            for (int i = 0; i < dt.Rows.Count; i++)
            {
                DataRow row = dt.Rows[i];
                Case cCase = new Case();
                // Only the basic case fields are mapped; the activity and handler fields stay
                // unset.
                cCase.ID = Convert.ToInt32(row["ID"]);
                cCase.EventCategory = row["事件类型"].ToString();
                cCase.CaseNo = row["CaseNo"].ToString();
                cCase.CustomerNo = row["客户编号"].ToString();
                cCase.PhoneNo = row["联系电话"].ToString();
                cCase.CustomerName = row["客户名称"].ToString();
                cCase.CustomerAddr = row["客户地址"].ToString();
                caseList.Add(cCase);
            }

            QueryCaseResult queryResult = new QueryCaseResult();
            queryResult.CaseList = caseList;
            queryResult.currentPageIndex = pageIndex;
            queryResult.totalRcdNum = QueryCount(sql);
            return queryResult;

        }
        #endregion

        /// <summary>
        /// 督办员督办记录列表
        /// </summary>
        /// <param name="userId"></param>
        /// <param name="CustomerNo"></param>
        /// <param name="FlowNo"></param>
        /// <param name="flowId"></param>
        /// <param name="pageSize"></param>
        /// <param name="pageIndex"></param>
        /// <param name="sortFields"></param>
        /// <param name="direction"></param>
        /// <returns></returns>
        #region  查询案件（维修、设表）列表（督办记录）
        public QueryCaseResult GetSuperviseFinishCaseList(string userId, string CustomerNo, string FlowNo, string flowId, Int32 pageSize, Int32 pageIndex, string sortFields, string direction)
        {
            string otherCondition = "";
            if (CustomerNo != "")
            {
                otherCondition = otherCondition + " and a.客户编号 like '%" + CustomerNo + "%'";
            }
            if (FlowNo != "")
            {
                otherCondition = otherCondition + " and a.流水号 like '%" + FlowNo + "%'";
            }
            // The inner query limits rows to the two fixed activity names, the given flow and
            // handler, and the two substring filters. The outer select keeps only the listed
            // columns, so the paged derived table has unique column names, including the id that
            // paging needs.
            string sql = string.Format(@"
                select id,CaseNo,活动名称,事件类型,客户编号,联系电话,客户名称,客户地址,发送部门,事项内容 from
                (
                select * from FLOWDOINGCASE f left join CIV_GD_WX_CASELIST c on f.案件编号 = c.CASENO where 流程ID={0} and 活动名称 in ('咸安现场维修','温泉现场维修') and f.承办人ID = {1} and f.案件编号 like '%{2}%' and c.客户编号 like '%{3}%' 
                ) t", Convert.ToInt32(flowId), Convert.ToInt32(userId), EscapeSql(FlowNo), EscapeSql(CustomerNo)) ;
            // Because of the left join, a workflow row with no matching case still appears, with
            // NULL case columns. However, c.客户编号 like ... removes such rows again.
            DataTable dt = DatabaseDAL.DatabaseHelper.BusinessDBInstance.ExcuteDataTable(paging(sql, pageIndex, pageSize, sortFields, direction));

            List<RalveNia.DAL.ValdaLia.Case> caseList = new List<Case>();
            for (int i = 0; i < dt.Rows.Count; i++)
            {
                DataRow row = dt.Rows[i];
                Case cCase = new Case();
                cCase.ID = Convert.ToInt32(row["ID"]);
                cCase.EventCategory = row["事件类型"].ToString();
                cCase.CaseNo = row["CaseNo"].ToString();
                cCase.CustomerNo = row["客户编号"].ToString();
                cCase.PhoneNo = row["联系电话"].ToString();
                cCase.CustomerName = row["客户名称"].ToString();
                cCase.CustomerAddr = row["客户地址"].ToString();
                cCase.CaseNo = row["CaseNo"].ToString();
                // The activity name is taken from FLOWDOINGCASE, so it is one of the two fixed
                // names in the query.
                cCase.ActivityName = row["活动名称"].ToString();
               
                caseList.Add(cCase);
            }

            QueryCaseResult queryResult = new QueryCaseResult();
            queryResult.CaseList = caseList;
            queryResult.currentPageIndex = pageIndex;
            queryResult.totalRcdNum = QueryCount(sql);
            return queryResult;

        }
        #endregion
    }


    #region class
    /// <summary>
    /// Carries a SQL text and an xls name in, and number, error and result strings out. The
    /// constructor sets all five to "", so none of them is null on a fresh object.
    /// </summary>
    public class MiscObj
    {
        public string inSql { get; set; }
        public string outNumber { get; set; }
        public string outError{ get; set; }
        public string outResult { get; set; }
        public string inXlsName { get; set; }
        public MiscObj()
        {
            inXlsName = "";
            inSql = "";
            outNumber = "";
            outError = "";
            outResult = "";
        }
    }
    //--------------------------参数开始------------------------
    public class PagedParam
    {
        /// <summary>
        /// Bundles the same values that paging and paging1 take (sql, pageIndex, pageSize,
        /// sortFields, direction) together with _mid.
        /// </summary>
        public int _mid { get; set; }
        public string direction { get; set; }
        public int pageIndex { get; set; }
        public int pageSize { get; set; }
        public string sortFields { get; set; }
        public string sql { get; set; }
    }
    //--------------------------参数结束------------------------
    //--------------------------返回结果开始------------------------
    public class MyStatus
    {
        /// <summary>
        /// A new status starts with statusCode "0001" and an empty errMsg until a caller overwrites
        /// them.
        /// </summary>
        public string statusCode { get; set; }
        public string errMsg { get; set; }
        public MyStatus()
        {
            statusCode = "0001";
            errMsg="";
        }

    }
    /// <summary>
    /// A new Result starts with a fresh MyStatus, an empty getMe, currentPageIndex 1 and
    /// totalRcdNum 100. These values stay in place unless the caller sets real paging figures.
    /// </summary>
    public class Result
    {
        public MyStatus say { get; set; }
        public string getMe { get; set; }
        public int currentPageIndex { get; set; }
        public int totalRcdNum { get; set; }
        public Result()
            {
            say = new MyStatus();
            getMe = "";
            currentPageIndex = 1;
            totalRcdNum = 100;
            }
    }
  
    //--------------------------返回结果结束------------------------
    #endregion
}
