/*
 * Counts the events that one inspector, or every inspector, reported in an optional date range,
 * grouped by event content. An inner SQL query is built from the filters and wrapped in a grouping
 * query, which DatabaseHelper.Instance runs. Each returned group becomes an EventTypeStatModel,
 * and an empty result is reported through statusCode.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Data;
using TelnoDex;
using CityServer.Lawer;
using Robot;

namespace CityServer.MelveVel
{
    public class StatisticManage
    {
        /// <summary>
        /// 根据巡检人判断该巡检人在选择时间段内上报的所有事件，按事件类型分类统计数量并返回
        /// </summary>
        /// <param name="userName">根据当前登录人用户名传递查询参数</param>
        /// <param name="dateFrom">开始时间</param>
        /// <param name="dateTo">结束时间</param>
        /// <returns></returns>
        public List<EventTypeStatModel> QueryOnePersonDetailEventInfo(string userName, string dateFrom, string dateTo, out string statusCode, out string errMsg)
        {
            statusCode = "0000";
            errMsg = "";
            List<EventTypeStatModel> statModelList = new List<EventTypeStatModel>();
            string strSql = "";
            // Null or empty event content is grouped under '无'. The 1=1 lets every later filter
            // start with 'and'.
            string strSql_detail = "select 上报人名称,上报时间,case " +
                            "when 事件内容 is null then '无'" +
                            "when 事件内容='' then '无'" +
                            "else 事件内容" +
                        "	end as 分组 from 巡检上报事件表 where 1=1";
            //查询单个用户时
            if (!(userName == "全部"))
            {
                // The name "全部" skips this reporter filter; single quotes in the name are doubled
                // so it stays one SQL literal.
                strSql_detail = strSql_detail + " and 上报人名称 = " + "'" + (userName ?? "").Replace("'", "''") + "' ";
            }
            //说明传入了开始时间和结束时间
            if (!string.IsNullOrWhiteSpace(dateFrom) && !string.IsNullOrWhiteSpace(dateTo))
            {
                // The time filter applies only when both bounds are given; if either is missing,
                // all dates are counted.
                DateTime from = Convert.ToDateTime(dateFrom);
                DateTime to = Convert.ToDateTime(dateTo);
                //将结束时间推到第二天，免得当天的时间无法筛选
                DateTime toNext = to.AddDays(1);
                // Both bounds are exclusive, so dateTo 2020-05-31 becomes < 2020-06-01 and takes
                // in all of May 31.
                strSql_detail += string.Format(" and 上报时间 > '{0}' and 上报时间 < '{1}' ", from.ToString(), toNext.ToString());
        }

            strSql_detail += " and (是否删除 is null or 是否删除 <> 1) and 事件状态 != '无效'";
            strSql = string.Format("select T.分组,count(T.分组) 事件数量 from ({0}) T group by T.分组", strSql_detail);

            DataTable dt = DatabaseHelper.Instance.ExecuteDataTable(strSql);
            // A null table or zero rows yields code 2002 with an empty list.
            if (dt != null && dt.Rows.Count > 0)
            {
                foreach (DataRow rw in dt.Rows)
                {
                    EventTypeStatModel model = new EventTypeStatModel();
                    // ReporterName is the userName passed in, so it reads "全部" for the
                    // all-inspector query.
                    model.ReporterName = userName;
                    model.EventType = rw["分组"].ToString();
                    model.StatNum = rw["事件数量"].ToString();
                    statModelList.Add(model);
                }
            }
            else
            {
                statusCode = "2002";
                errMsg = "EX2002：未查询到个人上报事件内容统计数据";
            }
            return statModelList;
        }

    }

}
