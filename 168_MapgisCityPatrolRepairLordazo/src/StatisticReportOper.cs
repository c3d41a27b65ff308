/*
 * Builds per-person work statistics for a department over a date range, in four report shapes that
 * share one flow. Each method first lists the users of the named group who also hold roles in
 * groups of 类型 2 and 类型 1. It then builds one single-row select per user from scalar subqueries
 * and joins them with union all. The union is counted for totalNum, optionally wrapped in a paged
 * query, run, and each result row is copied into a report object through DBTool converters.
 * Results come back through the return value and the out parameters totalNum, statusCode and
 * errMsg, where statusCode 0000 means success.
 */
using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using System.Linq;
using System.Data;
using Robot;
// DBTool is the Lawer's (the one DBTool; Robot holds none).
using DBTool = CityServer.Lawer.DBTool;

namespace MapgisCity_PatrolRepair_Lordazo
{
    public partial class StatisticReportOper
    {

        // Defined once for the partial class: StatisticReportOper.ThirdConstructControl.cs holds it.
        // private static string SqlEscape(string value)
        // {
        // return value == null ? null : value.Replace("'", "''");
        // }

        public List<XDepart> GetXDepartInfo(int pageSize, int pageNum, string sortFields, string direction, string depart, string name, string dateFrom, string dateTo, out int totalNum, out string statusCode, out string errMsg)
        {
            // Outputs get their defaults before any early return, as C# requires of out
            // parameters. errMsg must start empty because every later check treats any non-empty
            // errMsg left by a DatabaseHelper call as failure.
            totalNum = 0;
            statusCode = "0000";
            errMsg = "";
            // depart, dateFrom and dateTo are required, while name, paging and sort arguments may
            // be blank. A missing value returns null with code 4001 rather than an empty list.
            if (string.IsNullOrWhiteSpace(depart) || string.IsNullOrWhiteSpace(dateFrom) || string.IsNullOrWhiteSpace(dateTo))
            {
                statusCode = "4001";
                errMsg = "EX4001：缺少查询参数，请检查！";
                return null;
            }
            List<XDepart> reslist = new List<XDepart>();
            // The innermost select takes users holding a role in the group named depart. The
            // middle level keeps those who also hold a role in a group of 类型 2, with distinct
            // removing repeats. The outer level pairs each of them with every group of 类型 1 they
            // belong to, so a user in two such groups yields two rows. T.名称 is listed before
            // FLOW_GROUPS.名称, and the later lookup by "名称" relies on the user's column coming
            // first.
            string sql = string.Format(@"select T.用户ID,T.名称,FLOW_GROUPS.名称,FLOW_GROUPS.编码,FLOW_GROUPS.级别 from (
                                        select distinct T.* from 
                                        (
                                        select distinct userTB.* from dbo.FLOW_USERS userTB 
                                        join dbo.FLOW_USER_ROLE user_roleTB on user_roleTB.用户ID = userTB.用户ID
                                        join dbo.FLOW_GROUPS groupTB on groupTB.机构ID = user_roleTB.机构ID
                                        where 
                                        groupTB.名称 = '{0}'
                                        ) T,FLOW_USER_ROLE,FLOW_GROUPS
                                        where T.用户ID = FLOW_USER_ROLE.用户ID
                                        and FLOW_GROUPS.机构ID = FLOW_USER_ROLE.机构ID
                                        and FLOW_GROUPS.类型 = 2
                                        ) T,FLOW_USER_ROLE,FLOW_GROUPS
                                        where T.用户ID = FLOW_USER_ROLE.用户ID
                                        and FLOW_GROUPS.机构ID = FLOW_USER_ROLE.机构ID", SqlEscape(depart));

            // A comma-separated name list narrows the outer rows: "a,b" becomes in ('a','b').
            // Pieces are not trimmed, so "a, b" looks for ' b', and a trailing comma adds an empty
            // name to the list.
            if (!string.IsNullOrWhiteSpace(name))
            {
                sql += string.Format(" and T.名称 in ({0}) ", string.Join(",", name.Split(',').Select(a => string.Format("'{0}'", SqlEscape(a)))));
            }
            // The type filter and order by must come after the optional name clause, because order
            // by has to close the statement. Ordering by 级别 then 编码 sets the row order of the
            // unpaged result.
            sql += " and FLOW_GROUPS.类型 = 1 order by FLOW_GROUPS.级别,FLOW_GROUPS.编码";
            DataTable _tb = DatabaseHelper.Instance.ExecuteDataTable(sql, ref errMsg);
            // No users, a null table or any error message all end with 4001 and null, so an
            // unknown department and a failed query look the same to callers.
            if (_tb == null || _tb.Rows.Count < 1 || errMsg != "")
            {
                statusCode = "4001";
                errMsg = "EX4001：无法获取人员信息！";
                return null;
            }


            // sql is reused from here on, so it is cleared before the union is built from scratch.
            sql = "";
            // Convert.ToDateTime throws on text it cannot parse, and nothing here catches it.
            // dateTo is moved one day forward so that between '{1}' and '{2}' covers the whole
            // last day: a dateTo with no time part becomes midnight after that day.
            DateTime _df = Convert.ToDateTime(dateFrom);
            DateTime _dt = Convert.ToDateTime(dateTo).AddDays(1);
            // _today is tomorrow or _dt, whichever is earlier. Only the patrol subquery uses it,
            // as the upper bound for EndTime, so a range reaching into the future stops at
            // tomorrow.
            DateTime _today = DateTime.Now.AddDays(1);
            if (_dt < _today)
                _today = _dt;
            // One select per user row, joined with union all. Each select has no from clause, so
            // it yields exactly one row. The union therefore has as many rows as _tb, in _tb's
            // order, and the first select's aliases name the columns.
            for (int k = 0; k < _tb.Rows.Count; k++)
            {
                if (k > 0)
                    sql += " union all ";
                // {0} is the escaped user name, {1} the start date, {2} the day after dateTo and
                // {3} the capped patrol bound. The patrol rate is summed pipe length over summed
                // total length times 100, rounded to two places: 45 over 60 gives 75.00. It
                // matches UserNames with like, so any list containing this name as a substring
                // counts. It also uses strict > and < bounds instead of between, and gives NULL
                // when no task matches. 庭院巡查完成率 is always 0.00 here.
                sql += string.Format(@"select '{0}' as 姓名,
                        (select ROUND(sum(PipeLenth)/sum(TotalLenth) * 100, 2) from CIV_PATROL_TASK where UserNames like '%{0}%' and StartTime > '{1}' and EndTime < '{3}') as 管网巡视完成率,
                        (select COUNT(*) from 第三方施工监管表 where 上报人 = '{0}' and 上报时间 between '{1}' and '{2}') as 第三方施工巡查数,
                        (select COUNT(*) from 工商户安检任务表 join 工商户安检信息表 on 工商户安检任务表.计划ID=工商户安检信息表.ID where 反馈人 = '{0}' and 完成时间 between '{1}' and '{2}') as 工商户安检,
                        0.00 as 庭院巡查完成率,
                        (select COUNT(*) from 工商户抄表任务表 join 工商户抄表信息表 on 工商户抄表任务表.计划ID=工商户抄表信息表.ID where 反馈人 = '{0}' and 完成时间 between '{1}' and '{2}') as 月抄表,
                        (select COUNT(*) from 阀门任务表 join 阀门台账表 on 阀门任务表.计划ID=阀门台账表.ID where 反馈人 = '{0}' and 完成时间 between '{1}' and '{2}') as 阀门井,
                        (select COUNT(*) from 调压器任务表 join 调压器台账表 on 调压器任务表.计划ID=调压器台账表.ID where 反馈人 = '{0}' and 完成时间 between '{1}' and '{2}') as 调压器维护,
                        (select COUNT(*) from 第三方施工监管表 a,工单流程状态表 b where 上报人 = '{0}' and 上报时间 between '{1}' and '{2}' and a.工单编号 = b.工单编号 and b.流程名称 = '施工管控流程') as 第三方监护单,
                        (select COUNT(*) from 工单历史操作记录表 where 流程名称 = '隐患整改跟踪' and 节点名称 = '完成' and 移交方向 = 1 and 操作人名称 = '{0}' and 操作时间 between '{1}' and '{2}') as 安全隐患整改,
                        (select COUNT(*) from 工单历史操作记录表 where (流程名称 = '碰接执行' or 流程名称 = '置换通气') and (节点名称 = '置换完成' or 节点名称 = '碰接完成') and 移交方向 = 1 and 操作人名称 = '{0}' and 操作时间 between '{1}' and '{2}') as 碰接置换,
                        (select COUNT(*) from 工单历史操作记录表 a,工单流程状态表 b where a.流程名称 = '事件处理流程' and 节点名称 = '关单' and 移交方向 = 1 and 操作人名称 = '{0}' and 操作时间 between '{1}' and '{2}' and a.工单编号 = b.工单编号 and b.事件名称 = '险情上报') as 应急处置",
                        SqlEscape(_tb.Rows[k]["名称"].ToString()), DBTool.ToDateString(_df, "yyyy-MM-dd"), DBTool.ToDateString(_dt, "yyyy-MM-dd"), DBTool.ToDateString(_today, "yyyy-MM-dd"));
            }
            // totalNum counts the whole union before paging, so it equals the number of user rows,
            // not the page size. It writes into the same errMsg that the check after the page
            // query reads.
            totalNum = DatabaseHelper.Instance.GetRecordCount(sql, ref errMsg);
            // Paging only happens when pageSize and pageNum are positive and a sort field is
            // given; otherwise the full union runs in _tb order. For pageSize 20 and pageNum 3 the
            // one-based indexes are 41 and 61, one page apart. Only the exact lowercase string
            // "desc" sorts descending.
            if (pageSize > 0 && pageNum > 0 && !string.IsNullOrWhiteSpace(sortFields))
            {
                int _dataIndexBaseOne1 = pageSize * (pageNum - 1) + 1;
                int _dataIndexBaseOne2 = pageSize * pageNum + 1;
                sql = DatabaseHelper.Instance.Oper.GetPagedQuerySql2(sql, sortFields, _dataIndexBaseOne1, _dataIndexBaseOne2, direction == "desc");
            }

            // A null table or any error message gives 1003 and null. An empty table gives an empty
            // list, since the loop below then adds nothing.
            DataTable _tb2 = DatabaseHelper.Instance.ExecuteDataTable(sql, ref errMsg);
            if (_tb2 == null || errMsg != "")
            {
                statusCode = "1003";
                errMsg = "EX1003：获取统计信息失败";
                return null;
            }
            // Each row is read by the aliases set in the union: the two rate columns go through
            // ToFloat and the counts through ToInt. Renaming an alias in the SQL needs the same
            // change here.
            foreach (DataRow _RowInfo in _tb2.Rows)
            {
                XDepart _XDepart = new XDepart();
                _XDepart.Name = DBTool.ToString(_RowInfo["姓名"]);
                _XDepart.管网巡视完成率 = DBTool.ToFloat(_RowInfo["管网巡视完成率"]);
                _XDepart.第三方施工巡查数 = DBTool.ToInt(_RowInfo["第三方施工巡查数"]);
                _XDepart.工商户安检 = DBTool.ToInt(_RowInfo["工商户安检"]);
                _XDepart.庭院巡查完成率 = DBTool.ToFloat(_RowInfo["庭院巡查完成率"]);
                _XDepart.月抄表 = DBTool.ToInt(_RowInfo["月抄表"]);
                _XDepart.阀门井 = DBTool.ToInt(_RowInfo["阀门井"]);
                _XDepart.调压器维护 = DBTool.ToInt(_RowInfo["调压器维护"]);
                _XDepart.第三方监护单 = DBTool.ToInt(_RowInfo["第三方监护单"]);
                _XDepart.安全隐患整改 = DBTool.ToInt(_RowInfo["安全隐患整改"]);
                _XDepart.碰接置换 = DBTool.ToInt(_RowInfo["碰接置换"]);
                _XDepart.应急处置 = DBTool.ToInt(_RowInfo["应急处置"]);

                reslist.Add(_XDepart);
            }
            // The list keeps the row order of whichever query ran, paged or not.
            return reslist;
        }

