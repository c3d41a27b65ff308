/*
 * Serves read-only monitoring queries over the local 客服事件表 table. It returns the distinct problem
 * types, a filtered and paged event list joined with 格网标识 on coordinates, and counts grouped by
 * problem type, order category and event state. Every caller-supplied filter goes through
 * EscapeSql before being placed in the SQL text. The two methods with out parameters report "0000"
 * on success, "1004" when the query result is missing or an error message comes back, and "-1001"
 * on an exception.
 */
using Robot;
using CityServer.Lawer;
using System;
using System.Collections.Generic;
using System.Data;

namespace ObreRel
{
    /// <summary>
    /// 客服事件统计
    /// </summary>
    public class KFEventMonitorOper
    {
        #region 客服事件问题类型查询
        /// <summary>
        /// 客服事件问题类型查询
        /// </summary>
        public List<string> GetKFEventTypes()
        {
            // Grouping by 问题类型 yields each type once, and a database null is read by
            // Convert.ToString as an empty string.
            var events = new List<string>();
            try
            {
                string sql = "select 问题类型 from 客服事件表 group by 问题类型";
                DataTable dt = DatabaseHelper.Instance.ExecuteDataTable(sql);
                if (dt != null && dt.Rows.Count > 0)
                {
                    for (int i = 0; i < dt.Rows.Count; i++)
                    {
                        events.Add(Convert.ToString(dt.Rows[i][0]));
                    }
                }
            }
            catch (Exception ex)
            {
            }

            return events;
        }
        #endregion

        #region 客服事件分页查询
        /// <summary>
        /// 客服事件分页查询
        /// </summary>
        public List<KFEventInfo> GetPageKFEvents(string from, string to,string type, string state,
            string start, string end, string keyWord, out int totalNum, out string statusCode, out string errMsg)
        {
            var events = new List<KFEventInfo>();
            totalNum = 0;
            statusCode = "0000";
            errMsg = "";
            try
            {
                // The inner join keeps only events whose X and Y match a 格网标识 row on X1 and Y1.
                // Events without a grid match are left out of both the count and the page.
                string sql = "select * from 格网标识,客服事件表 with (nolock) where 格网标识.X1=客服事件表.X and 格网标识.Y1=客服事件表.Y";
                if (!string.IsNullOrWhiteSpace(from))
                {
                    sql += string.Format(" and 来电时间>='{0}'", EscapeSql(from));
                }
                if (!string.IsNullOrWhiteSpace(to))
                {
                    sql += string.Format(" and 来电时间<='{0}'", EscapeSql(to));
                }
                if (!string.IsNullOrWhiteSpace(type))
                {
                    sql += string.Format(" and 问题类型='{0}'", EscapeSql(type));
                }
                if (!string.IsNullOrWhiteSpace(state))
                {
                    sql += string.Format(" and 事件状态='{0}'", EscapeSql(state));
                }
                // A keyword matches when it appears anywhere inside any of the eight listed
                // columns.
                if (!string.IsNullOrWhiteSpace(keyWord))
                {
                         sql +=  string.Format(" and (事件编号 like '%{0}%' or 事件状态 like '%{0}%' or 问题类型 like '%{0}%' or 工单类别 like '%{0}%' or 联系人 like '%{0}%' or 联系电话 like '%{0}%' or 地址 like '%{0}%' or 用户反映情况 like '%{0}%')", EscapeSql(keyWord));
                }
                // The total is taken from the filtered query before paging, so totalNum counts all
                // matches, not just this page. Zero returns the empty list with status "0000".
                totalNum = DatabaseHelper.Instance.GetRecordCount(sql, out errMsg);
                if (totalNum == 0) return events;
                //分页
                sql = DatabaseHelper.Instance.Oper.GetPagedQuerySql2(sql, "ID", Convert.ToInt32(start), Convert.ToInt32(end), false);

                DataTable dt = DatabaseHelper.Instance.ExecuteDataTable(sql, ref errMsg);
                if (dt == null || errMsg != "")
                {
                    statusCode = "1004";
                    errMsg = "EX1004:查询数据列表结果失败，请检查数据表结构";
                    return events;
                }
                

                for (int i = 0; i < dt.Rows.Count; i++)
                {
                    KFEventInfo e = new KFEventInfo();
                    e.eventCode = DBTool.ToString(dt.Rows[i]["事件编号"]);
                    e.eventState = DBTool.ToString(dt.Rows[i]["事件状态"]);
                    e.problemType = DBTool.ToString(dt.Rows[i]["问题类型"]);
                    e.gdType = DBTool.ToString(dt.Rows[i]["工单类别"]);
                    e.callTime = DBTool.ToString(dt.Rows[i]["来电时间"]);
                    e.linkMan = DBTool.ToString(dt.Rows[i]["联系人"]);
                    e.linkTel = DBTool.ToString(dt.Rows[i]["联系电话"]);
                    e.address = DBTool.ToString(dt.Rows[i]["地址"]);
                    e.houseCode = DBTool.ToString(dt.Rows[i]["房间编号"]);
                    e.dispatchContent = DBTool.ToString(dt.Rows[i]["用户反映情况"]);
                    // 坐标 holds "x,y"; for example, "120.5,30.2" gives x "120.5" and y "30.2". An
                    // empty value gives empty strings for both.
                    if (string.IsNullOrWhiteSpace(DBTool.ToString(dt.Rows[i]["坐标"])))
                    {
                        e.x = "";
                        e.y = "";
                    }
                    else
                    {
                        var xyArray = DBTool.ToString(dt.Rows[i]["坐标"]).Split(',');
                        e.x = xyArray[0];
                        e.y = xyArray[1];
                    }
                    events.Add(e);
                }
            }
            catch (Exception ex)
            {
                statusCode = "-1001";
                errMsg = ex.Message;
            }
            return events;
        }
        #endregion

