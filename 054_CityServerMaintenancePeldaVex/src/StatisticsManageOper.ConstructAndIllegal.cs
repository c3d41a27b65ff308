/*
 * Produces construction-site patrol and illegal-drainage problem statistics and detail lists. Each
 * method builds SQL text, runs it through DataBaseHelper.ExecuteDataTable and maps every DataRow
 * into DataTypes objects with DBTool conversions. The statistics method builds three separate
 * subqueries: patrol counts per site category, problems found, handled and in progress, and
 * rectification notices issued. It joins them onto a fixed twelve-month list when a year is given,
 * or sums each into a single '总计' row for a date range. The two detail methods share one event,
 * work-order and disposal join and the same filters; one counts and pages the results, the other
 * returns every row with extra columns. All methods start statusCode at "0000" and return an empty
 * list when the query fails.
 */
using CityServer.DataTypes;
//using CityServer.DataTypes.DataQuery;
using CityServer.Lawer;
using System;
using System.Collections.Generic;
using System.Linq;
//using Peldavia.MapGISCitySvr.Patrol_Standard;
using System.Data;
using Peldavia.MapGISCitySvr.CaseManage;

namespace CityServer.Maintenance.PeldaVex
{
    /// <summary>
    /// 数据统计管理类
    /// </summary>
    public partial class StatisticsManageOper
    {
        /// <summary>
        /// 获取建设工地与违法问题处置信息
        /// </summary>
        /// <param name="year">查询年份</param>
        /// <param name="dateFrom">查询开始时间</param>
        /// <param name="dateTo">查询结束时间</param>
        /// <param name="statusCode">状态码</param>
        /// <param name="errMsg">错误信息</param>
        /// <returns></returns>
        public List<ConstructsiteAndIllegalityInfo> GetConstructsiteAndIllegalityList(string year, string dateFrom, string dateTo,out string statusCode,out string errMsg)
        {
            statusCode = "0000";
            errMsg = "";
            string sql = "";
            List< ConstructsiteAndIllegalityInfo> infoLst=new List<ConstructsiteAndIllegalityInfo>();
            // Sql_Task yields one row per task point on the routine site-patrol layer, paired with
            // the site category of the work order that the point references through FieldValue. A
            // task qualifies only if its comma-delimited FilterName holds the patrol name between
            // commas. The chain uses inner joins, so a point whose work order has no flow-status
            // row or site work-order row drops out.
            string Sql_Task = @"select t.StartTime,t.EndTime,p.ID,p.FieldValue,s.工地类别  
                         from 
                        (select * from CIV_PATROL_TASK where 1=1 and FilterName like '%,常规工地巡查,%' )t 
                         join 
                        (select * from CIV_PATROL_TASK_POINT where LayerName='常规工地巡查')p on t.ID=p.TaskID
                        join 
                        (select t.工地类别,t.工单编号 from dbo.建设工地事件表 t
                        join 工单流程状态表 t1 on t.事件编号=t1.事件编号
                        join dbo.建设工地工单表 t2 on t1.工单编号=t2.工单编号)s on p.FieldValue = s.工单编号 where 1=1 ";
            // Year mode keeps tasks whose span overlaps the calendar year. For "2023" that is
            // EndTime >= '2023-01-01 00:00:00' and StartTime < '2024-01-01 00:00:00'. A year that
            // does not parse makes Convert.ToDateTime throw out of this method.
            if(!string.IsNullOrWhiteSpace(year))//选择按年查询
            {
                string beginTime=year+"-01-01 00:00:00";
                DateTime nextYear = System.Convert.ToDateTime(year + "-01-01 00:00:00");
                nextYear = nextYear.AddYears(1);
                string endTime = nextYear.ToString("yyyy-MM-dd HH:mm:ss");
                Sql_Task += string.Format(" and t.EndTime >= '{0}' and  t.StartTime< '{1}'",beginTime,endTime);
            }
            // Range mode needs both dates and keeps tasks that overlap the range, with dateTo
            // compared inclusively against StartTime. Quotes are doubled so they stay inside the
            // SQL literals. If a year is also given, both conditions apply together.
            if(!string.IsNullOrWhiteSpace(dateFrom)&&!string.IsNullOrWhiteSpace(dateTo))//选择按时间段查询
            {
                Sql_Task += string.Format(@" and  t.EndTime >= '{0}' and  t.StartTime<= '{1}'",dateFrom.Replace("'", "''"),dateTo.Replace("'", "''"));
            }
            //建设工地巡查数SQL
            string sql1 = @"select  task.StartTime,task.EndTime,
                     case when 工地类别='市政建设工地' then 1 else 0 end as 市政建设工地,
                     case when 工地类别='房屋建筑工地' then 1 else 0 end as 房屋建筑工地,
                     case when 工地类别='地铁工地' then 1 else 0 end as 地铁工地,
                     case when 工地类别='其他' then 1 else 0 end as 其他工地";
            // In year mode, sql1 keeps a literal '{0}' month column. The month loop's
            // string.Format fills it later, passing the month number as argument 0.
            if(!string.IsNullOrWhiteSpace(year))
            {
                sql1 += @",'{0}' 月份";
            }
            // Each task row becomes four 0/1 flags, one per site category, so summing a column
            // counts the patrol points of that category. A row whose category matches none of the
            // four adds nothing.
            sql1 += string.Format(@" from ({0})task where 1=1 ", Sql_Task);
            //发现的问题数SQL
            string sql2 = @"  select 事件编号,事件状态,";
            // month(上报时间) supplies the month number used to group problems by reporting month in
            // year mode.
            if (!string.IsNullOrWhiteSpace(year))
            {
                sql2 += "month(上报时间)月份,";
            }
            // Problem rows exclude events marked invalid and events flagged as deleted; a NULL
            // flag counts as not deleted. Each row carries twelve 0/1 flags: found, handled and in
            // progress for each of the four categories. A handled municipal event therefore adds 1
            // to both 发现问题1 and 已处理1.
            sql2 += @" case when 工地类别='市政建设工地' then 1 else 0 end 发现问题1,
                           case when 工地类别='房屋建筑工地' then 1 else 0 end 发现问题2,
                           case when 工地类别='地铁工地' then 1 else 0 end 发现问题3,
                           case when 工地类别='其他' then 1 else 0 end 发现问题4,
                           case when 工地类别='市政建设工地' and 事件状态='已处理' then 1 else 0 end 已处理1,
                           case when 工地类别='房屋建筑工地' and 事件状态='已处理' then 1 else 0 end 已处理2,
                           case when 工地类别='地铁工地' and 事件状态='已处理' then 1 else 0 end 已处理3,
                           case when 工地类别='其他' and 事件状态='已处理' then 1 else 0 end 已处理4,
                           case when 工地类别='市政建设工地' and 事件状态='处理中' then 1 else 0 end 处理中1,
                           case when 工地类别='房屋建筑工地' and 事件状态='处理中' then 1 else 0 end 处理中2,
                           case when 工地类别='地铁工地' and 事件状态='处理中' then 1 else 0 end 处理中3,
                           case when 工地类别='其他' and 事件状态='处理中' then 1 else 0 end 处理中4 
                           from 违法排水问题事件表 t
                           where  t.事件状态!='无效' and  (t.是否删除 !=1 or t.是否删除 is null) ";
            // This filter on report time is half-open, the same as the year filter on patrol
            // tasks.
            if (!string.IsNullOrWhiteSpace(year))//选择按年查询
            {
                string beginTime = year + "-01-01 00:00:00";
                DateTime nextYear = System.Convert.ToDateTime(year + "-01-01 00:00:00");
                nextYear = nextYear.AddYears(1);
                string endTime = nextYear.ToString("yyyy-MM-dd HH:mm:ss");
                sql2 += string.Format(" and t.上报时间>='{0}' and t.上报时间<'{1}'", beginTime, endTime);
            }
            if (!string.IsNullOrWhiteSpace(dateFrom) && !string.IsNullOrWhiteSpace(dateTo))//选择按时间段查询
            {
                // Here dateTo is an exclusive upper bound on report time.
                sql2 += string.Format(@" and t.上报时间>='{0}' and t.上报时间<'{1}'", dateFrom.Replace("'", "''"), dateTo.Replace("'", "''"));
            }
            //存在的问题整改数SQL
            string sql3 = @" select case when t2.工地类别 = '市政建设工地' then 1 else 0 end 整改数1,
                                case when t2.工地类别 = '房屋建筑工地' then 1 else 0 end 整改数2,
                                case when t2.工地类别 = '地铁工地' then 1 else 0 end 整改数3,
                                case when t2.工地类别 = '其他' then 1 else 0 end 整改数4";
            if(!string.IsNullOrWhiteSpace(year))
            {
                sql3 += ",month(上报时间)月份 ";
            }
            // Rectifications count only disposal records with a notice issued ('是'). Each is
            // reached through the work-order flow table to its originating event, which must
            // itself be valid and not deleted. Category and report time come from that event, not
            // from the disposal record.
            sql3 += @" from 违法问题处置信息表 t
                          join 工单流程状态表 t1 on t.工单编号=t1.工单编号
                          join 违法排水问题事件表 t2 on t2.事件编号 = t1.事件编号
                          where t.是否发放整改通知书='是' and t2.事件状态!='无效' and  (t2.是否删除 !=1 or t2.是否删除 is null)";
            if (!string.IsNullOrWhiteSpace(year))//选择按年查询
            {
                string beginTime = year + "-01-01 00:00:00";
                DateTime nextYear = System.Convert.ToDateTime(year + "-01-01 00:00:00");
                nextYear = nextYear.AddYears(1);
                string endTime = nextYear.ToString("yyyy-MM-dd HH:mm:ss");
                sql3 += string.Format(" and t2.上报时间>='{0}' and t2.上报时间<'{1}'", beginTime, endTime);
            }
            if (!string.IsNullOrWhiteSpace(dateFrom) && !string.IsNullOrWhiteSpace(dateTo))//选择按时间段查询
            {
                sql3 += string.Format(@" and t2.上报时间>='{0}' and t2.上报时间<'{1}'", dateFrom.Replace("'", "''"), dateTo.Replace("'", "''"));
            }
            string sql_a = "";
            string sql_b = "";
            string sql_c = "";
            // In year mode this holds 13 boundaries. For "2023" they run from "2023-1-01 00:00:00"
            // to "2023-12-01 00:00:00", written without zero padding, plus "2024-01-01 00:00:00"
            // built from the parsed year.
            List<string> strDatetimeLst = new List<string>();
            if (!string.IsNullOrWhiteSpace(year))//选择按年查询
            {
                for (int i = 0; i <= 12; i++)
                {
                    string str = "";
                    if (i < 12)
                    {
                        str = year + "-" + (i + 1) + "-01 00:00:00";
                    }
                    // The thirteenth boundary, next year's 1 January, closes December's window.
                    if (i == 12)
                    {
                        DateTime nextYear = System.Convert.ToDateTime(year + "-01-01 00:00:00");
                        nextYear = nextYear.AddYears(1);
                        str=nextYear.ToString("yyyy-MM-dd HH:mm:ss");
                    }
                    strDatetimeLst.Add(str);
                }
                string tempStr = "";
                // For j from 1 to 12, the window from boundary j-1 up to but not including
                // boundary j becomes one copy of sql1 tagged with month j. The copies are chained
                // with union all, with none after the last. A task spanning several months counts
                // once in each month it overlaps.
                for (int j = 0; j < strDatetimeLst.Count; j++)
                {
                    if (j > 0)
                    {
                        // Argument j fills the '{0}' month literal left in sql1. For example, j=3
                        // gives '3' 月份 with task.EndTime >= '2023-3-01 00:00:00' and
                        // task.StartTime < '2023-4-01 00:00:00'.
                        string TempStr = string.Format(sql1 + " and task.EndTime >= '{1}' and  task.StartTime< '{2}'",j, strDatetimeLst[j - 1], strDatetimeLst[j]);
                        if (j + 1 < strDatetimeLst.Count)
                        {
                            tempStr += TempStr + " union all ";
                        }
                        if ((j + 1) == strDatetimeLst.Count)
                        {
                            tempStr += TempStr;
                        }
                    }
                }
                // Each aggregate collapses its subquery to one row per month that has data. Months
                // with no data are absent at this stage.
                sql_a = string.Format(@"select  月份,SUM(市政建设工地)市政建设工地,SUM(房屋建筑工地)房屋建筑工地,SUM(地铁工地)地铁工地,SUM(其他工地)其他工地  from ({0})T group by 月份", tempStr);
                sql_b = string.Format(@"select  月份,SUM(发现问题1)发现问题1,SUM(发现问题2)发现问题2,SUM(发现问题3)发现问题3,SUM(发现问题4)发现问题4,
                                          SUM(已处理1)已处理1,SUM(已处理2)已处理2,SUM(已处理3)已处理3,SUM(已处理4)已处理4,
                                          SUM(处理中1)处理中1,SUM(处理中2)处理中2,SUM(处理中3)处理中3,SUM(处理中4)处理中4
                                          from ({0})T group by 月份 ", sql2);
                sql_c = string.Format(@"select 月份, SUM(整改数1)整改数1,SUM(整改数2)整改数2,SUM(整改数3)整改数3,SUM(整改数4)整改数4 from ({0})T  group by 月份", sql3);

                // sql_year lists all twelve months as text, so the outer left joins return a row
                // for every month. Counts are NULL wherever an aggregate has no row for that
                // month.
                string sql_year = @"select '1' 月份 union all 
                                  select '2' 月份 union all 
                                  select '3' 月份 union all 
                                  select '4' 月份 union all 
                                  select '5' 月份 union all 
                                  select '6' 月份 union all 
                                  select '7' 月份 union all 
                                  select '8' 月份 union all
                                  select '9' 月份 union all 
                                  select '10' 月份 union all 
                                  select '11' 月份 union all 
                                  select '12' 月份 ";
                // Casting to int orders months numerically, so 10 to 12 follow 9 rather than 1.
                sql = string.Format(@"select t.*,t1.市政建设工地,t1.房屋建筑工地,t1.地铁工地,t1.其他工地,
                              t2.发现问题1,t2.发现问题2,t2.发现问题3,t2.发现问题4,
                              t3.整改数1,t3.整改数2,t3.整改数3,t3.整改数4,
                              t2.已处理1,t2.已处理2,t2.已处理3,t2.已处理4, 
                              t2.处理中1,t2.处理中2,t2.处理中3,t2.处理中4
                              from ({0})t 
                              left join ({1})t1 on t.月份=t1.月份
                              left join ({2})t2 on t.月份=t2.月份
                              left join ({3})t3 on t.月份=t3.月份 where 1=1 order by CAST(t.月份 as int) ",
                                         sql_year, sql_a, sql_b, sql_c);

            }
            // Range mode runs only when no year is given. Each aggregate is summed over the whole
            // range into a single row labelled '总计', and the rows are joined on that label. When
            // neither a year nor a full range is given, sql stays empty and is passed to the
            // helper as is.
            if(string.IsNullOrWhiteSpace(year)&&!string.IsNullOrWhiteSpace(dateFrom)&&!string.IsNullOrWhiteSpace(dateTo))
            {
                sql_a =string.Format(@"select '总计'月份,SUM(市政建设工地)市政建设工地,SUM(房屋建筑工地)房屋建筑工地,SUM(地铁工地)地铁工地,SUM(其他工地)其他工地  from ({0})T ",sql1);
                sql_b = string.Format(@"select '总计'月份,SUM(发现问题1)发现问题1,SUM(发现问题2)发现问题2,SUM(发现问题3)发现问题3,SUM(发现问题4)发现问题4,
                                          SUM(已处理1)已处理1,SUM(已处理2)已处理2,SUM(已处理3)已处理3,SUM(已处理4)已处理4,
                                          SUM(处理中1)处理中1,SUM(处理中2)处理中2,SUM(处理中3)处理中3,SUM(处理中4)处理中4
                                          from ({0})T ", sql2);
                sql_c =string.Format(@"select '总计'月份,SUM(整改数1)整改数1,SUM(整改数2)整改数2,SUM(整改数3)整改数3,SUM(整改数4)整改数4 from ({0})T ", sql3);
                sql = string.Format(@"select * from ({0})t 
                                        join ({1})t1 on t.月份=t1.月份
                                        join ({2})t2 on t.月份=t1.月份", sql_a, sql_b, sql_c);
            }
            //执行查询
            DataTable dt = DataBaseHelper.ExecuteDataTable(sql, out errMsg);
            // On a failed query, statusCode becomes "1005", errMsg keeps the helper's message, and
            // an empty list is returned.
            if (dt==null || errMsg!="")
            {
                statusCode = "1005";
                return infoLst;
            }
            foreach (DataRow dr in dt.Rows)
            {
                ConstructsiteAndIllegalityInfo info = new ConstructsiteAndIllegalityInfo();
                // These column names must match the aliases in the final SELECT of both modes.
                info.月份 = DBTool.ToString(dr["月份"]);
                info.市政建设工地 = DBTool.ToInt(dr["市政建设工地"]);
                info.房屋建筑工地 = DBTool.ToInt(dr["房屋建筑工地"]);
                info.地铁工地 = DBTool.ToInt(dr["地铁工地"]);
                info.其他工地 = DBTool.ToInt(dr["其他工地"]);
                // 总计 accumulates this row's four site-category patrol counts.
                info.总计 = info.市政建设工地 + info.房屋建筑工地 + info.地铁工地 + info.其他工地 + info.总计;
                // Suffixes 1 to 4 follow the order of the CASE flags: municipal, housing, metro,
                // then other.
                info.发现问题1 = DBTool.ToInt(dr["发现问题1"]);
                info.整改数1 = DBTool.ToInt(dr["整改数1"]);
                info.已处理1 = DBTool.ToInt(dr["已处理1"]);
                info.处理中1 = DBTool.ToInt(dr["处理中1"]);

                info.发现问题2 = DBTool.ToInt(dr["发现问题2"]);
                info.整改数2 = DBTool.ToInt(dr["整改数2"]);
                info.已处理2 = DBTool.ToInt(dr["已处理2"]);
                info.处理中2 = DBTool.ToInt(dr["处理中2"]);

                info.发现问题3 = DBTool.ToInt(dr["发现问题3"]);
                info.整改数3 = DBTool.ToInt(dr["整改数3"]);
                info.已处理3 = DBTool.ToInt(dr["已处理3"]);
                info.处理中3 = DBTool.ToInt(dr["处理中3"]);

                info.发现问题4 = DBTool.ToInt(dr["发现问题4"]);
                info.整改数4 = DBTool.ToInt(dr["整改数4"]);
                info.已处理4 = DBTool.ToInt(dr["已处理4"]);
                info.处理中4 = DBTool.ToInt(dr["处理中4"]);
                infoLst.Add(info);
            }
            return infoLst;
        }

        /// <summary>
        /// 获取建设工地与违法问题处置详情表
        /// </summary>
        /// <param name="dateFrom">日期从</param>
        /// <param name="dateTo">期到</param>
        /// <param name="patrolMan">巡查人</param>
        /// <param name="eventInfo">现场情况关键子</param>
        /// <param name="illegalType">问题类型</param>
        /// <param name="statusCode">状态码</param>
        /// <param name="errMsg">错误信息</param>
        /// <returns></returns>
        public List<ConstructAndIllegalDetailList> GetConstructAndIllegalDetailList(int pageSize,int pageIndex,string dateFrom, string dateTo, string patrolMan, string eventInfo, string illegalType,out int totalNum,out string statusCode, out string errMsg)
        {
            statusCode = "0000";
            errMsg = "";
            totalNum = 0;
            string sql = "";
            // The left joins keep every valid, undeleted event even without a work order or
            // disposal record. Such rows come back with empty notice, verifier and photo fields.
            List<ConstructAndIllegalDetailList> dtlLst = new List<ConstructAndIllegalDetailList>();
            //建设工地表与问题表连接查询
            sql = @"select t.事件编号,t.工地名称,t.工地类别,t.工地地点,t.事件内容,t.整改措施, t.上报人名称,
                  t.上报时间,t.现场图片,t2.工单编号,t2.是否发放整改通知书,t2.核实人,t2.核实时间,t2.整改中图片,t2.整改后图片
                  from 违法排水问题事件表 t  
                  left join 工单流程状态表 t1 on t.事件编号=t1.事件编号
                  left join 违法问题处置信息表 t2 on t1.工单编号 = t2.工单编号
                  where 1=1 and t.事件状态!='无效' and  (t.是否删除 !=1 or t.是否删除 is null)";

            // Both dates must be present for any date filter. Here dateTo is inclusive, and a bare date
            // covers that whole day, unlike the statistics query above.
            if (!string.IsNullOrWhiteSpace(dateFrom) && !string.IsNullOrWhiteSpace(dateTo))
            {
                // ReportTimeUpTo returns the comparison operator and bound as one fragment,
                // appended straight after the column name.
                sql += string.Format(@"  and t.上报时间>='{0}' and t.上报时间{1}", dateFrom.Replace("'", "''"), ReportTimeUpTo(dateTo));
            }
            if (!string.IsNullOrWhiteSpace(patrolMan))
            {
                // The reporter filter is an exact match on name.
                sql += string.Format(@"  and t.上报人名称='{0}'", patrolMan.Replace("'", "''"));
            }
            if (!string.IsNullOrWhiteSpace(illegalType))
            {
                sql += string.Format(@"  and t.事件类型='{0}'", illegalType.Replace("'", "''"));
                // The keyword applies only when an issue type is given, and only for these two
                // type values; any other type ignores eventInfo. The keyword is trimmed,
                // quote-doubled and wrapped in % so it matches anywhere in the listed columns.
                if (!string.IsNullOrWhiteSpace(eventInfo))
                {
                   
                    if (illegalType.Equals("工地违法行为"))
                    {
                        sql += string.Format(@"  and (t.工地名称 like '%{0}%' or t.工地类别 like '%{0}%' or t.工地地点 like '%{0}%')", eventInfo.Trim().Replace("'", "''"));
                    }
                    if (illegalType.Equals("设施违法问题"))
                    {
                        sql += string.Format(@"  and (t.影响设施 like '%{0}%' or t.责任单位及联系电话 like '%{0}%')", eventInfo.Trim().Replace("'", "''"));
                    }
                }
            }

            // totalNum counts the filtered query before paging, so it reports every match. The
            // errMsg it sets is overwritten by the next query.
            totalNum = DataBaseHelper.GetRecordCount(sql, out errMsg);
            //支持分页
            if (pageSize > 0 && pageIndex > 0)
            {
                // Page bounds are 1-based: pageSize 20 and pageIndex 3 give 41 and 61. A pageSize
                // or pageIndex that is zero or negative skips paging and returns all matches.
                int startIndex = pageSize * (pageIndex - 1) + 1;
                int endIndex = pageSize * pageIndex + 1;
                sql = DataBaseHelper.GetPagedQuerySql2(sql, "事件编号", startIndex, endIndex, true);
            }
            DataTable dt = DataBaseHelper.ExecuteDataTable(sql, out errMsg);
            // On failure, statusCode becomes "1008" and the helper's message is replaced by a
            // fixed one.
            if (dt == null || !string.IsNullOrWhiteSpace(errMsg))
            {
                statusCode = "1008";
                errMsg = "数据库查询错误！";
                return dtlLst;
            }
            if (dt.Rows.Count > 0)
            {
                foreach (DataRow dr in dt.Rows)
                {
                    ConstructAndIllegalDetailList dtl = new ConstructAndIllegalDetailList();
                    dtl.工程名称 = DBTool.ToString(dr["工地名称"]);
                    dtl.工程类别 = DBTool.ToString(dr["工地类别"]);
                    dtl.工程地点 = DBTool.ToString(dr["工地地点"]);
                    dtl.存在问题 = DBTool.ToString(dr["事件内容"]);
                    dtl.处置措施 = DBTool.ToString(dr["整改措施"]);
                    dtl.巡查人员 = DBTool.ToString(dr["上报人名称"]);
                    // Dates here use ToDateString's default format; the no-paging method passes an
                    // explicit one.
                    dtl.巡查时间 = DBTool.ToDateString(dr["上报时间"]);
                    dtl.整改通知书 = DBTool.ToString(dr["是否发放整改通知书"]);
                    dtl.核实人员 = DBTool.ToString(dr["核实人"]);
                    dtl.核实时间 = DBTool.ToDateString(dr["核实时间"]);
                    dtl.处置前照片 = DBTool.ToString(dr["现场图片"]);
                    dtl.处置中照片 = DBTool.ToString(dr["整改中图片"]);
                    dtl.处置后照片 = DBTool.ToString(dr["整改后图片"]);
                    // 备注 is always set to an empty string.
                    dtl.备注 = "";
                    dtlLst.Add(dtl);
                }
            }
            return dtlLst;
        }


        /// <summary>
        /// 获取建设工地与违法问题处置详情表（无分页）
        /// </summary>
        /// <param name="dateFrom">日期从</param>
        /// <param name="dateTo">期到</param>
        /// <param name="patrolMan">巡查人</param>
        /// <param name="eventInfo">现场情况关键子</param>
        /// <param name="illegalType">问题类型</param>
        /// <param name="statusCode">状态码</param>
        /// <param name="errMsg">错误信息</param>
        /// <returns></returns>
        public List<ConstructAndIllegalDetailList> GetConstructAndIllegalDetailListWithNoPaging( string dateFrom, string dateTo, string patrolMan, string eventInfo, string illegalType,out string statusCode, out string errMsg)
        {
            // This method uses the same filters as the paged version but has no paging and no
            // total count. It also reads 影响设施, 责任单位及联系电话 and 核实意见.
            statusCode = "0000";
            errMsg = "";
            string sql = "";
            List<ConstructAndIllegalDetailList> dtlLst = new List<ConstructAndIllegalDetailList>();
            //建设工地表与问题表连接查询
            sql = @"select t.事件编号,t.工地名称,t.工地类别,t.工地地点,t.事件内容,t.整改措施, t.上报人名称,
                  t.上报时间,t.现场图片,t2.工单编号,t2.是否发放整改通知书,t2.核实人,t2.核实时间,t2.整改中图片,t2.整改后图片,
                  t.影响设施,t.责任单位及联系电话,t2.核实意见
                  from 违法排水问题事件表 t  
                  left join 工单流程状态表 t1 on t.事件编号=t1.事件编号
                  left join 违法问题处置信息表 t2 on t1.工单编号 = t2.工单编号
                  where 1=1 and t.事件状态!='无效' and  (t.是否删除 !=1 or t.是否删除 is null)";

            if (!string.IsNullOrWhiteSpace(dateFrom) && !string.IsNullOrWhiteSpace(dateTo))
            {
                sql += string.Format(@"  and t.上报时间>='{0}' and t.上报时间{1}", dateFrom.Replace("'", "''"), ReportTimeUpTo(dateTo));
            }
            if (!string.IsNullOrWhiteSpace(patrolMan))
            {
                sql += string.Format(@"  and t.上报人名称='{0}'", patrolMan.Replace("'", "''"));
            }
            if (!string.IsNullOrWhiteSpace(illegalType))
            {
                sql += string.Format(@"  and t.事件类型='{0}'", illegalType.Replace("'", "''"));
                if (!string.IsNullOrWhiteSpace(eventInfo))
                {

                    if (illegalType.Equals("工地违法行为"))
                    {
                        sql += string.Format(@"  and (t.工地名称 like '%{0}%' or t.工地类别 like '%{0}%' or t.工地地点 like '%{0}%')", eventInfo.Trim().Replace("'", "''"));
                    }
                    if (illegalType.Equals("设施违法问题"))
                    {
                        sql += string.Format(@"  and (t.影响设施 like '%{0}%' or t.责任单位及联系电话 like '%{0}%')", eventInfo.Trim().Replace("'", "''"));
                    }
                }
            }
            // Rows are ordered by event number, highest first.
            sql += " order by t.事件编号 desc ";
            DataTable dt = DataBaseHelper.ExecuteDataTable(sql, out errMsg);
            if (dt == null || !string.IsNullOrWhiteSpace(errMsg))
            {
                statusCode = "1008";
                errMsg = "数据库查询错误！";
                return dtlLst;
            }
            if (dt.Rows.Count > 0)
            {
                foreach (DataRow dr in dt.Rows)
                {
                    ConstructAndIllegalDetailList dtl = new ConstructAndIllegalDetailList();
                    dtl.工程名称 = DBTool.ToString(dr["工地名称"]);
                    dtl.工程类别 = DBTool.ToString(dr["工地类别"]);
                    dtl.工程地点 = DBTool.ToString(dr["工地地点"]);
                    dtl.存在问题 = DBTool.ToString(dr["事件内容"]);
                    dtl.处置措施 = DBTool.ToString(dr["整改措施"]);
                    dtl.巡查人员 = DBTool.ToString(dr["上报人名称"]);
                    // Dates are formatted explicitly as "yyyy/MM/dd HH:mm:ss".
                    dtl.巡查时间 = DBTool.ToDateString(dr["上报时间"], "yyyy/MM/dd HH:mm:ss");
                    dtl.整改通知书 = DBTool.ToString(dr["是否发放整改通知书"]);
                    dtl.核实人员 = DBTool.ToString(dr["核实人"]);
                    dtl.核实时间 = DBTool.ToDateString(dr["核实时间"],"yyyy/MM/dd HH:mm:ss");
                    dtl.处置前照片 = DBTool.ToString(dr["现场图片"]);
                    dtl.处置中照片 = DBTool.ToString(dr["整改中图片"]);
                    dtl.处置后照片 = DBTool.ToString(dr["整改后图片"]);
                    dtl.备注 = "";
                    // 影响设施编号 is filled from the 影响设施 column.
                    dtl.影响设施编号 = DBTool.ToString(dr["影响设施"]);
                    dtl.责任单位及联系电话 = DBTool.ToString(dr["责任单位及联系电话"]);
                    dtl.核实意见 = DBTool.ToString(dr["核实意见"]);
                    dtlLst.Add(dtl);
                }
            }
            return dtlLst;
        }
    }
}