        public List<MaintainGroup> GetMaintainGroupInfo(int pageSize, int pageNum, string sortFields, string direction, string depart, string name, string dateFrom, string dateTo, out int totalNum, out string statusCode, out string errMsg)
        {
            // Uses the same validation, user lookup, union, count and paging steps as
            // GetXDepartInfo. Only the per-user subqueries and the MaintainGroup fields differ.
            totalNum = 0;
            statusCode = "0000";
            errMsg = "";
            if (string.IsNullOrWhiteSpace(depart) || string.IsNullOrWhiteSpace(dateFrom) || string.IsNullOrWhiteSpace(dateTo))
            {
                statusCode = "4001";
                errMsg = "EX4001：缺少查询参数，请检查！";
                return null;
            }
            List<MaintainGroup> reslist = new List<MaintainGroup>();
            string sql = string.Format(@"select T.用户ID,T.名称,FLOW_GROUPS.名称,FLOW_GROUPS.编码,FLOW_GROUPS.级别 from (
                                        select distinct T.* from 
                                        (
                                        select distinct userTB.* from dbo.FLOW_USERS userTB 
                                        join dbo.FLOW_USER_ROLE user_roleTB on user_roleTB.用户ID = userTB.用户ID
                                        join dbo.FLOW_GROUPS groupTB on groupTB.机构ID = user_roleTB.机构ID
                                        where 
                                        groupTB.名称 = '{0}'
                                        ) T,FLOW_USER_ROLE,FLOW_GROUPS
                                        where T.用户ID = FLOW_USER_ROLE.用户ID
                                        and FLOW_GROUPS.机构ID = FLOW_USER_ROLE.机构ID
                                        and FLOW_GROUPS.类型 = 2
                                        ) T,FLOW_USER_ROLE,FLOW_GROUPS
                                        where T.用户ID = FLOW_USER_ROLE.用户ID
                                        and FLOW_GROUPS.机构ID = FLOW_USER_ROLE.机构ID", SqlEscape(depart));

            if (!string.IsNullOrWhiteSpace(name))
            {
                // Same name filter as the first report, so the same untrimmed splitting applies.
                sql += string.Format(" and T.名称 in ({0}) ", string.Join(",", name.Split(',').Select(a => string.Format("'{0}'", SqlEscape(a)))));
            }
            sql += " and FLOW_GROUPS.类型 = 1 order by FLOW_GROUPS.级别,FLOW_GROUPS.编码";
            DataTable _tb = DatabaseHelper.Instance.ExecuteDataTable(sql, ref errMsg);
            if (_tb == null || _tb.Rows.Count < 1 || errMsg != "")
            {
                statusCode = "4001";
                errMsg = "EX4001：无法获取人员信息！";
                return null;
            }
            sql = "";
            // There is no patrol bound in this report, so only {0}, {1} and {2} are filled, with
            // dateTo again pushed one day forward.
            DateTime _df = Convert.ToDateTime(dateFrom);
            DateTime _dt = Convert.ToDateTime(dateTo).AddDays(1);
            for (int k = 0; k < _tb.Rows.Count; k++)
            {
                if (k > 0)
                    sql += " union all ";
                // 表计检定 counts each verification record once if this user appears in any of its
                // three person columns, so one person named in two of them still counts 1. The 关单
                // subqueries join through 工单流程状态表 to 其他事件上报表 and tell categories apart only by
                // c.事件类型, while 应急处置 filters on b.事件名称 instead. Every log-based count requires
                // 移交方向 = 1 and a log time inside the range.
                sql += string.Format(@"select '{0}' as 姓名,
                        (select COUNT(*) from 工商户表具检定记录表 where (检定人 = '{0}' or 拆表人 = '{0}' or 装表人 = '{0}') and 检定时间 between '{1}' and '{2}') as 表计检定,
                        (select COUNT(*) from 工单历史操作记录表 where 流程名称 = '维修执行流程' and 节点名称 = '维修完成' and 移交方向 = 1 and 操作人名称 = '{0}' and 操作时间 between '{1}' and '{2}') as 设备维修,
                        (select COUNT(*) from 工单历史操作记录表 a,工单流程状态表 b,其他事件上报表 c where a.流程名称 = '事件处理流程' and 节点名称 = '关单' and a.工单编号=b.工单编号 and b.事件编号=c.事件编号 and c.事件类型 = '管线定位' and 移交方向 = 1 and 操作人名称 = '{0}' and 操作时间 between '{1}' and '{2}') as 管线定位,
                        (select COUNT(*) from 工单历史操作记录表 where 流程名称 = '隐患整改跟踪' and 节点名称 = '完成' and 移交方向 = 1 and 操作人名称 = '{0}' and 操作时间 between '{1}' and '{2}') as 隐患整改,
                        (select COUNT(*) from 工单历史操作记录表 where (流程名称 = '碰接执行' or 流程名称 = '置换通气') and (节点名称 = '置换完成' or 节点名称 = '碰接完成') and 移交方向 = 1 and 操作人名称 = '{0}' and 操作时间 between '{1}' and '{2}') as 碰接置换,
                        (select COUNT(*) from 工单历史操作记录表 a,工单流程状态表 b where a.流程名称 = '事件处理流程' and 节点名称 = '关单' and a.工单编号=b.工单编号 and b.事件名称='险情上报' and 移交方向 = 1 and 操作人名称 = '{0}' and 操作时间 between '{1}' and '{2}') as 应急处置,
                        (select COUNT(*) from 工单历史操作记录表 a,工单流程状态表 b,其他事件上报表 c where a.流程名称 = '事件处理流程' and 节点名称 = '关单' and a.工单编号=b.工单编号 and b.事件编号=c.事件编号 and c.事件类型 = '表计、远传维修' and 移交方向 = 1 and 操作人名称 = '{0}' and 操作时间 between '{1}' and '{2}') as 表计远传维修,
                        (select COUNT(*) from 工单历史操作记录表 a,工单流程状态表 b,其他事件上报表 c where a.流程名称 = '事件处理流程' and 节点名称 = '关单' and a.工单编号=b.工单编号 and b.事件编号=c.事件编号 and c.事件类型 = '管道刷漆' and 移交方向 = 1 and 操作人名称 = '{0}' and 操作时间 between '{1}' and '{2}') as 管道刷漆,
                        (select COUNT(*) from 工单历史操作记录表 a,工单流程状态表 b,其他事件上报表 c where a.流程名称 = '事件处理流程' and 节点名称 = '关单' and a.工单编号=b.工单编号 and b.事件编号=c.事件编号 and c.事件类型 = '阀门箱更换' and 移交方向 = 1 and 操作人名称 = '{0}' and 操作时间 between '{1}' and '{2}') as 阀门箱更换",
                        SqlEscape(_tb.Rows[k]["名称"].ToString()), DBTool.ToDateString(_df, "yyyy-MM-dd"), DBTool.ToDateString(_dt, "yyyy-MM-dd"));
            }
            // As in the other reports, this count is taken before paging and matches the user row
            // count.
            totalNum = DatabaseHelper.Instance.GetRecordCount(sql, ref errMsg);
            // Same paging rule applies: positive size and page plus a sort field, otherwise the
            // whole union is returned.
            if (pageSize > 0 && pageNum > 0 && !string.IsNullOrWhiteSpace(sortFields))
            {
                int _dataIndexBaseOne1 = pageSize * (pageNum - 1) + 1;
                int _dataIndexBaseOne2 = pageSize * pageNum + 1;
                sql = DatabaseHelper.Instance.Oper.GetPagedQuerySql2(sql, sortFields, _dataIndexBaseOne1, _dataIndexBaseOne2, direction == "desc");
            }
            DataTable _tb2 = DatabaseHelper.Instance.ExecuteDataTable(sql, ref errMsg);
            if (_tb2 == null || errMsg != "")
            {
                statusCode = "1003";
                errMsg = "EX1003：获取统计信息失败";
                return null;
            }
            // Fields are assigned in a different order from the select list. Matching is by alias,
            // so the order here has no effect.
            foreach (DataRow _RowInfo in _tb2.Rows)
            {
                MaintainGroup _MaintainGroup = new MaintainGroup();
                _MaintainGroup.Name = DBTool.ToString(_RowInfo["姓名"]);

                _MaintainGroup.碰接置换 = DBTool.ToInt(_RowInfo["碰接置换"]);
                _MaintainGroup.应急处置 = DBTool.ToInt(_RowInfo["应急处置"]);
                _MaintainGroup.管线定位 = DBTool.ToInt(_RowInfo["管线定位"]);
                _MaintainGroup.隐患整改 = DBTool.ToInt(_RowInfo["隐患整改"]);
                _MaintainGroup.表计检定 = DBTool.ToInt(_RowInfo["表计检定"]);
                _MaintainGroup.设备维修 = DBTool.ToInt(_RowInfo["设备维修"]);
                _MaintainGroup.表计远传维修 = DBTool.ToInt(_RowInfo["表计远传维修"]);
                _MaintainGroup.管道刷漆 = DBTool.ToInt(_RowInfo["管道刷漆"]);
                _MaintainGroup.阀门箱更换 = DBTool.ToInt(_RowInfo["阀门箱更换"]);
                reslist.Add(_MaintainGroup);
            }
            return reslist;
        }