        #region 客服事件统计
        /// <summary>
        /// 客服事件统计
        /// </summary>
        public List<KFEventCountInfo> GetKFEventCount(string dateFrom, string dateTo, out string statusCode, out string errMsg)
        {
            List<KFEventCountInfo> counts = new List<KFEventCountInfo>();
            statusCode = "0000";
            errMsg = "";
            //拼装SQL语句
            string sql = "SELECT [问题类型], [工单类别], [事件状态], COUNT(*) AS 数量 FROM [客服事件表] WHERE 1=1";
            if (!string.IsNullOrWhiteSpace(dateFrom))
            {
                sql += string.Format(" AND 来电时间>='{0}'", EscapeSql(dateFrom));
            }
            if (!string.IsNullOrWhiteSpace(dateTo))
            {
                sql += string.Format(" AND 来电时间<='{0}'", EscapeSql(dateTo));
            }
            // Each result row is one combination of type, category and state with its count. For
            // example, three events sharing all three values give one row with 数量 3.
            sql += " GROUP BY [问题类型], [工单类别], [事件状态] ORDER BY [问题类型], [工单类别], [事件状态]";
            try
            {
                //处理SQL语句
                DataTable dt = DatabaseHelper.Instance.ExecuteDataTable(sql, ref errMsg);
                if (dt == null || errMsg != "")
                {
                    statusCode = "1004";
                    errMsg = "EX1004:查询数据列表结果失败，请检查数据表结构";
                    return counts;
                }
                for (int i = 0; i < dt.Rows.Count; i++)
                {
                    KFEventCountInfo info = new KFEventCountInfo();
                    info.kfProblemType = DBTool.ToString(dt.Rows[i]["问题类型"]);
                    info.kfGdType = DBTool.ToString(dt.Rows[i]["工单类别"]);
                    info.kfEventState = DBTool.ToString(dt.Rows[i]["事件状态"]);
                    info.kfCount = DBTool.ToInt(dt.Rows[i]["数量"]);
                    counts.Add(info);
                }
            }
            catch (Exception ex)
            {
                statusCode = "-1001";
                errMsg = ex.Message;
            }
            return counts;
        }
        #endregion

        /// <summary>
        /// 转义SQL字符串中的单引号
        /// </summary>
        private static string EscapeSql(string value)
        {
            // Doubles single quotes so the value fits inside a quoted SQL literal, and turns null
            // into an empty string.
            return value == null ? "" : value.Replace("'", "''");
        }
    }
}
