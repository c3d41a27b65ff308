/*
 * Builds event statistics for the event-management views. GetEventOverviewSqlMainForCount reads
 * the event configuration table, which lists each event type's main table and its comma-separated
 * summary fields. From it the method assembles a UNION ALL over those tables with aligned columns,
 * wraps it, and appends WHERE filters from the arguments. GetEventStatesOverviewNum counts that
 * query's rows per event state. GetEventAndCaseStatistic instead gathers four figures from
 * EventManageOper into a single-row list. Filter values pass through EscapeSql, which doubles
 * single quotes.
 */
using CityServer.GPServer.supportClasses;
using Robot;
using DBTool = CityServer.Lawer.DBTool;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using TelnoDex;

namespace CityServer.GeneralPorject.DAL.nortetec
{
    public class XYEventManageOper
    {
        #region  测试API调用接口 用于展示
        /// <summary>
        ///  /// 根据系统获取事件数量,方便入口统一调用
        /// </summary>
        /// <param name="userID">用户序号</param>
        /// <param name="sysType">系统级</param>
        /// <param name="reporter">上报人</param>
        /// <param name="statusCode"></param>
        /// <param name="errMsg"></param>
        /// <returns></returns>
        public List<EventCaseStatModel> GetEventAndCaseStatistic(string userID, string sysType, string reporter, out string statusCode, out string errMsg)
        {
            // Each EventManageOper call below overwrites statusCode and errMsg, so only the last
            // call's values reach the caller.
            statusCode = "0000";
            errMsg = "";

            int total = 0;
            EventCaseStatModel eventstat = new EventCaseStatModel();
            eventstat.UserID = userID;//针对那个人才知道查询多少在办多少已办,也许就是符合查询条件的总数
            EventManageOper eventM = new EventManageOper();
            List<EventItemState> lstState = eventM.GetEventOverviewStateNum(userID, sysType, "", "", "", "", "", "", reporter, "", "", "", out statusCode, out errMsg);
            // Relies on each state list containing a "全部" entry holding the overall count.
            eventstat.上报事件数量 = lstState.Find(state => { return state.Status == "全部"; }).Num;
            lstState = eventM.GetEventBoxStateNum(userID, "", "待处理", "", "", "", "", "", "", sysType, "", "", "", out statusCode, out errMsg, "");
            eventstat.待调度事件数量 = lstState.Find(state => { return state.Status == "全部"; }).Num; ;
            // Only the total out-parameter is used from these box queries; the page size and page
            // number only shape the page that is discarded.
            eventM.GetCurrentUserDoingBox(userID, 20, 1, "流程名称", "desc", sysType, "", "", "", "", "", "", "", "", "", "", out total, out statusCode, out errMsg, "");
            eventstat.在办工单数量 = total;
            eventM.GetCurrentUserDoneBox(userID, 29, 1, "流程名称", "desc", sysType, "", "", "", "", "", "", "", "", out total, out statusCode, out errMsg);
            eventstat.已办工单数量 = total;

            List<EventCaseStatModel> lstR = new List<EventCaseStatModel>();
            lstR.Add(eventstat);
            return lstR;
        }

        /// <summary>
        /// 获取事件各状态概览数
        /// </summary>
        /// <param name="userID"></param>
        /// <param name="sysType"></param>
        /// <param name="station"></param>
        /// <param name="eventName"></param>
        /// <param name="dateFrom"></param>
        /// <param name="dateTo"></param>
        /// <param name="statusCode"></param>
        /// <param name="errMsg"></param>
        /// <returns></returns>
        public List<EventItemState> GetEventStatesOverviewNum(string userID, string eventName, string dateFrom, string dateTo
            ,string sysType, string station, out string statusCode, out string errMsg)
        {
            statusCode = "0000";
            errMsg = "";
            //查询事件根据当前用户 事件名数组 时间区间 查询统计总量
            string sqlStrMain = GetEventOverviewSqlMainForCount(sysType, userID, station, "", "", eventName, "", "", "", dateFrom, dateTo);
            List<EventItemState> lstStates = new List<EventItemState>();
            // Groups the overview rows by state, counting only the seven listed states; states not
            // listed are left out of the result.
            sqlStrMain = string.Format("select 事件状态, COUNT(ID) 数量 from ({0}) T  where 事件状态 in ('处理中','待处理','待审核','无效','已处理','结案关闭','直接关闭') group by 事件状态", sqlStrMain);
            DataTable dt = DatabaseHelper.Instance.ExecuteDataTable(sqlStrMain, out errMsg);
            // No rows, or a failed query, both give statusCode "1004" and a null list, with the
            // database message prefixed by "EX1004：".
            if (dt == null || dt.Rows.Count == 0)
            {
                statusCode = "1004";
                errMsg = "EX1004：" + errMsg;
                return null;
            }
            foreach (DataRow r in dt.Rows)
            {
                EventItemState new_state = new EventItemState();
                new_state.Status = DBTool.ToString(r["事件状态"]);
                new_state.Num = DBTool.ToInt(r["数量"]);
                lstStates.Add(new_state);
            }

            return lstStates;
        }

