/*
 * Holds the data classes that the REST service serialises and one SQL builder.
 * EventManage.GetEventOverviewSqlMain reads the event configuration table and builds, for each
 * configured event, a select over that event's main table. It gives every select the same column
 * shape, unions them, joins the configuration back in, appends filters built from comma-separated
 * arguments, and returns SQL that counts rows per event name. It runs queries only to read
 * configuration and column metadata, and the caller executes the text it returns. Every caller
 * value it quotes into SQL goes through SafeSql.
 */
using System;
using Robot;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using CityServer.Lawer;
using CityServer.CaseCenter;
using CityServer.CaseCenter.Model;
using CityServer.BizDispatch.DAL;
using CityServer.CaseCenter.Model.ViewModel;

namespace CityServer.BizDispatch
{
    /// <summary>
    /// 管线占比
    /// </summary>
    public class MileItem
    {
        public string station;
        public string aliasName;
        public double validMile;
        public double lineMile;
    }

    /// <summary>
    /// 事件情况
    /// </summary>
    public class EventItem
    {
        public string dept;
        public string station;
        public string eventName;
        public string eventNo;
        public string eventPosition;
    }

    /// <summary>
    /// 事件数据(年/月)分布
    /// 月事件总和
    /// 月事件分组信息
    /// </summary>
    public class EventViewData
    {
        /// <summary>
        /// 事件链
        /// </summary>
        public string chain;
        /// <summary>
        /// 年份(月-天 月-周 年-月)
        /// </summary>
        public string basis;
        /// <summary>
        /// 事件计数
        /// </summary>
        public int count;
    }

    /// <summary>
    /// Groups one station's yearly breakdowns and is returned inside Results by
    /// GetEventStationYearCount.
    /// </summary>
    public class StationYearData
    {
        public string station;
        public List<YearData> yearData;
    }

    public class YearData
    {
        public string station;
        public int year;
        public int count;
        /// <summary>
        /// Starts as an empty list, so it is not null unless something assigns null to it.
        /// </summary>
        public List<int> monthData = new List<int>();
    }

    public class MonthData
    {
        public int year;//年份
        public int month;//月份
        public int count;//数量
    }

    public class StatisticData
    {
        public string station;
        public string type;//事件类型
        public int count;//数量
    }

    public class EventTypeStatisticData
    {
        public string type;//事件类型
        public int count;//数量
    }

    public class TaskItem
    {
        public string station;
        public int 到位点数;
        public int 未到位数;
        public int 需到位数;
        public int 反馈点数;
        public int 未反馈数;
        public int 需反馈数;
        public double 到位率;
        public double 反馈率;
        public double 覆盖管线;
        public double 未巡管线;
        public double 管线总长;
        public double 覆盖率;

        public TaskItem() { }
        /// <summary>
        /// Stores the raw counts and derives the rest: each missing count is the required total
        /// minus the achieved count, and each rate is rounded to three decimals.
        /// </summary>
        public TaskItem(string station, int arrive, int arriveSum, int feedback, int fbSum, double pipeLen, double pipeSum)
        {
            this.station = station;
            this.到位点数 = arrive;
            this.需到位数 = arriveSum;
            this.反馈点数 = feedback;
            this.需反馈数 = fbSum;
            this.覆盖管线 = pipeLen;
            this.管线总长 = pipeSum;

            // A rate is 0 when its denominator is zero or negative, which avoids a division by
            // zero; for example arrive 7 and arriveSum 9 give 未到位数 2 and 到位率 0.778.
            this.未到位数 = arriveSum - arrive; this.到位率 = arriveSum > 0 ? Math.Round(arrive * 1.0 / arriveSum, 3) : 0;
            this.未反馈数 = fbSum - feedback; this.反馈率 = fbSum > 0 ? Math.Round(feedback * 1.0 / fbSum, 3) : 0;
            // For example pipeLen 10 and pipeSum 30 give 未巡管线 20 and 覆盖率 0.333.
            this.未巡管线 = Math.Round(pipeSum - pipeLen, 2); this.覆盖率 = pipeSum > 0 ? Math.Round(pipeLen * 1.0 / pipeSum, 3) : 0;
        }
    }

