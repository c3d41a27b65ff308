/*
 * Serves a REST interface for field patrol events, hotline and flow cases, reports and GIS device
 * binding on top of a business database. Many methods hand their arguments to the EventManage
 * object held in a field, or to an export or statistic helper created for that call. The rest
 * build SQL text themselves, quoting each string value with EscapeSqlValue, and run it through
 * DatabaseHelper.BusinessDBInstance. The GIS attribute query takes bound-device rows from the
 * business database, fills extra columns from the GIS layer by matching Guid, and returns the
 * table as JSON. Device binding changes the business database inside a transaction and commits
 * only after the GIS edit reports changed features.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using RalveNia.DAL.ValdaLia;
using System.Data;
using DatabaseDAL;
using Robot;
using CityServer.Lawer;
using RalveNia.DAL.IxroVex;
using RalveNia.Utility;

namespace MapgisCity_AltaBex.Code.Common
{
    // The DatabaseHelper of 104 (with BusinessDBInstance), not Robot's.
    using DatabaseHelper = DatabaseDAL.DatabaseHelper;

    /// <summary>
    /// 外勤巡检事件管理服务REST接口
    /// </summary>
    public class EventManagerREST : IEventManagerREST
    {
        /// <summary>
        /// 事件管理业务对象
        /// </summary>
        RalveNia.BLL.AltaBex.EventManage eventManage = new RalveNia.BLL.AltaBex.EventManage();

        /// <summary>
        /// 将值中的单引号转义，用于拼接到SQL字符串常量中
        /// </summary>
        /// <param name="value">原始值</param>
        /// <returns>转义后的值</returns>
        private static string EscapeSqlValue(string value)
        {
            // Null passes through unchanged. Otherwise each single quote is doubled, so O'Neil
            // becomes O''Neil, which reads back as O'Neil once it sits inside a '...' SQL literal.
            // Every value this class puts between quotes goes through here.
            return value == null ? null : value.Replace("'", "''");
        }

        #region 案件处理

        /// <summary>
        /// Deletes a case from five tables. Only the case list table is keyed by ID; the other four
        /// are keyed by case number, so the number is looked up first.
        /// </summary>
        public Rnt DeleteCaseByCaseID(string caseID)
        {
            string str = "select * from CIV_GD_WX_CASELIST where ID ='" + EscapeSqlValue(caseID) + "'";
            // The case number is read before any delete runs. An ID that matches no row makes
            // Rows[0] throw here, so none of the deletes is attempted.
            string caseNO = DatabaseHelper.BusinessDBInstance.ExcuteDataTable(str).Rows[0]["CaseNo"].ToString();
            // The case number comes back from the database, but it is still escaped because it is
            // spliced into four statements.
            string safeCaseNO = EscapeSqlValue(caseNO);
            //从流程删除案件信息
            string sql = "delete FLOWDOINGCASE where 案件编号 = '" + safeCaseNO + "'";
            //从CASELIST删除案件信息
            string sql1 = "delete CIV_GD_WX_CASELIST where ID ='" + EscapeSqlValue(caseID) + "'";
            //从流程案卷TABLE删除案卷记录
            string sql2 = String.Format("delete from LANDFLOWGLOB where 案件编号 = '{0}'",safeCaseNO);
            //从外勤反馈表中删除记录
            string sql3 = String.Format("delete from CIV_GD_WX_GW_FEEDBACK where CASENO = '{0}'",safeCaseNO);
            //从设备反馈表中删除记录
            string sql4 = String.Format("delete from CIV_GD_WX_SB_FEEDBACK where CASENO = '{0}'", safeCaseNO);
            
            // Receives the error text from the batch call and becomes the reply message when
            // nothing was deleted.
            string msg = "";
            ArrayList sqlArray = new ArrayList();
            sqlArray.Add(sql);
            sqlArray.Add(sql1);
            sqlArray.Add(sql2);
            sqlArray.Add(sql3);
            sqlArray.Add(sql4);
            // The five statements are joined with semicolons into one text, so a single
            // ExecuteNonQueryMul call runs them in this order: flow rows, case list, flow globals,
            // pipe feedback, device feedback.
            string mulSql = String.Join(";",sqlArray.ToArray());
            int count = DatabaseHelper.BusinessDBInstance.ExecuteNonQueryMul(mulSql, out msg);
            Rnt rslt = new Rnt();
            // Any positive count counts as success. A zero count returns the helper's message
            // unchanged.
            if (count > 0)
            {
                rslt.success = true;
                rslt.msg = "删除成功";
            }
            else
            {
                rslt.success = false;
                rslt.msg = msg;
            }

            return rslt;
        }


        #endregion 案件处理。


        #region 28639
        /// <summary>
        /// 根据客户号查询用户的详细信息。
        /// </summary>
        /// <param name="customerNo">客户号</param>
        /// <returns>客户查询结果</returns>
        public QueryCustomerResult QueryCustomerByNo(String customerNo)
        {
            // Passes straight to the EventManage field; this class adds no handling of its own.
            return eventManage.QueryCustomerByNo(customerNo);
        }

        #endregion

        #region 28631

        /// <summary>
        /// 根据客户号查询所有热线的待处理事件。
        /// </summary>
        /// <param name="customerNo"></param>
        /// <param name="pageSize"></param>
        /// <param name="pageIndex"></param>
        /// <param name="sortFields"></param>
        /// <param name="direction"></param>
        /// <returns></returns>
        public QueryHotlineEventResult GetHotlineEvents(String customerNo, int pageSize, int pageIndex, String sortFields, String direction)
        {
            // Passes straight to EventManage with the same paging and sort arguments.
            return eventManage.GetHotlineEvents(customerNo, pageSize, pageIndex, sortFields, direction);
        }
        #endregion


        #region 巡检事件查询功能
        /// <summary>
        /// 实现分页功能
        /// </summary>
        /// <param name="queyrStr">查询语句</param>
        /// <param name="pageIndex">页码</param>
        /// <param name="pageSize">每页数量</param>
        /// <param name="sortFields">排序字段</param>
        /// <param name="direction">排序方向</param>
        /// <returns>包含可直接分页查询语句的字符串</returns>
        private string paging(String queyrStr, int pageIndex, int pageSize, String sortFields, String direction)
        {
            // Builds a page with TOP and NOT IN. It skips the first (pageIndex - 1) * pageSize ids
            // in the given order, then takes pageSize rows in that same order. For example,
            // pageIndex 3 and pageSize 20 give TOP 20 rows whose id is not among the first 40. For
            // page 1 the inner TOP is 0, so nothing is excluded. The query must expose an id
            // column. sortFields and direction are inserted as raw text, so callers check them
            // first.
            return String.Format(
@"SELECT TOP {2} * FROM ({0}) a WHERE id NOT IN ( SELECT TOP {1} id FROM ({0}) b ORDER BY {3} {4} ) ORDER BY {3} {4}", queyrStr, (pageIndex - 1) * pageSize, pageSize, sortFields, direction);
        }

        /// <summary>
        /// 查询记录条数
        /// </summary>
        /// <param name="queyrStr">查询语句</param>
        /// <returns>整形查询的记录条数</returns>
        private int QueryCount(String queyrStr)
        {
            // Wraps the query as derived table tb and reads the single count cell. Convert.ToInt32
            // accepts whatever numeric type the provider returns for count(1).
            DataTable dt = DatabaseHelper.BusinessDBInstance.ExcuteDataTable("select count(1) from (" + queyrStr + ") tb ");
            return Convert.ToInt32(dt.Rows[0][0]);
        }

        /// <summary>
        /// 根据客户号获得巡检事件
        /// </summary>
        /// <param name="customerNo">受理客户</param>
        /// <param name="pageSize">每页显示记录条数</param>
        /// <param name="pageIndex">当前页码</param>
        /// <param name="sortFields">排序字段</param>
        /// <param name="direction">排序方式</param>
        /// <returns></returns>
        public QueryPatrolEventResult GetPatrolEvents(String customerNo, int pageSize, int pageIndex, String sortFields, String direction)
        {
            // Pages through patrol events that are unhandled or have no state, sorted by
            // caller-chosen columns after those columns are checked.
            QueryPatrolEventResult result = new QueryPatrolEventResult();
            // The filter keeps rows whose state is 未处理 and also rows where the state was never
            // set.
            String sql = "SELECT * FROM CIV_GD_PATROLEVENT where EventState = '未处理' or EventState is null";
            // TOP 0 returns no rows but the full column schema. The schema is used to check every
            // requested sort column against real columns before any of them reaches SQL text.
            DataTable schema = DatabaseHelper.BusinessDBInstance.ExcuteDataTable("SELECT TOP 0 * FROM (" + sql + ") s");
            // A null sortFields becomes an empty string, which splits into one empty entry that
            // matches no column, so it throws. "EventTime, ID" checks "EventTime" and "ID" after
            // trimming. The untrimmed original string is what goes on to paging.
            foreach (string field in (sortFields ?? "").Split(','))
            {
                if (!schema.Columns.Contains(field.Trim()))
                {
                    throw new ArgumentException("排序字段无效", "sortFields");
                }
            }
            // An empty direction is allowed and leaves the database's default order. Otherwise
            // only ASC or DESC, in any letter case, gets through.
            string sortDirection = (direction ?? "").Trim();
            if (sortDirection.Length > 0
                && !String.Equals(sortDirection, "ASC", StringComparison.OrdinalIgnoreCase)
                && !String.Equals(sortDirection, "DESC", StringComparison.OrdinalIgnoreCase))
            {
                throw new ArgumentException("排序方向无效", "direction");
            }
            // The same sortFields appears in both ORDER BY clauses of the paged query, so the skip
            // list and the returned page share one ordering.
            DataTable dt = DatabaseHelper.BusinessDBInstance.ExcuteDataTable(paging(sql, pageIndex, pageSize, sortFields, sortDirection));
            foreach (DataRow dr in dt.Rows)
            {
                // Each row becomes one PatrolEvent, and the list keeps the row order of the page.
                PatrolEvent PatrolEvent = new PatrolEvent();
                Mapper.CopyToEntity(PatrolEvent, dr);
                result.PatrolEventList.Add(PatrolEvent);

            }
            // The page index echoes the request. The total counts the whole filtered set rather
            // than just this page, so the client can work out the page count.
            result.currentPageIndex = pageIndex;
            result.totalRcdNum = QueryCount(sql);
            return result;
        }


        #endregion

        #region 滞留案件公用接口

        /// <summary>
        /// 修改HOTLINEEVENTSTABLE辅助表中热线案件的状态，案件状态包括未处理、正在处理、已关闭，
        /// 其中未处理定义为初始状态，正在处理定义为案件已分发并未回单案件处于处理状态，
        /// 已关闭定义为案件已回单已归档。
        /// </summary>
        /// <param name="userid"></param>
        /// <param name="hotId"></param>
        /// <param name="stateId"></param>
        /// <returns></returns>
        public Rnt ChangeHotlineEventStateById(string userid, string hotId, string stateId)
        {
            // Handled entirely by EventManage, including its reply object.
            return eventManage.ChangeHotlineEventStateById(userid, hotId, stateId);
        }

        /// <summary>
        /// 修改PATROLEVENTTABLE辅助表中巡检事件的状态，案件状态包括未处理、正在处理、已关闭，
        /// 其中未处理定义为初始状态，正在处理定义为案件已分发并未回单案件处于处理状态，
        /// 已关闭定义为案件已回单已归档。
        /// </summary>
        /// <param name="eventID">巡检事件ID</param>
        /// <param name="stateID">事件状态ID</param>
        /// <returns>返回修改信息</returns>
        public Rnt ChangePatrolEventStateById(String eventID, String stateID)
        {
            // Both the new state and the event ID are escaped. The update targets only the row
            // with that ID.
            string updateSql = "update CIV_GD_PATROLEVENT set EventState ='" + EscapeSqlValue(stateID) + "' where ID ='" + EscapeSqlValue(eventID) + "'";
            String msg = "";
            // An ID that matches nothing yields a count of 0. The reply then reports failure with
            // whatever message the helper set.
            int count = DatabaseHelper.BusinessDBInstance.ExecuteNonQuery(updateSql, out msg);
            Rnt rslt = new Rnt();
            if (count > 0)
            {
                rslt.success = true;
                rslt.msg = "修改成功";
            }
            else
            {
                rslt.success = false;
                rslt.msg = msg;
            }
            return rslt;
        }
        #endregion


        #region 案件列表实现

        /// <summary>
        /// 根据客户号获得挂起的案件坐席信息
        /// </summary>
        /// <param name="userId">坐席ID</param>
        /// <param name="customerNo">客户号</param>
        /// <param name="pageSize">每页显示记录条数</param>
        /// <param name="pageIndex">当前页码</param>
        /// <param name="sortFields">排序字段</param>
        /// <param name="direction">排序方式</param>
        /// <returns>以QueryDelayCaseResult结果对象返回</returns>
        public QueryDelayCaseResult GetDelayCaseList(String userId, String customerNo, int pageSize, int pageIndex, String sortFields, String direction)
        {
            // Delegates to EventManage; paging and sorting are applied there, not here.
            return eventManage.GetDelayCaseList(userId, customerNo, pageSize, pageIndex, sortFields, direction);
        }

        /// <summary>
        /// 根据案件编码获得挂起子流程案件坐席信息
        /// </summary>
        /// <param name="userId">坐席ID</param>
        /// <param name="caseId">案件编号</param>
        /// <returns>以对象列表形式返回查询结果</returns>
        public List<DelayCase> GetDelayCaseSubList(string userId, string caseId)
        {
            // Returns the sub-flow list built by EventManage for the given case ID.
            return eventManage.GetDelayCaseSubList(userId, caseId);
        }

        /// <summary>
        /// 根据客户号获得待派发的案件坐席信息
        /// </summary>
        /// <param name="userId">坐席ID</param>
        /// <param name="customerNo">客户号</param>
        /// <param name="pageSize">每页显示记录条数</param>
        /// <param name="pageIndex">当前页码</param>
        /// <param name="sortFields">排序字段</param>
        /// <param name="direction">排序方式</param>
        /// <returns>以QueryCaseResult结果对象返回</returns>
        public QueryCaseResult GetDispatchCaseList(String userId, String customerNo, int pageSize, int pageIndex, String sortFields, String direction)
        {
            // Delegates to EventManage with all six arguments in the same order.
            return eventManage.GetDispatchCaseList(userId, customerNo, pageSize, pageIndex, sortFields, direction);
        }

        /// <summary>
        /// 根据条件检索案件
        /// </summary>
        /// <param name="externalCondition">外部条件</param>
        /// <param name="configValue">配置的查询动态条件</param>
        /// <param name="fixStartTime">查修过期时间的开始时间</param>
        /// <param name="fixEndTime">查修过期时间的结束时间</param>
        /// <param name="fixMan">检索维修人条件</param>
        /// <param name="CaseNo">案件编号</param>
        /// <param name="hotReceiver">接单人</param>
        /// <param name="sendDpt">检索警种条件</param>
        /// <param name="startDate">接收案件的开始时间</param>
        /// <param name="endDate">接收案件的结束时间</param>
        /// <param name="customerphone">报警电话</param>
        /// <param name="customeraddr">报警地址</param>
        /// <param name="userId">坐席ID</param>
        /// <param name="eventcategory">事件类别</param>
        /// <param name="activityname">活动名称</param>
        /// <param name="customerno">客户号</param>
        /// <param name="customername">客户姓名</param>
        /// <param name="pageSize">每页显示记录条数</param>
        /// <param name="pageIndex">当前页码</param>
        /// <param name="sortFields">排序字段</param>
        /// <param name="direction">排序方式</param>
        /// <returns>以QueryCaseResult结果对象返回</returns>
        public QueryCaseResult GetSearchCaseList(string externalCondition, string configValue, string fixStartTime, string fixEndTime, string fixMan,string CaseNo, string hotReceiver, string sendDpt, string startDate, string endDate, string customerphone, string customeraddr, String userId, String eventcategory, string activityname, String customerno, String customername, int pageSize, int pageIndex, String sortFields, String direction)
        {
            // All twenty-one search arguments are forwarded in declaration order. Keep that order
            // aligned with EventManage.GetSearchCaseList when adding parameters.
            return eventManage.GetSearchCaseList(externalCondition, configValue, fixStartTime, fixEndTime, fixMan, CaseNo, hotReceiver, sendDpt, startDate, endDate, customerphone, customeraddr, userId, eventcategory, activityname, customerno, customername, pageSize, pageIndex, sortFields, direction);
        }

        /// <summary>
        /// 根据客户号获得进行中案件。
        /// </summary>
        /// <param name="CustomerNo">所有客户</param>
        /// <param name="FlowNo">案件编号</param>
        /// <param name="transactionManId">接单坐席ID</param>
        /// <param name="flowId">流程ID</param>
        /// <param name="activeId">活动ID</param>
        /// <param name="pageSize">每页显示记录条数</param>
        /// <param name="pageIndex">当前页码</param>
        /// <param name="sortFields">排序字段</param>
        /// <param name="direction">排序方式</param>
        /// <returns>以QueryCaseResult结果对象返回</returns>
        public QueryCaseResult GetDoingCaseList(String CustomerNo, String FlowNo, String transactionManId, String flowId, String activeId, int pageSize, int pageIndex, String sortFields, String direction)
        {
            // Forwards the in-progress case query to EventManage unchanged.
            return eventManage.GetDoingCaseList(CustomerNo, FlowNo, transactionManId, flowId, activeId, pageSize, pageIndex, sortFields, direction);
        }

        /// <summary>
        /// 根据客户号，获得本月办结案件\已办结案件\已归档案件。
        /// </summary>
        /// <param name="userId"></param>
        /// <param name="CustomerNo">受理客户</param>
        /// <param name="FlowNo">案件编号</param>
        /// <param name="flowId">流程ID</param>
        /// <param name="pageSize">每页显示记录条数</param>
        /// <param name="pageIndex">当前页码</param>
        /// <param name="sortFields">排序字段</param>
        /// <param name="direction">排序方式</param>
        /// <param name="activeId">活动ID</param>
        /// <returns></returns>
        public QueryCaseResult GetFinishCaseList(String userId, String CustomerNo, String FlowNo, String flowId, int pageSize, int pageIndex, String sortFields, String direction, String activeId)
        {
            // Note that activeId comes last here and is forwarded in that same last position.
            return eventManage.GetFinishCaseList(userId, CustomerNo, FlowNo, flowId, pageSize, pageIndex, sortFields, direction, activeId);
        }


        /// <summary>
        /// 根据客户号，获得督办监控案件。
        /// </summary>
        /// <param name="CustomerNo">受理客户</param>
        /// <param name="FlowNo">案件编号</param>
        /// <param name="flowId">流程ID</param>
        /// <param name="pageSize">每页显示记录条数</param>
        /// <param name="pageIndex">当前页码</param>
        /// <param name="sortFields">排序字段</param>
        /// <param name="direction">排序方式</param>
        /// <returns></returns>
        public QueryCaseResult GetSuperviseFinishCaseList(String userId, String CustomerNo, String FlowNo, String flowId, int pageSize, int pageIndex, String sortFields, String direction)
        {
            // Forwards to EventManage; no activeId applies to this list.
            return eventManage.GetSuperviseFinishCaseList(userId, CustomerNo, FlowNo, flowId, pageSize, pageIndex, sortFields, direction);
        }
        #endregion


        #region   报表部分

        /// <summary>
        /// 导出数据网格数据
        /// </summary>
        /// <param name="sqlStr">查询语句（在导出数据之前查出来）</param>
        /// <param name="templateName">导出数据的模板名</param>
        /// <returns>文件下载服务的URL路径</returns>
        public String ExportDataGrid(String sqlStr, String templateName)
        {
            // A new NPOI exporter is created per call, so no state is shared between requests.
            ExcelNPOI excel = new ExcelNPOI();
            String exceptionMsg = "";
            String filePath = excel.ExportDataGrid(sqlStr, templateName, out exceptionMsg);
            // One string carries either the error text or the file path. A non-empty error wins,
            // so callers cannot tell the two apart by type, only by content.
            if (!String.IsNullOrEmpty(exceptionMsg))
            {
                return exceptionMsg;
            }
            return filePath;
        }

        /// <summary>
        /// 导出多页表工作簿
        /// </summary>
        /// <param name="sqlStr">从前端传过来的json,包含sql语句</param>
        /// <param name="templateName">模板名称</param>
        /// <param name="exportIds">需要加载的页签及其顺序</param>
        /// <returns>异常的信息（成功时为空）和工作簿的路径</returns>
        public String ExportMultiSheet(String sqlStr, String templateName, String exportIds)
        {
            try
            {
                ExcelNPOI excel = new ExcelNPOI();
                string filepath = "";
                String msg = excel.ExportMultiSheet(sqlStr, templateName, exportIds,out  filepath);
                // The reply is text shaped as a two-element JSON array: message first, file path
                // second. The message is empty on success.
                return "[\"" + msg + "\",\"" + filepath + "\"]";

            }
            catch (Exception ex)
            {
                // Any exception is turned into the same two-element shape, with the exception
                // message first and an empty path.
                return "[\"" + ex.Message + "\",\"" + "" + "\"]";

            }
        }

        /// <summary>
        /// 导出数据网格数据，属于统计类
        /// </summary>
        /// <param name="statisticParameter">统计功能参数</param>
        /// <returns>文件路径</returns>
        public String ExportStatistic(StatisticParameter statisticParameter)
        {
            // Builds the statistic export from the parameter object and returns the helper's file
            // path.
            ExcelStatistic excelStatistic = new ExcelStatistic();
            return excelStatistic.ExportStatistic(statisticParameter);
        }


        /// <summary>
        /// 查询统计案件列表
        /// </summary>
        /// <returns></returns>
        public QueryStatisticCaseResult GetSearchStatisticCaseList(string hasMaterial, string wxlx, string sspq, string date1,
                                                string date2, int pageSize, int pageIndex, string sortFields,
                                                string direction)
        {
            ExcelStatistic excelStatistic = new ExcelStatistic();
            // The target table name is always passed as an empty string from this entry point.
            string targetTableName = "";
            return excelStatistic.GetSearchStatisticCaseList(hasMaterial, wxlx, sspq, date1, date2,
                                                                                                         pageSize,
                                                                                                         pageIndex,
                                                                                                         sortFields,
                                                                                                         direction,
                                                                                                         targetTableName);
        }

        /// <summary>
        /// 导出统计案件数据
        /// </summary>
        /// <returns>文件路径</returns>
        public String ExportStatisticCase(string hasMaterial, string wxlx, string sspq, string date1, string date2, int pageSize, int pageIndex,
                               String sortFields, String direction, String templateName)
        {
            // The paging arguments are passed through to the export helper along with the template
            // name.
            ExcelStatistic excelStatistic = new ExcelStatistic();
            return excelStatistic.ExportStatisticCase(hasMaterial, wxlx, sspq, date1, date2, pageSize, pageIndex,sortFields,
                                                            direction,templateName);
        }


        public QueryStatisticCaseResult GetInfoTypeStatisticCaseList(string wxlx, string sspq, string date1,
                                                                        string date2,
                                                                        int pageSize, int pageIndex, string sortFields,
                                                                        string direction)
        {
            // A fresh ExcelStatistic per call; the result object is the helper's, returned
            // unchanged.
            ExcelStatistic excelStatistic = new ExcelStatistic();
            return excelStatistic.GetInfoTypeStatisticCaseList(wxlx, sspq,
                                                                                                    date1, date2,
                                                                                                    pageSize, pageIndex,
                                                                                                    sortFields,
                                                                                                    direction);
        }



        /// <summary>
        /// 派发部门统计
        /// </summary>
        /// <returns></returns>
        public QueryStatisticCaseResult GetSendDptStatisticCaseList(string wxlx, string sspq, string date1, string date2, int pageSize, int pageIndex, string sortFields,string direction)
        {
            // Department statistics come from the same helper type with the same paging arguments.
            ExcelStatistic excelStatistic = new ExcelStatistic();
            return excelStatistic.GetSendDptStatisticCaseList(wxlx, sspq, date1, date2,pageSize, pageIndex, sortFields, direction);
        }

        public QueryStatisticCaseResult GetFixManStatisticCaseList(string wxlx, string sspq, string date1, string date2,
                                                                         int pageSize, int pageIndex, string sortFields,
                                                                         string direction)
        {
            // Repair-man statistics use the same argument order as the department variant.
            ExcelStatistic excelStatistic = new ExcelStatistic();
            return excelStatistic.GetFixManStatisticCaseList(wxlx, sspq, date1, date2,
                                                                                                        pageSize, pageIndex,
                                                                                                        sortFields,
                                                                                                        direction);
        }





        #region 多sheet通过Json来实现

        /// <summary>
        /// 由编写的json文件直接生成Excel工作簿
        /// </summary>
        /// <param name="statisticParameter">统计的参数</param>
        /// <returns>由json生成的工作簿URL路径</returns>
        public String ExportStatisticThroughJson(StatisticParameter statisticParameter)
        {
            ExcelNPOI excelNpoi = new ExcelNPOI();

            // The whole workbook is generated from the parameter's JSON by the NPOI helper, and
            // its path is returned.
            return excelNpoi.TransferJson2Xls(statisticParameter);
        }

        #endregion




        #region 新的统计接口
        public QueryStatisticCaseResult GetHistoryStatisticCaseList(string wxlx, string sspq, string date1,
                                                                        string date2,
                                                                        int pageSize, int pageIndex, string sortFields,
                                                                        string direction)
        {
            // History statistics pass through with the common wxlx, sspq, date range and paging
            // arguments.
            ExcelStatistic excelStatistic = new ExcelStatistic();
            return excelStatistic.GetHistoryStatisticCaseList(wxlx,
                                                                              sspq, date1, date2,
                                                                              pageSize,
                                                                              pageIndex,
                                                                              sortFields,
                                                                              direction);
        }



        public QueryStatisticCaseResult GetFixManInTimePercentStatisticCaseList(string wxlx, string sspq, string date1,
                                                                     string date2,
                                                                     int pageSize, int pageIndex, string sortFields,
                                                                     string direction)
        {
            // On-time percentage per repair man is computed by the helper; this method only
            // forwards.
            ExcelStatistic excelStatistic = new ExcelStatistic();
            return excelStatistic.GetFixManInTimePercentStatisticCaseList(wxlx,
                                                                          sspq, date1, date2,
                                                                          pageSize,
                                                                          pageIndex, sortFields,
                                                                          direction);
        }


        public QueryStatisticCaseResult GetSendDptInTimePercentStatisticCaseList(string wxlx, string sspq, string date1,
                                                                    string date2,
                                                                    int pageSize, int pageIndex, string sortFields,
                                                                    string direction)
        {
            // On-time percentage per sending department, forwarded the same way.
            ExcelStatistic excelStatistic = new ExcelStatistic();
            return excelStatistic.GetSendDptInTimePercentStatisticCaseList(
                                                                          wxlx, sspq, date1, date2,
                                                                          pageSize,
                                                                          pageIndex, sortFields,
                                                                          direction);
        }
        #endregion
        /// <summary>
        /// 各种Miscoperationof维护接口
        /// </summary>
        /// <param name="obj"></param>
        /// <returns></returns>
        public MiscObj SqlMiscOp(MiscObj obj)
        {
            // MaterialMiscOp also hands back a DataTable through its out parameter. This entry
            // point drops it and returns only the MiscObj.
            DataTable resultDt;
            MiscSqlOperate op = new MiscSqlOperate();
            return op.MaterialMiscOp(obj, out resultDt);
        }

        /// <summary>
        /// 导出数据网格数据
        /// </summary>
        /// <param name="obj">操作参数</param>
        /// <returns>文件路径</returns>
        public String ExportFromSql(MiscObj obj)
        {
            ExcelNPOI excelNpoi = new ExcelNPOI();
            // The export is driven entirely by the MiscObj passed in; the path or message comes
            // from the helper.
            return excelNpoi.ExportFromSql(obj);
        }

        /// <summary>
        /// 获取用户进行中的案件
        /// </summary>
        /// <param name="userID"></param>
        /// <param name="planID"></param>
        /// <returns></returns>
        public ResultData<MobileTask> GetDoingCase(int userID, int planID)
        {
            CityMobile mobile = new CityMobile();
            // Builds a new CityMobile per call and returns its paged result for the user and plan.
            return mobile.GetDoingCase(userID, planID);
        }

        public int UpdateCaseDeviceStatus(string isLinked, string caseNo)
        {
            // Sets the link state on every pipe feedback row of the case. It returns the number of
            // rows changed, which is 0 when the case has no feedback row.
            string sql = string.Format("update CIV_GD_WX_GW_FEEDBACK set 关联状态 = '{0}' where caseno = '{1}'", EscapeSqlValue(isLinked), EscapeSqlValue(caseNo));
            return DatabaseHelper.BusinessDBInstance.ExecuteNonQuery(sql);
        }

        /// <summary>
        /// 从案件表中获取每一个案件的guid
        /// </summary>
        /// <param name="caseDt">案件表</param>
        /// <returns>案件guid字段拼接成的字符串</returns>
        public string GetGuids(DataTable caseDt)
        {
            // Joins each row's guid as a quoted, comma-separated list; rows A and B give 'A','B'.
            // A DBNull guid reads as null and becomes ''. Aggregate without a seed throws on an
            // empty table, so GetGisFixAttributes calls this only when rows exist.
            return caseDt.AsEnumerable().Select(caseRow => caseRow.Field<string>("guid")).ToArray().Select(a => "'" + a + "'").Aggregate((b, c) => b + "," + c).ToString();
        }

        /// <summary>
        /// 获得所有报修市政设备的信息
        /// </summary>
        /// <param name="startDate">开始时间</param>
        /// <param name="endDate">结束时间</param>
        /// <param name="deviceType">设备名称</param>
        /// <returns>返回tablejson格式</returns>
        public string GetGisFixAttributes(string startDate,string endDate,string deviceType)
        {
            // Stays empty when no case matches, and that empty string is what the method returns.
            string message = "";
            // Passed to the GIS select as its ordering clause.
            string gisSqlstr = @" order by guid desc ";
            //data:部件编号、挂接时间、结束时间、维修人、维修次数
            string bigCaseInfoSql = string.Format(@"
                        select ROW_NUMBER() over (order by record.caseno desc)  as 序号,
                                    record.caseno as 案卷编号,
			                         record.图层名称,
			                         record.guid,
                                     gw.维修员,
			                         record.审核人,
			                         record.维修次数,			                         
			                         record.挂接时间,
			                         gw.结束时间,
                                     record.备注 
                        from civ_wx_gd_gisrecord record left join civ_gd_wx_gw_feedback gw on record.caseno = gw.caseno 
                        where gw.caseno is not null and record.图层名称 like '%{0}%'", EscapeSqlValue(deviceType));
            // The date filter applies only when both ends are given; one date alone is ignored.
            // BETWEEN includes both endpoints.
            if (!string.IsNullOrEmpty(startDate) && !string.IsNullOrEmpty(endDate))
            {
                bigCaseInfoSql += string.Format(" and gw.结束时间 between '{0}' and '{1}'", EscapeSqlValue(startDate), EscapeSqlValue(endDate));
            }

            // bigCaseRows is taken before the GIS columns are added. Later steps only add values
            // to these rows, so the count stays valid.
            DataTable caseDt = DatabaseHelper.BusinessDBInstance.ExcuteDataTable(bigCaseInfoSql);
            int bigCaseRows = caseDt.Rows.Count;
            MapGisDBOper.GetTableName(deviceType);
            //参数是部件名称，返回要导出的列的名称
            string exportColumns = MapGisDBOper.GetGisColumns(deviceType);
            // The GIS column names arrive as one comma-separated string; each name becomes a
            // column that is filled per row below.
            string[] exportColumnArray = exportColumns.Split(',');
            // caseDt is replaced by the returned table. Later steps index it by every name in
            // exportColumnArray.
            caseDt=MapGisDBOper.ImportNewColumns(caseDt, exportColumnArray);
            // With no case rows, no JSON is built and the method returns the empty message.
            if (bigCaseRows > 0)
            {
                //市政部件查询到的所有Guid,是一个逗号连接的字符串，每个Guid用单引号引起来
                string sqlGuids =string.Format("Guid in ({0})",GetGuids(caseDt));

                //按Guid查询市政部件（图层）
                DataTable deviceDt = MapGisDBOper.Select(deviceType, sqlGuids, gisSqlstr);
                // The number of device rows decides which filling strategy the loop below uses.
                int iRows = deviceDt.Rows.Count;
                for (int index = 0; index < bigCaseRows; index++)
                {
                    DataRow bigRow = caseDt.Rows[index];
                    string bigGuid = bigRow["Guid"].ToString();
                    // If the layer returned fewer rows than there are cases, each case is matched
                    // in memory against every device row. If the counts are equal, each case
                    // fetches its own device by Guid. With more device rows than cases, or none,
                    // no GIS column is filled. For example, 5 cases and 3 devices take the first
                    // path, and 5 and 5 take the second, costing one extra query per case.
                    if (iRows > 0 && iRows < bigCaseRows)
                    {
                        for (int i = 0; i < iRows; i++)
                        {
                            try
                            {
                                DataRow deviceRow = deviceDt.Rows[i];
                                string deviceGuid = deviceRow["Guid"].ToString();
                                // An exact string comparison, so braces and letter case must be
                                // identical on both sides.
                                if (bigGuid == deviceGuid)
                                {
                                    //gis字段查询到的数据
                                    foreach (string columnName in exportColumnArray)
                                    {
                                        //维修次数取业务库中的记录
                                        if (columnName != "维修次数")
                                        {
                                            bigRow[columnName] = deviceRow[columnName].ToString();
                                        }
                                    }
                                }
                            }
                            catch (Exception ex)
                            {
                                // A failing column copy stops only this device row, and the loop
                                // goes on. The text kept here is replaced by the JSON once all
                                // rows are processed.
                                message = ex.Message.ToString();
                            }
                        }
                    }
                    else if (iRows > 0 && iRows == bigCaseRows)
                    {
                        try
                        {
                            // The layer's fields leave out its Guid, so the device is read by the case's own Guid.
                            DataTable guidDt = MapGisDBOper.Select(deviceType, "Guid = '" + EscapeSqlValue(bigGuid) + "'", "");
                            // When the Guid finds nothing, deviceRow is null and the row keeps the
                            // column values it was imported with.
                            DataRow deviceRow = guidDt != null && guidDt.Rows.Count > 0 ? guidDt.Rows[0] : null;
                            if (deviceRow != null)
                            foreach (string columnName in exportColumnArray)
                            {
                                //维修次数取业务库中的记录
                                if (columnName != "维修次数")
                                {
                                    // Same rule as the other branch: every export column except
                                    // the repair count is copied as text.
                                    bigRow[columnName] = deviceRow[columnName].ToString();
                                }
                            }
                        }
                        catch (Exception ex)
                        {
                            message = ex.Message.ToString();
                        }
                    }
                    // Braces are stripped only after matching, so the comparisons above used the
                    // stored braced form. {AB12} becomes AB12.
                    string strGuid = bigGuid.Replace("{", "").Replace("}", "");
                    // DataTable column lookup ignores case when there is no exact-case match, so
                    // "guid" and "Guid" name the same column here.
                    bigRow["guid"] = strGuid;
                }
                //返回表格Json
                message = ConvertToJson.ToJson(caseDt);
            } 
            return message;
        }
        #endregion

        /// <summary>
        /// 由Json字符串生成报表的一个工作簿
        /// </summary>
        /// <param name="statisticParameter"></param>
        /// <returns></returns>
        public String ExportDataTableThroughJson(StatisticParameter statisticParameter)
        {
            ExcelNPOI excelNpoi = new ExcelNPOI();
            // Only the JSON and the template name are taken from the parameter object; its other
            // fields are not read here.
            return excelNpoi.ExportDataTableFromJson(statisticParameter.exportJson,
                                                            statisticParameter.templateName);
        }




        /// <summary>
        /// 通过市政事件号查询出来已经挂接的市政设备
        /// </summary>
        /// <param name="caseNo"></param>
        /// <returns></returns>
        public QueryCaseBindInfoResult QueryCaseBindInfo(string caseNo)
        {
            // Returns the single bound-device record of a case as column-to-text pairs.
            QueryCaseBindInfoResult queryBindInfoResult = new QueryCaseBindInfoResult();
            string sql = string.Format("select * from CIV_WX_GD_GISRECORD where caseno ='{0}'",EscapeSqlValue(caseNo));
            DataTable dt = DatabaseHelper.BusinessDBInstance.ExcuteDataTable(sql);

            // More than one row returns at once with the message, before isSuccess is set. The
            // rule is one device per work order.
            if (dt.Rows.Count > 1)
            {
                queryBindInfoResult.Msg = "数据库数据错误,请联系开发人员(每条工单只可挂接一个设备)";
                return queryBindInfoResult;
            }
            else if (dt.Rows.Count == 1)
            {
                
                // Exactly one row: every column name and its value as text go into attributes.
                // DBNull becomes an empty string.
                DataRow row = dt.Rows[0];
                //把记录的每个列名和列值加入属性集合。
                foreach(DataColumn dc in dt.Columns)
                {
                    queryBindInfoResult.attributes.Add(dc.ColumnName,row[dc].ToString());
                }
               
            }
            // Zero rows also reach here, so a case with no bound device reports success with no
            // attributes.
            queryBindInfoResult.isSuccess = true;
            return queryBindInfoResult;
        }

        /// <summary>
        /// Adds or removes a case's device binding, changing the repair count in both the business
        /// database and the GIS layer, and commits only when both succeed.
        /// </summary>
        public Rnt BindRelationShipOper(string caseNo,string Guid, string layerName, string layerID, string repairCount, string auditor, string auditorID, string remark,
                   string OID, string oper, string mapServerName,string geometry,string position)
        {
            Rnt resultModel = new Rnt();

            string sql = "";
            // Any oper other than "add" or "delete" leaves sql empty. No database is touched, and
            // the reply keeps its default values.
            switch (oper)
            {
                //在业务库中增加或删除设备维修的跟踪信息,同时修改设备的报修次数
                case "add":

                    // Parsed outside the try, so a non-numeric repairCount throws to the caller.
                    // "3" becomes 4, and that value goes into both the record and the GIS field.
                    int tempInt = int.Parse(repairCount) + 1;
                    repairCount = tempInt.ToString();
                    // The count is inserted unquoted; it comes from int.ToString, so it holds only
                    // digits and an optional sign. The link time is stored as local time text.
                    sql = string.Format("insert into CIV_WX_GD_GISRECORD(Guid,caseno,图层名称,维修次数,审核人,审核人ID,备注,挂接时间,position) values('{0}','{1}','{2}',{3},'{4}','{5}','{6}','{7}','{8}')",
                            EscapeSqlValue(Guid),EscapeSqlValue(caseNo),EscapeSqlValue(layerName),repairCount,EscapeSqlValue(auditor),EscapeSqlValue(auditorID),EscapeSqlValue(remark),DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss"),EscapeSqlValue(position));
                break;
                 
                case "delete":

                    // "3" becomes 2 for the GIS field. The delete removes every record of the
                    // case, not just one device.
                    tempInt = int.Parse(repairCount) - 1;
                    repairCount = tempInt.ToString();
                    sql = string.Format("delete from CIV_WX_GD_GISRECORD where caseno='{0}'",EscapeSqlValue(caseNo));

                break;


            }
            MapGisDBOper gisCommon = new  MapGisDBOper();

            if (!string.IsNullOrEmpty(sql))
            {
                //sql语句执行成功则执行Mapgis数据库语句
                System.Data.Common.DbConnection datbaseConnection = null;
                try
                {
                    //业务数据库操作
                    string connectionType = System.Configuration.ConfigurationSettings.AppSettings["DataServerType"];
                    string connectionString = System.Configuration.ConfigurationSettings.AppSettings["ConnectionString"];

                    System.Data.Common.DbCommand dbCommand;
                    if (connectionType.ToUpper() == "ORACLE")
                    {
                        datbaseConnection = new System.Data.OracleClient.OracleConnection(connectionString);
                        dbCommand = new System.Data.OracleClient.OracleCommand(sql,datbaseConnection as System.Data.OracleClient.OracleConnection);
                    }
                    else
                    {
                        datbaseConnection = new System.Data.SqlClient.SqlConnection(connectionString);
                        dbCommand = new System.Data.SqlClient.SqlCommand(sql, datbaseConnection as System.Data.SqlClient.SqlConnection);

                    }
                    // The connection must be open before BeginTransaction, and the command must be
                    // enlisted before it runs, or the business change would commit on its own.
                    datbaseConnection.Open();
                    var trans = datbaseConnection.BeginTransaction();
                    dbCommand.Transaction = trans;
                    // Zero affected rows skips the GIS edit. The transaction is then neither
                    // committed nor rolled back explicitly and ends when the connection is closed
                    // below.
                    bool temp = dbCommand.ExecuteNonQuery() > 0 ? true : false;
                    //判断业务库操作是否成功,成功则修改GIS库,GIS库修改成功则提交，不成功则回滚然后返回错误信息
                    if (temp)
                    {
                        Peldavia.MapGISCitySvr.Plug.ServiceManage.Edit cityEdit=new Peldavia.MapGISCitySvr.Plug.ServiceManage.Edit();
                      
                        
                        // The GIS edit writes the adjusted count into the layer's 维修次数 field for
                        // the given OID and geometry.
                        Peldavia.MapGISCitySvr.Lawer.Map.SnapResult results=cityEdit._Edit(mapServerName,layerID,false,OID, geometry,1,"维修次数", repairCount);

                        //Mapgis中修改的要素数量大于0才提交事务
                        if(results.results.Length>0)
                        {
                            trans.Commit();
                            resultModel.success = true;
                        }
                        else
                        {
                            // The business row is undone, so the two databases keep matching
                            // counts.
                            trans.Rollback();
                            resultModel.msg = "GIS数据库提交失败";
                            
                        }
                       
                    }
                    else
                    {
                        resultModel.msg = "业务数据库提交失败";

                    }
                    // Reached only on the non-throwing path; the catch below closes the connection
                    // itself.
                    datbaseConnection.Close();
                }
                catch (Exception ex)
                {
                    // Closing rolls back the business database's change that the GIS database did not take.
                    if (datbaseConnection != null)
                    {
                        datbaseConnection.Close();
                    }
                    resultModel.msg = ex.Message;
                    return resultModel;
                }
            }

            // success is set true only after a commit, so every other path returns it with its
            // default value.
            return resultModel;
        }



        /// <summary>
        /// Lists bound cases finished in a time window, optionally limited to departments and
        /// repair men, as one dictionary per row.
        /// </summary>
        public CaseInfoResult GetCaseSource(string startTime,string endTime,string department,string repairMan)
        {
            CaseInfoResult caseInfoResult = new CaseInfoResult();

            // Both ends of the window are required; either missing returns only the message.
            if (string.IsNullOrEmpty(startTime) || string.IsNullOrEmpty(endTime))
            {
                caseInfoResult.Msg = "时间参数不能为空";
                return caseInfoResult;
            }
            // 结束时间 is compared as written, including both ends, so the inputs must match the
            // stored format.
            string conditionTime = string.Format("结束时间 >= '{0}' and 结束时间 <='{1}'",EscapeSqlValue(startTime),EscapeSqlValue(endTime));
            string condition = "";
            string sql = "";
            DataTable resultTable ;

            #region 根据部门和上报人查询获利案件的语句
            // "0" means all departments, the same as an empty value.
            if (!string.IsNullOrEmpty(department) && department!="0")
            {
                
                // For example, "12,15" is rebuilt as '12','15' for the IN list, with each item
                // escaped.
                string [] departmentArray = department.Split(',');
                department = "";
                for(int i=0;i<departmentArray.Length;i++)
                {
                    if(i!=0)
                        department+=",";
                    department += "'" + EscapeSqlValue(departmentArray[i]) + "'";
                }
                // The filter goes into the user/role subquery, narrowing which repair men qualify.
                condition += string.Format(" and t2.机构ID in ({0}) ", department);
            }
            if (!string.IsNullOrEmpty(repairMan)) 
            {
                // Built the same way as departments: "7,9" becomes '7','9', matched against user
                // IDs.
                string[] repairManArray = repairMan.Split(',');
                repairMan = "";
                for (int i = 0; i < repairManArray.Length; i++)
                {
                    if (i != 0)
                        repairMan += ",";
                    repairMan += "'" + EscapeSqlValue(repairManArray[i]) + "'";
                }
                condition += string.Format(" and t1.用户ID in ({0}) ", repairMan);

            }
            
            // Joins record, feedback and case list on caseno. A row is kept only if its repair
            // man's name belongs to a user with a role in the filtered groups. Without filters,
            // any user with a role qualifies.
            sql = string.Format(
              @"select 维修员,挂接时间,结束时间,联系电话,事件类型,信息类型,a.caseno as 案卷编号,客户地址,a.position
                                            from CIV_WX_GD_GISRECORD a,CIV_GD_WX_GW_FEEDBACK b,CIV_GD_WX_CASELIST c 
                                            where a.caseno=b.CASENO and a.caseno=c.CASENO and b.CASENO=c.CASENO and {0}
                                            and 维修员 in (select t1.名称 from FLOW_USERS t1,FLOW_GROUPS t2,FLOW_USER_ROLE t3 where t1.用户ID=t3.用户ID and t2.机构ID=t3.机构ID {1})", conditionTime, condition
               );
            #endregion

            resultTable = DatabaseHelper.BusinessDBInstance.ExcuteDataTable(sql);
            
            // Each result row becomes its own dictionary of column name to text, in column order.
            foreach (DataRow row in resultTable.Rows)
            {
                Dictionary<string, string> attributesDictionary = new Dictionary<string, string>();
                foreach (DataColumn dc in resultTable.Columns)
                {
                    attributesDictionary.Add(dc.ColumnName, row[dc].ToString());
                
                }
                caseInfoResult.attributes.Add(attributesDictionary);
            }
            // Success is reported even when no row matched, giving an empty attributes list.
            caseInfoResult.isSuccess = true;
            return caseInfoResult;

        }
    }

}