        /// <summary>
        /// 事件查询视图
        /// </summary>
        /// <param name="counted"></param>
        /// <param name="userID"></param>
        /// <param name="station"></param>
        /// <param name="businessType"></param>
        /// <param name="eventState"></param>
        /// <param name="eventName"></param>
        /// <param name="eventInfo"></param>
        /// <param name="reportDepart"></param>
        /// <param name="reporter"></param>
        /// <param name="dateFrom"></param>
        /// <param name="dateTo"></param>
        /// <param name="sameStation">为1时按当前用户所属站点过滤上报站点</param>
        /// <returns></returns>
        public string GetEventOverviewSqlMainForCount(string sysType, string userID = "", string station = "", string businessType = "", string eventState = "", string eventName = "", string eventInfo = "", string reportDepart = "", string reporter = "", string dateFrom = "", string dateTo = "",string sameStation="")
        {
            // Only configuration rows flagged 是否上报 = 1 take part in the union.
            string sqlMain = "select t3.* from 工单事件配置表 t3 where " + " t3.是否上报 = 1" ;
            if(!string.IsNullOrWhiteSpace(sysType))
            {
                // "业务系统" and "巡检系统" exclude types whose 事件权限 contains ",工程管理". Any other system
                // name, including "工程管理", requires its own name after a comma in 事件权限.
                switch (sysType)
                {
                    case "业务系统": sqlMain += " and t3.事件权限 not like '%,工程管理%'";
                        break;
                    case "巡检系统": sqlMain += " and t3.事件权限 not like '%,工程管理%'";
                        break;
                    case "工程管理": sqlMain += string.Format(" and t3.事件权限 like '%,{0}%'", EscapeSql(sysType));
                        break;
                    default: sqlMain += string.Format(" and t3.事件权限 like '%,{0}%'", EscapeSql(sysType));
                        break;
                }
                
            }
            DataTable dt = DatabaseHelper.Instance.ExecuteDataTable(sqlMain);
            string sqlStr = "";
            // With no configuration rows there is nothing to union, and an empty string is
            // returned instead of SQL.
            if (dt == null || dt.Rows.Count == 0)
            {
                return sqlStr;
            }
            int maxCount = 0;
            foreach (DataRow dr in dt.Rows)
            {
                // UNION ALL needs the same column count in every branch, so the widest summary
                // list sets how many 摘要N columns each branch gets.
                int count = dr["摘要字段"].ToString().Split(',').Length;
                maxCount = Math.Max(count, maxCount);

            }
            // {0} after 事件编号 is filled per branch with the optional location and order-number
            // columns.
            sqlStr = "select ID,ID as 序号,事件名称,事件名称 as 事件类型,事件编号{0},事件状态 as 事件状态2,上报人名称,上报人名称 as 上报人,上报人部门,上报时间,更新时间,上报站点,处理站点,更新状态,更新状态 as 办理情况,坐标位置,是否置顶,是否删除";
            List<string> hasColumn = new List<string>();
            List<string> noneColumn = new List<string>();
            for (int i = 0; i < dt.Rows.Count; i++)
            {
                DataRow dr = dt.Rows[i];
                string[] strs = dr["摘要字段"].ToString().Split(',');
                for (int j = 0; j < maxCount; j++)
                {

                    // Each summary field is cast to varchar(500) so the columns line up across
                    // tables; missing or empty positions become ''. For example, rows with "a,b,c"
                    // and "d" give maxCount 3: the second row yields cast(d) as 摘要0, '' as 摘要1 and
                    // '' as 摘要2.
                    if (strs.Length > j && strs[j] != "")
                    {
                        sqlStr += string.Format(", cast({0} as varchar(500)) as 摘要{1}", strs[j], j);
                    }
                    else
                    {
                        sqlStr += string.Format(",'' as 摘要{0}", j);
                    }
                }
                string noneColumns = "";
                string[] errorAny = { "路径位置", "区域位置", "工单号" };
                foreach (string errorName in errorAny)
                {
                    string errorInfo = "";
                    // Each of the three optional columns is selected directly when the table has
                    // it, or replaced by an empty literal of the same name, keeping the branches
                    // aligned.
                    if (DatabaseHelper.Instance.ExistColumn(Convert.ToString(dr["事件主表"]), errorName,ref errorInfo))
                    {
                        noneColumns += "," + errorName;
                    }
                    else
                    {
                        noneColumns += String.Format(",'' as {0}", errorName);
                    }
                }

                // Only the newest branch still contains {0} at this point, because earlier
                // branches were formatted before the next one was appended.
                sqlStr = string.Format(sqlStr, noneColumns);
                sqlStr = sqlStr + " from " + dr["事件主表"].ToString();
                //这里更改事件表 暂时方案 设计标记字段是否实时更新
                if (EventMethod.IsMultEventCommonTable())
                {
                    // When several event types share one table, each branch is limited to its own
                    // event name, so rows are not repeated across branches.
                    sqlStr += " where 事件名称 = '" + dr["事件名称"].ToString() + "'";
                }
                
                // Stops after the last row so the query does not end with a dangling "union all".
                if (i + 1 >= dt.Rows.Count)
                    break;
                sqlStr += " union all " + "select ID,ID as 序号,事件名称,事件名称 as 事件类型,事件编号{0},事件状态 as 事件状态2,上报人名称,上报人名称 as 上报人,上报人部门,上报时间,更新时间,上报站点,处理站点,更新状态,更新状态 as 办理情况,坐标位置,是否置顶,是否删除";
            }
            // The wrapper exposes the union's 事件状态2 value under the name 事件状态, which the state
            // filter and GetEventStatesOverviewNum use.
            string sqlMainUse = @"
                select * from (
                select
                T.*
                , CASE WHEN(T.事件状态2 = '处理中') THEN '处理中' ELSE T.事件状态2 END as 事件状态
                from(" + sqlStr + @") T
            ) newTable ";

            //查询当前用户能处理的数据
            sqlMainUse += " where (是否删除 is null or 是否删除 <> 1) ";
            // The station filter applies only when station is non-blank, even in the sameStation
            // mode where its value is otherwise ignored.
            if (!string.IsNullOrWhiteSpace(station))
            {
                if (!string.IsNullOrEmpty(sameStation) && sameStation == "1" && !string.IsNullOrEmpty(userID)) //如果是1直接表示按照当前登录人站点查询，不用传站点信息，传用户编号
                {
                    CityServer.Lawer.Results<string> results = WorkFlowManageOper.GetStation(userID, "", "");
                    if (results.getMe.Count > 0)
                    {
                        List<string> stations = new List<string>();
                        results.getMe.ForEach(s =>
                        {
                            // 上报站点 is matched as a comma-delimited list, so each station is
                            // wrapped in commas to match whole entries only. If the user has no
                            // stations, no station condition is added.
                            stations.Add("上报站点 LIKE '%," + s + ",%'");
                        });
                        sqlMainUse += " AND (" + string.Join(" OR ", stations.ToArray()) + ")";
                    }
                }
                else
                {
                    // Each comma-separated station is quoted after escaping and matched exactly
                    // against 处理站点.
                    sqlMainUse += string.Format(" and 处理站点 in ({0}) ", string.Join(",", station.Split(',').Select(a => string.Format("'{0}'", EscapeSql(a)))));
                }

            }
            if (!string.IsNullOrWhiteSpace(businessType))
            {
                sqlMainUse += " and 业务类型 in (" + string.Join(",", businessType.Split(',').Select(a => string.Format("'{0}'", EscapeSql(a)))) + ") ";
            }
            if (!string.IsNullOrWhiteSpace(eventState))
            {
                sqlMainUse += " and 事件状态 in (" + string.Join(",", eventState.Split(',').Select(a => string.Format("'{0}'", EscapeSql(a)))) + ") ";
            }

            if (!string.IsNullOrWhiteSpace(eventInfo))
            {
                eventInfo = eventInfo.Trim();
                string sqlFilterEvent = " and (事件编号 like '%{0}%' or 上报人名称 like '%{0}%' or 上报人部门 like '%{0}%'";
                // The keyword is also matched against every 摘要 column, using the same maxCount as
                // the union branches.
                for (int j = 0; j < maxCount; j++)
                {
                    sqlFilterEvent += " or 摘要" + j + " like '%{0}%'";
                }
                sqlFilterEvent += ")";
                sqlMainUse += string.Format(sqlFilterEvent, EscapeSql(eventInfo));
            }
            if (!string.IsNullOrEmpty(eventName))
            {
                sqlMainUse += " and 事件名称 in (" + string.Join(",", eventName.Split(',').Select(a => string.Format("'{0}'", EscapeSql(a)))) + ") ";
            }

            if (!string.IsNullOrEmpty(reportDepart))
            {
                sqlMainUse += " and 上报人部门 = '" + EscapeSql(reportDepart) + "'";
            }
            if (!string.IsNullOrEmpty(reporter))
            {
                sqlMainUse += " and 上报人名称 = '" + EscapeSql(reporter) + "'";
            }
            // The date range is applied only when both ends are given; the bounds are compared as
            // the literal strings passed in.
            if (!string.IsNullOrEmpty(dateFrom) && !string.IsNullOrEmpty(dateTo))
            {
                sqlMainUse += " and 上报时间 >= '" + EscapeSql(dateFrom) + "'"
                            + " and 上报时间 <= '" + EscapeSql(dateTo) + "'";
            }
            return sqlMainUse;
        }

        private static string EscapeSql(string value)
        {
            // Doubling single quotes keeps a value inside its SQL string literal; null is passed
            // through unchanged.
            return value == null ? value : value.Replace("'", "''");
        }
        #endregion

    }
}