        public List<TestGroup> GetTestGroupInfo(int pageSize, int pageNum, string sortFields, string direction, string depart, string name, string dateFrom, string dateTo, out int totalNum, out string statusCode, out string errMsg)
        {
            // Follows the same steps as the two reports above, with six detection counts per user.
            totalNum = 0;
            statusCode = "0000";
            errMsg = "";
            if (string.IsNullOrWhiteSpace(depart) || string.IsNullOrWhiteSpace(dateFrom) || string.IsNullOrWhiteSpace(dateTo))
            {
                statusCode = "4001";
                errMsg = "EX4001：缺少查询参数，请检查！";
                return null;
            }
            List<TestGroup> reslist = new List<TestGroup>();
            string sql = string.Format(@"select T.用户ID,T.名称,FLOW_GROUPS.名称,FLOW_GROUPS.编码,FLOW_GROUPS.级别 from (
                                        select distinct T.* from 
                                        (
                                        select distinct userTB.* from dbo.FLOW_USERS userTB 
                                        join dbo.FLOW_USER_ROLE user_roleTB on user_roleTB.用户ID = userTB.用户ID
                                        join dbo.FLOW_GROUPS groupTB on groupTB.机构ID = user_roleTB.机构ID
                                        where 
                                        groupTB.名称 = '{0}'
                                        ) T,FLOW_USER_ROLE,FLOW_GROUPS
                                        where T.用户ID = FLOW_USER_ROLE.用户ID
                                        and FLOW_GROUPS.机构ID = FLOW_USER_ROLE.机构ID
                                        and FLOW_GROUPS.类型 = 2
                                        ) T,FLOW_USER_ROLE,FLOW_GROUPS
                                        where T.用户ID = FLOW_USER_ROLE.用户ID
                                        and FLOW_GROUPS.机构ID = FLOW_USER_ROLE.机构ID", SqlEscape(depart));

            if (!string.IsNullOrWhiteSpace(name))
            {
                sql += string.Format(" and T.名称 in ({0}) ", string.Join(",", name.Split(',').Select(a => string.Format("'{0}'", SqlEscape(a)))));
            }
            sql += " and FLOW_GROUPS.类型 = 1 order by FLOW_GROUPS.级别,FLOW_GROUPS.编码";
            DataTable _tb = DatabaseHelper.Instance.ExecuteDataTable(sql, ref errMsg);
            if (_tb == null || _tb.Rows.Count < 1 || errMsg != "")
            {
                statusCode = "4001";
                errMsg = "EX4001：无法获取人员信息！";
                return null;
            }

            sql = "";
            DateTime _df = Convert.ToDateTime(dateFrom);
            DateTime _dt = Convert.ToDateTime(dateTo).AddDays(1);
            for (int k = 0; k < _tb.Rows.Count; k++)
            {
                if (k > 0)
                    sql += " union all ";
                // All six columns count closed 事件处理流程 log entries for this operator, split by the
                // 事件类型 of the linked 其他事件上报表 row. COUNT(*) counts joined log rows, so a work order
                // with two matching 关单 entries in range adds 2.
                sql += string.Format(@"select '{0}' as 姓名,
                        (select COUNT(*) from 工单历史操作记录表 a,工单流程状态表 b,其他事件上报表 c where a.流程名称 = '事件处理流程' and 节点名称 = '关单' and a.工单编号=b.工单编号 and b.事件编号=c.事件编号 and c.事件类型 = '高、中压泄漏检测' and 移交方向 = 1 and 操作人名称 = '{0}' and 操作时间 between '{1}' and '{2}') as 高中压泄漏检测,
                        (select COUNT(*) from 工单历史操作记录表 a,工单流程状态表 b,其他事件上报表 c where a.流程名称 = '事件处理流程' and 节点名称 = '关单' and a.工单编号=b.工单编号 and b.事件编号=c.事件编号 and c.事件类型 = '管网末端压力检测' and 移交方向 = 1 and 操作人名称 = '{0}' and 操作时间 between '{1}' and '{2}') as 管网末端压力检测,
                        (select COUNT(*) from 工单历史操作记录表 a,工单流程状态表 b,其他事件上报表 c where a.流程名称 = '事件处理流程' and 节点名称 = '关单' and a.工单编号=b.工单编号 and b.事件编号=c.事件编号 and c.事件类型 = '四氢噻吩浓度检测' and 移交方向 = 1 and 操作人名称 = '{0}' and 操作时间 between '{1}' and '{2}') as 四氢噻吩浓度检测,
                        (select COUNT(*) from 工单历史操作记录表 a,工单流程状态表 b,其他事件上报表 c where a.流程名称 = '事件处理流程' and 节点名称 = '关单' and a.工单编号=b.工单编号 and b.事件编号=c.事件编号 and c.事件类型 = '阴极保护检测' and 移交方向 = 1 and 操作人名称 = '{0}' and 操作时间 between '{1}' and '{2}') as 阴极保护检测,
                        (select COUNT(*) from 工单历史操作记录表 a,工单流程状态表 b,其他事件上报表 c where a.流程名称 = '事件处理流程' and 节点名称 = '关单' and a.工单编号=b.工单编号 and b.事件编号=c.事件编号 and c.事件类型 = '防腐层检测' and 移交方向 = 1 and 操作人名称 = '{0}' and 操作时间 between '{1}' and '{2}') as 防腐层检测,
                        (select COUNT(*) from 工单历史操作记录表 a,工单流程状态表 b,其他事件上报表 c where a.流程名称 = '事件处理流程' and 节点名称 = '关单' and a.工单编号=b.工单编号 and b.事件编号=c.事件编号 and c.事件类型 = 'GIS数据维护' and 移交方向 = 1 and 操作人名称 = '{0}' and 操作时间 between '{1}' and '{2}') as GIS数据维护",
                        SqlEscape(_tb.Rows[k]["名称"].ToString()), DBTool.ToDateString(_df, "yyyy-MM-dd"), DBTool.ToDateString(_dt, "yyyy-MM-dd"));
            }
            // totalNum again equals the number of user rows, since each select in the union yields
            // exactly one row.
            totalNum = DatabaseHelper.Instance.GetRecordCount(sql, ref errMsg);
            if (pageSize > 0 && pageNum > 0 && !string.IsNullOrWhiteSpace(sortFields))
            {
                int _dataIndexBaseOne1 = pageSize * (pageNum - 1) + 1;
                int _dataIndexBaseOne2 = pageSize * pageNum + 1;
                sql = DatabaseHelper.Instance.Oper.GetPagedQuerySql2(sql, sortFields, _dataIndexBaseOne1, _dataIndexBaseOne2, direction == "desc");
            }
            DataTable _tb2 = DatabaseHelper.Instance.ExecuteDataTable(sql, ref errMsg);
            if (_tb2 == null || errMsg != "")
            {
                statusCode = "1003";
                errMsg = "EX1003：获取统计信息失败";
                return null;
            }
            // Only ToInt is used here because every TestGroup column is a COUNT, which never
            // yields NULL.
            foreach (DataRow _RowInfo in _tb2.Rows)
            {
                TestGroup _TestGroup = new TestGroup();
                _TestGroup.Name = DBTool.ToString(_RowInfo["姓名"]);

                _TestGroup.高中压泄漏检测 = DBTool.ToInt(_RowInfo["高中压泄漏检测"]);
                _TestGroup.管网末端压力检测 = DBTool.ToInt(_RowInfo["管网末端压力检测"]);
                _TestGroup.四氢噻吩浓度检测 = DBTool.ToInt(_RowInfo["四氢噻吩浓度检测"]);
                _TestGroup.阴极保护检测 = DBTool.ToInt(_RowInfo["阴极保护检测"]);
                _TestGroup.防腐层检测 = DBTool.ToInt(_RowInfo["防腐层检测"]);
                _TestGroup.GIS数据维护 = DBTool.ToInt(_RowInfo["GIS数据维护"]);
                reslist.Add(_TestGroup);
            }
            return reslist;
        }