    /// <summary>
    /// Both lists start empty, so callers can add fields and rows without first checking for null.
    /// </summary>
    public class EventMetaData
    {
        public List<FieldData> fields = new List<FieldData>();
        public List<EventInfo> list = new List<EventInfo>();
    }
    public class EventInfo
    {
        public IDictionary<string, Object> attributes { get; set; }
    }

    public class FieldData
    {
        public string fieldName;
        public string fieldValue;
        public string alias;
    }
}

namespace CityServer.BizDispatch.Model
{
    public class HotLineNumByTimeModal
    {
        public int sum;
        public string time = "";
    }

    public class HotLineNumByTypeModal
    {
        public string name;
        public int sum;
        public List<ChildModal> childList;
        public string time = "";
    }

    public class ChildModal
    {
        public string name;
        public int sum;
    }

    public class HotLineEfficiencyModal
    {
        public string name;
        public string rate;
        public string time = "";
    }
}

namespace CityServer.BizDispatch.DAL
{
    public class EventManage
    {
        /// <summary>
        /// Builds SQL text but does not run it. It returns an empty string when no configuration
        /// row matches the businessType, eventName and sysType filters.
        /// </summary>
        public string GetEventOverviewSqlMain(
string userID = "",
string sysType = "业务系统",
string station = "",
string businessType = "",
string eventState = "",
string eventName = "",
string eventInfo = "",
string reportDepart = "",
string reporter = "",
string dateFrom = "",
string dateTo = "",
string sameStation = "")
        {
            string outInfo = null;
            // The where 1=1 clause lets every later filter start with " and ".
            string tabsql = @"select t3.* from 工单事件配置表 t3 where 1=1 ";

            // A comma list becomes a quoted IN list, so "A,B" yields in ('A','B').
            if (!string.IsNullOrWhiteSpace(businessType)) { tabsql += string.Format(" and 业务类型 in ({0}) ", string.Join(",", businessType.Split(',').Select(a => string.Format("'{0}'", SafeSql(a))))); }
            if (!string.IsNullOrWhiteSpace(eventName)) { tabsql += string.Format(" and 事件名称 in ({0}) ", string.Join(",", eventName.Split(',').Select(a => string.Format("'{0}'", SafeSql(a))))); }

            if (!string.IsNullOrWhiteSpace(sysType))
            {
                // Both 业务系统 and 巡检系统 drop configurations whose 事件权限 contains ",工程管理". Any other
                // value keeps only those containing a comma followed by that value. A blank
                // sysType adds no permission filter.
                switch (sysType)
                {
                    case "业务系统":
                        tabsql += " and t3.事件权限 not like '%,工程管理%'";
                        break;
                    case "巡检系统":
                        tabsql += " and t3.事件权限 not like '%,工程管理%'";
                        break;
                    case "工程管理":
                        tabsql += string.Format(" and t3.事件权限 like '%,{0}%'", SafeSql(sysType));
                        break;
                    default:
                        tabsql += string.Format(" and t3.事件权限 like '%,{0}%'", SafeSql(sysType));
                        break;
                }
            }

            var tabTab = Robot.DatabaseHelper.Instance.ExecuteDataTable(tabsql);
            if (tabTab == null || tabTab.Rows.Count == 0)
            {
                return "";
            }

            // Every union branch must produce the same number of 摘要N columns. With configurations
            // that have 2 and 3 summary fields, both branches emit 摘要0 to 摘要2, and the shorter one
            // is padded with ''.
            int pSSum = 0;//摘要字段的总数
            foreach (DataRow row in tabTab.Rows)
            {
                pSSum = Math.Max(row["摘要字段"].ToString().Split(',').Length, pSSum);
            }
            // The {0} placeholder is filled later with the 路径位置, 区域位置 and 工单号 columns of the
            // current table.
            var strSQL = @"select ID,ID as 序号,事件名称,事件名称 as 事件类型,事件编号{0},事件状态 as 事件状态2,上报人名称,上报人名称 as 上报人,上报人部门,上报时间,更新时间,上报站点,处理站点,更新状态,更新状态 as 办理情况,坐标位置,是否置顶,是否删除";

            #region

            for (int i = 0; i < tabTab.Rows.Count; i++)
            {
                DataRow dr = tabTab.Rows[i];
                var PStabs = dr["摘要字段"].ToString().Split(',');
                // Joining information_schema with the field configuration supplies DATA_TYPE for
                // each summary field of this event's main table.
                var strPS = string.Format(@"select * from 工单表字段配置表, information_schema.columns 
                                        where 表名 = '{0}' 
                                        and 工单表字段配置表.表名 = information_schema.columns.TABLE_NAME 
                                        and 工单表字段配置表.字段名 = information_schema.columns.COLUMN_NAME", SafeSql(dr["事件主表"].ToString()));

                // An empty 摘要字段 splits to a single empty name, so the IN list becomes ('') and
                // every summary slot falls back to ''.
                if (PStabs.Length > 0)
                {
                    strPS += string.Format(" and 字段名 in ({0})", string.Join(",", PStabs.Select(a => string.Format("'{0}'", SafeSql(a)))));
                }

                var tabFJ = Robot.DatabaseHelper.Instance.ExecuteDataTable(strPS);

                for (int PS = 0; PS < pSSum; PS++)
                {
                    bool PSBoolean = false;
                    if (PStabs.Length <= PS || PStabs[PS] == "")
                    {
                        strSQL += ",'' as 摘要" + PS;
                    }
                    else
                    {
                        for (int FJ = 0; FJ < tabFJ.Rows.Count; FJ++)
                        {
                            if (tabFJ.Rows[FJ]["字段名"].ToString().Equals(PStabs[PS]))
                            {
                                // Dates are converted with style 20 and every other type is cast
                                // to varchar(500), so the 摘要N columns share a string type across
                                // the union.
                                if (tabFJ.Rows[FJ]["DATA_TYPE"].ToString().Equals("datetime") || tabFJ.Rows[FJ]["DATA_TYPE"].ToString().Equals("date"))
                                {
                                    strSQL += ", convert(varchar(500)," + PStabs[PS] + ",20) as 摘要" + PS;
                                }
                                else
                                {
                                    strSQL += ", convert(varchar(500)," + PStabs[PS] + ") as 摘要" + PS;
                                }
                                PSBoolean = true;
                                break;
                            }
                        }
                        // A summary field that is missing from the metadata still gets a ''
                        // column, which keeps the branch aligned with the others.
                        if (!PSBoolean)
                        {
                            strSQL += ",'' as 摘要" + PS;
                        }
                    }
                }

                var strOutFiele = "";
                // A column missing from this table is replaced by a '' alias, so every branch
                // exposes the same three columns.
                foreach (var o in new string[] { "路径位置", "区域位置", "工单号" })
                {
                    if (Robot.DatabaseHelper.Instance.ExistColumn(Convert.ToString(dr["事件主表"]), o, ref outInfo))
                    {
                        strOutFiele += "," + o;
                    }
                    else
                    {
                        strOutFiele += ",'' as " + o;

                    }
                }
                // The format call has to run before the next branch is appended, because each
                // branch's {0} depends on its own table's columns.
                strSQL = string.Format(strSQL, strOutFiele);
                strSQL += " from " + dr["事件主表"].ToString() + " where 事件名称 = '" + SafeSql(dr["事件名称"].ToString()) + "'";

                // Stopping after the last row leaves no trailing union all; the branch appended
                // otherwise ends with a fresh {0} for the next table.
                if (i + 1 >= tabTab.Rows.Count)
                {
                    break;
                }
                else
                {
                    strSQL += @" union all select ID,ID as 序号,事件名称,事件名称 as 事件类型,事件编号{0},事件状态 as 事件状态2,上报人名称,上报人名称 as 上报人,上报人部门,上报时间,更新时间,上报站点,处理站点,更新状态,更新状态 as 办理情况,坐标位置,是否置顶,是否删除";
                }
            }
            #endregion

            // Configuration tables without 关联事件 get empty placeholders, so the outer select always
            // has both columns.
            string joinRet = "'' as 关联事件,'' as 关联字段集";   //兼容 关联事件字段不存在的情况
            if (tabTab.Columns.Contains("关联事件"))
            {
                joinRet = "工单事件配置表.关联事件,工单事件配置表.关联字段集";
            }

            // Wraps the union, joins the configuration by event name and exposes 事件状态2 as 事件状态, so
            // the filters below can refer to configuration columns and to the state.
            strSQL = @"
                select * from (
                select
                T.*
                ,工单事件配置表.业务编码 
                ,工单事件配置表.业务类型 
                ,工单事件配置表.事件主表 
                ,工单事件配置表.字段集 
                ,工单事件配置表.摘要字段 
                ,工单事件配置表.是否发起 
                ,工单事件配置表.是否上报,"+ joinRet + @"
                ,T.事件状态2 事件状态
                --,CASE WHEN(T.事件状态2 = '待处理' and T.更新时间 != T.上报时间) THEN '处理中' ELSE T.事件状态2 END as 事件状态
                from("+ strSQL + @") T
                JOIN 工单事件配置表 on T.事件名称 = 工单事件配置表.事件名称
            ) newTable ";

            strSQL += " where 1=1 ";

            //sysType = "" 加载所有的
            if (!string.IsNullOrWhiteSpace(station))
            {
                List<string> stations = new List<string>();
                for (int i = 0; i < station.Split(',').Length; i++)
                {
                    // The commas on both sides make a station match only a whole comma-delimited
                    // entry: "North" matches ",North,South," but not ",Northeast,".
                    stations.Add("上报站点 LIKE '%," + SafeSql(station.Split(',')[i]) + ",%'");
                }

                strSQL += string.Format(" AND ({0})", String.Join(" OR ", stations));
            }

            if (!string.IsNullOrWhiteSpace(businessType))
            {
                strSQL += string.Format(" and 业务类型 in ({0}) ", string.Join(",", businessType.Split(',').Select(a => string.Format("'{0}'", SafeSql(a)))));
            }
            if (!string.IsNullOrWhiteSpace(eventState))
            {
                strSQL += string.Format(" and 事件状态 in ({0}) ", string.Join(",", eventState.Split(',').Select(a => string.Format("'{0}'", SafeSql(a)))));
            }
            if (!string.IsNullOrWhiteSpace(eventInfo))
            {
                eventInfo = eventInfo.Trim();
                // The single {0} is reused by every LIKE, so one search text is tried against the
                // number, the reporter, the department and each 摘要N column up to pSSum.
                var eventInfoSql = " and (事件编号 like '%{0}%' or 上报人名称 like '%{0}%' or 上报人部门 like '%{0}%'";
                for (int ps = 0; ps < pSSum; ps++)
                {
                    eventInfoSql += " or 摘要" + ps + " like '%{0}%'";
                }
                eventInfoSql += ")";
                strSQL += string.Format(eventInfoSql, SafeSql(eventInfo));
            }

            if (!string.IsNullOrEmpty(eventName))
            {
                strSQL += string.Format(" and 事件名称 in ({0}) ", string.Join(",", eventName.Split(',').Select(a => string.Format("'{0}'", SafeSql(a)))));
            }


            if (!string.IsNullOrEmpty(reportDepart))
            {
                strSQL += string.Format(" and 上报人部门 in ({0})", string.Join(",", reportDepart.Split(',').Select(a => string.Format("'{0}'", SafeSql(a)))));
            }
            if (!string.IsNullOrEmpty(reporter))
            {
                strSQL += string.Format(" and 上报人名称 in ({0})", string.Join(",", reporter.Split(',').Select(a => string.Format("'{0}'", SafeSql(a)))));
            }
            // The date range applies only when both bounds are given, and both ends are inclusive.
            if (!string.IsNullOrEmpty(dateFrom) && !string.IsNullOrEmpty(dateTo))
            {
                strSQL += " and 上报时间 >= '" + SafeSql(dateFrom) + "' and 上报时间 <= '" + SafeSql(dateTo) + "'";
            }
            // Rows whose 是否删除 is null are kept, and only rows marked 1 are excluded.
            strSQL += " and (是否删除 is null or 是否删除 <> 1)";

            // Counts the filtered rows per 事件名称 over the whole union.
            return "select count(事件名称) 数量,事件名称 from (" + strSQL + ") T group by 事件名称";
}

        private static string SafeSql(string value)
        {
            // Doubles single quotes so the value stays inside its quoted literal, for example a'b
            // becomes a''b. A null value is returned unchanged.
            return value == null ? value : value.Replace("'", "''");
        }
}
}