        public List<TechRole> GetTechRoleInfo(int pageSize, int pageNum, string sortFields, string direction, string depart, string name, string dateFrom, string dateTo, out int totalNum, out string statusCode, out string errMsg)
        {
            // Same flow as the other reports. The columns count this user's closed event orders by
            // type, plus the completions of two plan-making flows.
            totalNum = 0;
            statusCode = "0000";
            errMsg = "";
            if (string.IsNullOrWhiteSpace(depart) || string.IsNullOrWhiteSpace(dateFrom) || string.IsNullOrWhiteSpace(dateTo))
            {
                statusCode = "4001";
                errMsg = "EX4001：缺少查询参数，请检查！";
                return null;
            }
            List<TechRole> reslist = new List<TechRole>();
            string sql = string.Format(@"select T.用户ID,T.名称,FLOW_GROUPS.名称,FLOW_GROUPS.编码,FLOW_GROUPS.级别 from (
                                        select distinct T.* from 
                                        (
                                        select distinct userTB.* from dbo.FLOW_USERS userTB 
                                        join dbo.FLOW_USER_ROLE user_roleTB on user_roleTB.用户ID = userTB.用户ID
                                        join dbo.FLOW_GROUPS groupTB on groupTB.机构ID = user_roleTB.机构ID
                                        where 
                                        groupTB.名称 = '{0}'
                                        ) T,FLOW_USER_ROLE,FLOW_GROUPS
                                        where T.用户ID = FLOW_USER_ROLE.用户ID
                                        and FLOW_GROUPS.机构ID = FLOW_USER_ROLE.机构ID
                                        and FLOW_GROUPS.类型 = 2
                                        ) T,FLOW_USER_ROLE,FLOW_GROUPS
                                        where T.用户ID = FLOW_USER_ROLE.用户ID
                                        and FLOW_GROUPS.机构ID = FLOW_USER_ROLE.机构ID", SqlEscape(depart));

            if (!string.IsNullOrWhiteSpace(name))
            {
                sql += string.Format(" and T.名称 in ({0}) ", string.Join(",", name.Split(',').Select(a => string.Format("'{0}'", SqlEscape(a)))));
            }
            sql += " and FLOW_GROUPS.类型 = 1 order by FLOW_GROUPS.级别,FLOW_GROUPS.编码";
            DataTable _tb = DatabaseHelper.Instance.ExecuteDataTable(sql, ref errMsg);
            if (_tb == null || _tb.Rows.Count < 1 || errMsg != "")
            {
                statusCode = "4001";
                errMsg = "EX4001：无法获取人员信息！";
                return null;
            }

            sql = "";
            DateTime _df = Convert.ToDateTime(dateFrom);
            DateTime _dt = Convert.ToDateTime(dateTo).AddDays(1);
            for (int k = 0; k < _tb.Rows.Count; k++)
            {
                if (k > 0)
                    sql += " union all ";
                // The first five columns filter on 事件类型 text that includes punctuation, so the
                // literals must match the stored values character for character. 工商户改管 counts 完成
                // steps of 维修方案制定. 碰接置换方案 counts 碰接方案制定 completions whose linked 碰接方案工单表 row has
                // one of the four listed 碰接等级 values. Both compare 移交方向 with '1', where the other
                // subqueries use 1.
                sql += string.Format(@"select '{0}' as 姓名,
                        (select COUNT(*) from 工单历史操作记录表 a,工单流程状态表 b,其他事件上报表 c where a.流程名称 = '事件处理流程' and 节点名称 = '关单' and a.工单编号=b.工单编号 and b.事件编号=c.事件编号 and c.事件类型 = '设备管理' and 移交方向 = 1 and 操作人名称 = '{0}' and 操作时间 between '{1}' and '{2}') as 设备管理,
                        (select COUNT(*) from 工单历史操作记录表 a,工单流程状态表 b,其他事件上报表 c where a.流程名称 = '事件处理流程' and 节点名称 = '关单' and a.工单编号=b.工单编号 and b.事件编号=c.事件编号 and c.事件类型 = '管网（市政、庭院）信息维护' and 移交方向 = 1 and 操作人名称 = '{0}' and 操作时间 between '{1}' and '{2}') as 管网信息维护,
                        (select COUNT(*) from 工单历史操作记录表 a,工单流程状态表 b,其他事件上报表 c where a.流程名称 = '事件处理流程' and 节点名称 = '关单' and a.工单编号=b.工单编号 and b.事件编号=c.事件编号 and c.事件类型 = '库房、物资管理（盘点）' and 移交方向 = 1 and 操作人名称 = '{0}' and 操作时间 between '{1}' and '{2}') as 库房物资管理,
                        (select COUNT(*) from 工单历史操作记录表 a,工单流程状态表 b,其他事件上报表 c where a.流程名称 = '事件处理流程' and 节点名称 = '关单' and a.工单编号=b.工单编号 and b.事件编号=c.事件编号 and c.事件类型 = '气量管理（报表）' and 移交方向 = 1 and 操作人名称 = '{0}' and 操作时间 between '{1}' and '{2}') as 气量管理,
                        (select COUNT(*) from 工单历史操作记录表 a,工单流程状态表 b,其他事件上报表 c where a.流程名称 = '事件处理流程' and 节点名称 = '关单' and a.工单编号=b.工单编号 and b.事件编号=c.事件编号 and c.事件类型 = '工程验收' and 移交方向 = 1 and 操作人名称 = '{0}' and 操作时间 between '{1}' and '{2}') as 工程验收,
                        (select COUNT(*) from 工单历史操作记录表 where 流程名称 = '维修方案制定' and 节点名称 = '完成' and 移交方向 = '1' and 操作人名称 = '{0}' and 操作时间 between '{1}' and '{2}') as 工商户改管,
                        (select COUNT(*) from 工单历史操作记录表 a,碰接方案工单表 b where a.工单编号 = b.工单编号 and b.碰接等级 in ('A类','B类','C类','特级类') and 流程名称 = '碰接方案制定' and 节点名称 = '完成'and 移交方向 = '1'and 操作人名称 = '{0}' and 操作时间 between '{1}' and '{2}') as 碰接置换方案",
                       SqlEscape(_tb.Rows[k]["名称"].ToString()), DBTool.ToDateString(_df, "yyyy-MM-dd"), DBTool.ToDateString(_dt, "yyyy-MM-dd"));
            }
            // Counted before paging, like the other reports, so callers can compute page counts
            // from it.
            totalNum = DatabaseHelper.Instance.GetRecordCount(sql, ref errMsg);
            if (pageSize > 0 && pageNum > 0 && !string.IsNullOrWhiteSpace(sortFields))
            {
                int _dataIndexBaseOne1 = pageSize * (pageNum - 1) + 1;
                int _dataIndexBaseOne2 = pageSize * pageNum + 1;
                sql = DatabaseHelper.Instance.Oper.GetPagedQuerySql2(sql, sortFields, _dataIndexBaseOne1, _dataIndexBaseOne2, direction == "desc");
            }
            DataTable _tb2 = DatabaseHelper.Instance.ExecuteDataTable(sql, ref errMsg);
            if (_tb2 == null || errMsg != "")
            {
                statusCode = "1003";
                errMsg = "EX1003：获取统计信息失败";
                return null;
            }
            // Each alias becomes one TechRole field through ToInt. All seven columns are COUNT
            // results, so a number is always present.
            foreach (DataRow _RowInfo in _tb2.Rows)
            {
                TechRole _TechRole = new TechRole();
                _TechRole.Name = DBTool.ToString(_RowInfo["姓名"]);
                _TechRole.设备管理 = DBTool.ToInt(_RowInfo["设备管理"]);
                _TechRole.管网信息维护 = DBTool.ToInt(_RowInfo["管网信息维护"]);
                _TechRole.库房物资管理 = DBTool.ToInt(_RowInfo["库房物资管理"]);
                _TechRole.气量管理 = DBTool.ToInt(_RowInfo["气量管理"]);
                _TechRole.工程验收 = DBTool.ToInt(_RowInfo["工程验收"]);
                _TechRole.工商户改管 = DBTool.ToInt(_RowInfo["工商户改管"]);
                _TechRole.碰接置换方案 = DBTool.ToInt(_RowInfo["碰接置换方案"]);
                reslist.Add(_TechRole);
            }
            return reslist;
        }
    }
}
