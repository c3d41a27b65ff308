/*
 * Builds statistics reports on meter installation applications and new water users. Each method
 * writes SQL text, runs it through DatabaseHelper.Instance.ExecuteDataTable and maps the rows into
 * report models. Every method reads the configured statistics start day from the data dictionary
 * and turns a year (optionally with a month) or an explicit date range into a time window. It then
 * queries, converts the rows and, in most methods, appends a 合计 total row. Results come back
 * through the return value plus the statusCode and errMsg out parameters, and every null return
 * comes with a status other than "0000". A query that returns no rows is handled like an error and
 * yields null rather than an empty list.
 */
using Robot;
using CityServer.Lawer;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Web;

namespace PelraRel
{
    public partial class StatisticManageOper
    {
        /// <summary>
        /// 获取月度上报表
        /// </summary>
        public List<ProfessionReportModel> GetProfessionReportInfo(string year, string dateFrom, string dateTo, string category, out string statusCode, out string errMsg)
        {
            statusCode = "0000";
            errMsg = "";
            List<ProfessionReportModel> infos = new List<ProfessionReportModel>();

            // The configured start day defines each statistics month. When the day is above 15, a
            // period starts on that day of the previous month; otherwise it starts on that day of
            // the same month. A setting that converts to 0 stops the report here with status 4001.
            int time = DBTool.ToInt(CityWorkFlow.Module.WorkFlowSupport.getDataDictValue("查询统计起始日"));
            if (time == 0)
            {
                statusCode = "4001";
                errMsg = "EX4001：请配置查询统计起始日";
                return null;
            }

            string sql = "";
            // Year mode applies only when year is set and both dates are blank. Range mode applies
            // only when both dates are set and year is blank. Any other mix of inputs leaves sql
            // empty when it reaches ExecuteDataTable.
            if (!string.IsNullOrWhiteSpace(year) && string.IsNullOrWhiteSpace(dateFrom) && string.IsNullOrWhiteSpace(dateTo))
            {
                // Builds one SELECT per month and chains them with union all, so the query returns
                // twelve rows of counts, one per statistics month.
                for (int i = 1; i <= 12; i++)
                {
                    // Example with start day 26, year 2023 and i = 3: from = 2023-03-26 minus one
                    // month = 2023-02-26, and to = 2023-03-26. With start day 1 the same month
                    // runs from 2023-03-01 to 2023-04-01.
                    DateTime from = time > 15 ? Convert.ToDateTime(year + "-" + i + "-" + time).AddMonths(-1) : Convert.ToDateTime(year + "-" + i + "-" + time);
                    DateTime to = from.AddMonths(1);

                    // The first month opens the query and each later month is prefixed with union
                    // all. Every select lists the same eighteen count columns in the same order,
                    // so the union lines up column by column.
                    if (i == 1)
                    {
                        sql += string.Format(@"select 
                              COUNT(CASE When 申报业务类型='新装' then 1 end) 新装,
                              COUNT(CASE When 申报业务类型='新装(总表分户)' then 1 end) 新装总表分户,
                              COUNT(CASE When 申报业务类型='扩表' then 1 end) 扩表,
                              COUNT(CASE When 申报业务类型='缩表' then 1 end) 缩表,
                              COUNT(CASE When 申报业务类型='迁移' then 1 end) 迁移,
                              COUNT(CASE When 申报业务类型='水表复装' then 1 end) 水表复装,
                              COUNT(CASE When 申报业务类型='表位整改' then 1 end) 表位整改,
                              COUNT(CASE When 申报业务类型='管道工程' then 1 end) 管道工程,
                              COUNT(CASE When 申报业务类型='改装' then 1 end) 改装,
                              COUNT(CASE When 申报业务类型='基建' then 1 end) 基建,
                              COUNT(CASE When 申报业务类型='临时' then 1 end) 临时,
                              COUNT(CASE When 申报业务类型='其他' then 1 end) 其他,
                              COUNT(CASE When 申报业务类型='用水征询' then 1 end) 用水征询,
                              COUNT(CASE When 申报业务类型='绿化用水' then 1 end) 绿化用水,
                              COUNT(CASE When 申报业务类型='消防用水' then 1 end) 消防用水,
                              COUNT(CASE When 申报业务类型='施工用水' then 1 end) 施工用水,
                              COUNT(CASE When 申报业务类型='总表接水' then 1 end) 总表接水,
                              COUNT(CASE When 申报业务类型='一户一表' then 1 end) 一户一表");
                    }
                    else
                    {
                        sql += string.Format(@" union all 
                              select 
                              COUNT(CASE When 申报业务类型='新装' then 1 end) 新装,
                              COUNT(CASE When 申报业务类型='新装(总表分户)' then 1 end) 新装总表分户,
                              COUNT(CASE When 申报业务类型='扩表' then 1 end) 扩表,
                              COUNT(CASE When 申报业务类型='缩表' then 1 end) 缩表,
                              COUNT(CASE When 申报业务类型='迁移' then 1 end) 迁移,
                              COUNT(CASE When 申报业务类型='水表复装' then 1 end) 水表复装,
                              COUNT(CASE When 申报业务类型='表位整改' then 1 end) 表位整改,
                              COUNT(CASE When 申报业务类型='管道工程' then 1 end) 管道工程,
                              COUNT(CASE When 申报业务类型='改装' then 1 end) 改装,
                              COUNT(CASE When 申报业务类型='基建' then 1 end) 基建,
                              COUNT(CASE When 申报业务类型='临时' then 1 end) 临时,
                              COUNT(CASE When 申报业务类型='其他' then 1 end) 其他,
                              COUNT(CASE When 申报业务类型='用水征询' then 1 end) 用水征询,
                              COUNT(CASE When 申报业务类型='绿化用水' then 1 end) 绿化用水,
                              COUNT(CASE When 申报业务类型='消防用水' then 1 end) 消防用水,
                              COUNT(CASE When 申报业务类型='施工用水' then 1 end) 施工用水,
                              COUNT(CASE When 申报业务类型='总表接水' then 1 end) 总表接水,
                              COUNT(CASE When 申报业务类型='一户一表' then 1 end) 一户一表");
                    }

                    // Category "0" counts applications directly, leaving out cancelled and deleted
                    // ones and those without a work order number. Any other category counts meter
                    // rows joined through the work-order status table to their application, so one
                    // application is counted once for each matching meter row.
                    if (category == "0")
                    {
                        sql += string.Format(@" from dbo.户表报装申请 
                              where 上报时间 between '{0}' and '{1}' and 事件状态 <> '注销' and (是否删除 <> 1 or 是否删除 is null) and 工单编号 is not null and 工单编号 <> ''", DBTool.ToDateString(from, "yyyy-MM-dd"), DBTool.ToDateString(to, "yyyy-MM-dd"));
                    }
                    else
                    {
                        sql += string.Format(@" from(
                                    select  t1.工单编号,t3.事件编号 ,t1.安装水表口径,t1.装表日期,t3.申报业务类型,t3.上报时间,t1.备注
                                    from [dbo].[户表报装用户水表表] t1 
                                    left join dbo.工单流程状态表 t2 on  t2.工单编号=t1.工单编号 
                                    left join dbo.户表报装申请 t3  on t2.事件编号=t3.事件编号
                                    where t3.上报时间 between '{0}' and '{1}' and t3.事件状态 <> '注销')T ", DBTool.ToDateString(from, "yyyy-MM-dd"), DBTool.ToDateString(to, "yyyy-MM-dd"));
                    }
                }
            }
            else
            {

                // Range mode produces a single row of counts covering the whole span.
                if (!string.IsNullOrWhiteSpace(dateFrom) && !string.IsNullOrWhiteSpace(dateTo) && string.IsNullOrWhiteSpace(year))
                {
                    sql += string.Format(@"select 
                              COUNT(CASE When 申报业务类型='新装' then 1 end) 新装,
                              COUNT(CASE When 申报业务类型='新装(总表分户)' then 1 end) 新装总表分户,
                              COUNT(CASE When 申报业务类型='扩表' then 1 end) 扩表,
                              COUNT(CASE When 申报业务类型='缩表' then 1 end) 缩表,
                              COUNT(CASE When 申报业务类型='迁移' then 1 end) 迁移,
                              COUNT(CASE When 申报业务类型='水表复装' then 1 end) 水表复装,
                              COUNT(CASE When 申报业务类型='表位整改' then 1 end) 表位整改,
                              COUNT(CASE When 申报业务类型='管道工程' then 1 end) 管道工程,
                              COUNT(CASE When 申报业务类型='改装' then 1 end) 改装,
                              COUNT(CASE When 申报业务类型='基建' then 1 end) 基建,
                              COUNT(CASE When 申报业务类型='临时' then 1 end) 临时,
                              COUNT(CASE When 申报业务类型='其他' then 1 end) 其他,
                              COUNT(CASE When 申报业务类型='用水征询' then 1 end) 用水征询,
                              COUNT(CASE When 申报业务类型='绿化用水' then 1 end) 绿化用水,
                              COUNT(CASE When 申报业务类型='消防用水' then 1 end) 消防用水,
                              COUNT(CASE When 申报业务类型='施工用水' then 1 end) 施工用水,
                              COUNT(CASE When 申报业务类型='总表接水' then 1 end) 总表接水,
                              COUNT(CASE When 申报业务类型='一户一表' then 1 end) 一户一表");

                    if (category == "0")
                    {
                        // The end date is moved one day later so that, with a date-only upper
                        // bound, records on the chosen last day are still included; for example,
                        // dateTo 2023-05-31 becomes '2023-06-01'.
                        sql += string.Format(@" from dbo.户表报装申请 
                              where 上报时间 between '{0}' and '{1}' and 事件状态 <> '注销' and (是否删除 <> 1 or 是否删除 is null) and 工单编号 is not null and 工单编号 <> ''", DBTool.ToDateString(dateFrom, "yyyy-MM-dd"), DBTool.ToDateString(Convert.ToDateTime(dateTo).AddDays(1), "yyyy-MM-dd"));
                    }
                    else
                    {
                        sql += string.Format(@" from(
                                    select  t1.工单编号,t3.事件编号 ,t1.安装水表口径,t1.装表日期,t3.申报业务类型,t3.上报时间,t1.备注
                                    from [dbo].[户表报装用户水表表] t1 
                                    left join dbo.工单流程状态表 t2 on  t2.工单编号=t1.工单编号 
                                    left join dbo.户表报装申请 t3  on t2.事件编号=t3.事件编号
                                    where t3.上报时间 between '{0}' and '{1}' and t3.事件状态 <> '注销' )T ", DBTool.ToDateString(dateFrom, "yyyy-MM-dd"), DBTool.ToDateString(Convert.ToDateTime(dateTo).AddDays(1), "yyyy-MM-dd"));
                    }
                }
            }

            // A null table, a message in errMsg or zero rows each return null with status 1004,
            // and the database message is kept after the EX1004 prefix.
            DataTable dbInfo = DatabaseHelper.Instance.ExecuteDataTable(sql, out errMsg);
            if (dbInfo == null || dbInfo.Rows.Count < 1 || !string.IsNullOrEmpty(errMsg))
            {
                statusCode = "1004";
                errMsg = "EX1004：" + errMsg;
                return null;
            }

            // num labels the year-mode rows 1月 to 12月 in the order they come back, which follows
            // the order in which the monthly selects were appended.
            int num = 1;
            foreach (DataRow item in dbInfo.Rows)
            {
                ProfessionReportModel info = new ProfessionReportModel();
                if (!string.IsNullOrWhiteSpace(year))
                {
                    info.时间 = num++ + "月";
                }
                else
                {
                    // In range mode the single row is labelled with the requested span, using the
                    // caller's own dateTo rather than the day-later bound used in the query.
                    info.时间 = DBTool.ToDateString(dateFrom, "yyyy-MM-dd") + "--" + DBTool.ToDateString(dateTo, "yyyy-MM-dd");
                }
                info.新装 = DBTool.ToInt(item["新装"]);
                info.新装总表分户 = DBTool.ToInt(item["新装总表分户"]);
                info.缩表 = DBTool.ToInt(item["缩表"]);
                info.扩表 = DBTool.ToInt(item["扩表"]);
                info.改装 = DBTool.ToInt(item["改装"]);
                info.迁移 = DBTool.ToInt(item["迁移"]);
                info.基建 = DBTool.ToInt(item["基建"]);
                info.临时 = DBTool.ToInt(item["临时"]);
                info.水表复装 = DBTool.ToInt(item["水表复装"]);
                info.表位整改 = DBTool.ToInt(item["表位整改"]);
                info.管道工程 = DBTool.ToInt(item["管道工程"]);
                info.用水征询 = DBTool.ToInt(item["用水征询"]);
                info.绿化用水 = DBTool.ToInt(item["绿化用水"]);
                info.消防用水 = DBTool.ToInt(item["消防用水"]);
                info.施工用水 = DBTool.ToInt(item["施工用水"]);
                info.总表接水 = DBTool.ToInt(item["总表接水"]);
                info.一户一表 = DBTool.ToInt(item["一户一表"]);
                info.其他 = DBTool.ToInt(item["其他"]);
                // 新装合计 adds the seven new-connection types: 新装, 新装总表分户, 绿化用水, 消防用水, 施工用水, 总表接水 and
                // 一户一表.
                info.新装合计 = DBTool.ToInt(item["新装"]) + DBTool.ToInt(item["新装总表分户"]) + DBTool.ToInt(item["绿化用水"]) + DBTool.ToInt(item["消防用水"]) + DBTool.ToInt(item["施工用水"]) + DBTool.ToInt(item["总表接水"]) + DBTool.ToInt(item["一户一表"]);
                // 合计 adds all eighteen counted types, including 用水征询, which 新装合计 leaves out.
                info.合计 = DBTool.ToInt(item["新装"]) + DBTool.ToInt(item["新装总表分户"]) + DBTool.ToInt(item["缩表"]) + DBTool.ToInt(item["扩表"]) + DBTool.ToInt(item["改装"]) + DBTool.ToInt(item["迁移"]) + DBTool.ToInt(item["基建"]) + DBTool.ToInt(item["临时"]) + DBTool.ToInt(item["水表复装"]) + DBTool.ToInt(item["表位整改"]) + DBTool.ToInt(item["管道工程"]) + DBTool.ToInt(item["其他"]) + DBTool.ToInt(item["绿化用水"]) + DBTool.ToInt(item["消防用水"]) + DBTool.ToInt(item["施工用水"]) + DBTool.ToInt(item["总表接水"]) + DBTool.ToInt(item["一户一表"]) + DBTool.ToInt(item["用水征询"]);

                infos.Add(info);
            }
            //根据月份获取年度统计
            if (!string.IsNullOrWhiteSpace(year) && string.IsNullOrWhiteSpace(dateFrom) && string.IsNullOrWhiteSpace(dateTo))
            {
                // This is always true here, because empty results already returned. The added row
                // sums each field over the twelve month rows and is labelled 合计.
                if (dbInfo.Rows.Count > 0)
                {
                    ProfessionReportModel info1 = new ProfessionReportModel();
                    for (int i = 0, j = infos.Count; i < j; i++)
                    {
                        info1.新装 += infos[i].新装;
                        info1.新装总表分户 += infos[i].新装总表分户;
                        info1.新装合计 += infos[i].新装合计;
                        info1.缩表 += infos[i].缩表;
                        info1.扩表 += infos[i].扩表;
                        info1.改装 += infos[i].改装;
                        info1.迁移 += infos[i].迁移;
                        info1.基建 += infos[i].基建;
                        info1.临时 += infos[i].临时;
                        info1.水表复装 += infos[i].水表复装;
                        info1.表位整改 += infos[i].表位整改;
                        info1.管道工程 += infos[i].管道工程;
                        info1.用水征询 += infos[i].用水征询;
                        info1.绿化用水 += infos[i].绿化用水;
                        info1.消防用水 += infos[i].消防用水;
                        info1.施工用水 += infos[i].施工用水;
                        info1.总表接水 += infos[i].总表接水;
                        info1.一户一表 += infos[i].一户一表;
                        info1.其他 += infos[i].其他;
                        info1.合计 += infos[i].合计;
                    }
                    info1.时间 = "合计";
                    infos.Add(info1);
                }
            }
            return infos;
        }
        /// <summary>
        /// 获取新装用水信息
        /// </summary>
        public List<ProfessionReportModel> GetNewUserProfessionInfo(string year, string month, string dateFrom, string dateTo, string timeInfo, string corpInfo, out string statusCode, out string errMsg)
        {
            statusCode = "0000";
            errMsg = "";
            List<ProfessionReportModel> infos = new List<ProfessionReportModel>();
            int time = DBTool.ToInt(CityWorkFlow.Module.WorkFlowSupport.getDataDictValue("查询统计起始日"));
            if (time == 0)
            {
                statusCode = "4001";
                errMsg = "EX4001：请配置查询统计起始日";
                return null;
            }
            string sql = "";
            if (!string.IsNullOrWhiteSpace(year) && string.IsNullOrWhiteSpace(dateFrom) && string.IsNullOrWhiteSpace(dateTo))
            {
                if (string.IsNullOrWhiteSpace(month))
                {
                    // Without a month the window covers a whole statistics year. With start day 26
                    // and year 2023 it runs from 2022-12-26 to 2023-12-26; with start day 1 it
                    // runs from 2023-01-1 to 2024-01-01.
                    dateFrom = time > 15 ? DBTool.ToDateString(Convert.ToDateTime(year + "-12-" + time).AddYears(-1)) : year + "-01-" + time;
                    dateTo = DBTool.ToDateString(Convert.ToDateTime(dateFrom).AddYears(1));
                }
                else
                {
                    // With a month the window is one statistics month, shifted back a month when
                    // the start day is above 15; for example, month 3 with start day 26 gives
                    // 2023-02-26 to 2023-03-26.
                    dateFrom = time > 15 ? DBTool.ToDateString(Convert.ToDateTime(year + "-" + month + "-" + time).AddMonths(-1)) : DBTool.ToDateString(year + "-" + month + "-" + time);
                    dateTo = DBTool.ToDateString(Convert.ToDateTime(dateFrom).AddMonths(1));
                }
            }
            else
            {
                // This branch runs whenever year is blank or either date is given. The dates are
                // used as passed, with dateTo moved one day later so the last chosen day is
                // included.
                dateTo = DBTool.ToDateString(Convert.ToDateTime(dateTo).AddDays(1));
            }
            // Counts are grouped by installed meter caliber, over meter rows joined to their
            // application where the application is neither cancelled nor deleted.
            sql += string.Format(@"select  安装水表口径,
                                    COUNT(CASE When 申报业务类型='新装' then 1 end) 新装,
                                    COUNT(CASE When 申报业务类型='缩表' then 1 end) 缩表,
                                    COUNT(CASE When 申报业务类型='扩表' then 1 end) 扩表,
                                    COUNT(CASE When 申报业务类型='新装(总表分户)' then 1 end) 新装总表分户,
                                    COUNT(CASE When 申报业务类型='绿化用水' then 1 end) 绿化用水,
                                    COUNT(CASE When 申报业务类型='消防用水' then 1 end) 消防用水,
                                    COUNT(CASE When 申报业务类型='施工用水' then 1 end) 施工用水,
                                    COUNT(CASE When 申报业务类型='总表接水' then 1 end) 总表接水,
                                    COUNT(CASE When 申报业务类型='一户一表' then 1 end) 一户一表
                                    from(
                                    select  t1.工单编号,t3.事件编号 ,t1.安装水表口径,t1.装表日期,t3.申报业务类型,t3.上报时间,t1.备注
                                    from [dbo].[户表报装用户水表表] t1 
                                    left join dbo.工单流程状态表 t2 on  t2.工单编号=t1.工单编号 
                                    left join dbo.户表报装申请 t3  on t2.事件编号=t3.事件编号
                                    where t3.事件状态 <> '注销' and (t3.是否删除 is null or t3.是否删除 !=1)");

            if (!string.IsNullOrWhiteSpace(corpInfo))
            {
                // Single quotes are doubled so that the team name stays inside the SQL string
                // literal.
                sql += string.Format(@" and t3.施工队 ='{0}' ", corpInfo.Replace("'", "''"));
            }

            // timeInfo picks the date column to filter on. "上报时间" targets the application table
            // t3. Any other value is used as a column of the meter table t1, in brackets with any
            // ] doubled.
            if (timeInfo == "上报时间")
            {
                sql += string.Format(@" and t3.{2} between '{0}' and '{1}' )T group by 安装水表口径", DBTool.ToDateString(dateFrom, "yyyy-MM-dd"), DBTool.ToDateString(dateTo, "yyyy-MM-dd"), timeInfo);
            }
            else
            {
                sql += string.Format(@" and t1.[{2}] between '{0}' and '{1}' )T group by 安装水表口径", DBTool.ToDateString(dateFrom, "yyyy-MM-dd"), DBTool.ToDateString(dateTo, "yyyy-MM-dd"), (timeInfo ?? "").Replace("]", "]]"));
            }

            // Orders calibers by the number after the first N. For example, 'DN20' gives CHARINDEX
            // 2 and a substring from position 3, which is 20. A caliber with no N gives CHARINDEX
            // 0, so the whole value is converted to int.
            sql += string.Format(@"  order by convert(int,substring(安装水表口径,CHARINDEX('N',安装水表口径)+1,len(安装水表口径)))");

            DataTable dbInfo = DatabaseHelper.Instance.ExecuteDataTable(sql, out errMsg);
            if (dbInfo == null || dbInfo.Rows.Count < 1 || !string.IsNullOrEmpty(errMsg))
            {
                statusCode = "1004";
                errMsg = "EX1004：" + errMsg;
                return null;
            }
            int num = 1;
            foreach (DataRow item in dbInfo.Rows)
            {
                ProfessionReportModel info = new ProfessionReportModel();
                info.新装 = DBTool.ToInt(item["新装"]);
                info.新装总表分户 = DBTool.ToInt(item["新装总表分户"]);
                info.消防用水 = DBTool.ToInt(item["消防用水"]);
                info.绿化用水 = DBTool.ToInt(item["绿化用水"]);
                info.施工用水 = DBTool.ToInt(item["施工用水"]);
                info.总表接水 = DBTool.ToInt(item["总表接水"]);
                info.一户一表 = DBTool.ToInt(item["一户一表"]);
                info.新装合计 = DBTool.ToInt(item["新装"]) + DBTool.ToInt(item["新装总表分户"]) + DBTool.ToInt(item["消防用水"]) + DBTool.ToInt(item["绿化用水"]) + DBTool.ToInt(item["施工用水"]) + DBTool.ToInt(item["总表接水"]) + DBTool.ToInt(item["一户一表"]);
                // Blank calibers form one group, which is shown as 无.
                if (string.IsNullOrWhiteSpace(item["安装水表口径"].ToString()))
                {
                    info.水表口径 = "无";
                }
                else
                {
                    info.水表口径 = item["安装水表口径"].ToString();
                }
                // Here 时间 holds the row's sequence number, not a date.
                info.时间 = num.ToString();
                // 扩表 and 缩表 are not stored on the row. They only feed 扩缩表合计, and 合计 is 新装合计 plus
                // that value.
                info.扩缩表合计 = DBTool.ToInt(item["扩表"]) + DBTool.ToInt(item["缩表"]);
                info.合计 = info.新装合计 + info.扩缩表合计;
                infos.Add(info);
                num++;
            }

            // This is always true here, because empty results already returned. The appended row
            // sums every stored count and has an empty caliber.
            if (dbInfo.Rows.Count > 0)
            {
                ProfessionReportModel info = new ProfessionReportModel();
                for (int i = 0, j = infos.Count; i < j; i++)
                {
                    info.新装 += infos[i].新装;
                    info.新装总表分户 += infos[i].新装总表分户;
                    info.绿化用水 += infos[i].绿化用水;
                    info.消防用水 += infos[i].消防用水;
                    info.施工用水 += infos[i].施工用水;
                    info.总表接水 += infos[i].总表接水;
                    info.一户一表 += infos[i].一户一表;
                    info.新装合计 += infos[i].新装合计;
                    info.扩缩表合计 += infos[i].扩缩表合计;
                    info.合计 += infos[i].合计;
                }
                info.时间 = "合计";
                info.水表口径 = "";
                infos.Add(info);
            }
            return infos;
        }
        /// <summary>
        /// 获取用户物资上报表
        /// </summary>
        public List<ProfessionReportModel> GetUserMaterProfessionInfo(string year, string month, string dateFrom, string dateTo, string eventInfo, out string statusCode, out string errMsg)
        {
            statusCode = "0000";
            errMsg = "";
            List<ProfessionReportModel> infos = new List<ProfessionReportModel>();
            // Besides the start day, this report reads the dictionary value 营业数据库IP, which becomes
            // the server part of the four-part table names in the query.
            string dbIp = CityWorkFlow.Module.WorkFlowSupport.getDataDictValue("营业数据库IP");
            int time = DBTool.ToInt(CityWorkFlow.Module.WorkFlowSupport.getDataDictValue("查询统计起始日"));
            if (time == 0 && string.IsNullOrWhiteSpace(dbIp))
            {
                statusCode = "4001";
                errMsg = "EX4001：请检查配置信息";
                return null;
            }
            string sql = "";
            // Year mode only needs year to be set, and any dates passed with it are overwritten by
            // the computed window, using the same arithmetic as GetNewUserProfessionInfo.
            if (!string.IsNullOrWhiteSpace(year))
            {
                if (string.IsNullOrWhiteSpace(month))
                {
                    dateFrom = time > 15 ? DBTool.ToDateString(Convert.ToDateTime(year + "-12-" + time).AddYears(-1)) : year + "-01-" + time;
                    dateTo = DBTool.ToDateString(Convert.ToDateTime(dateFrom).AddYears(1));
                }
                else
                {
                    dateFrom = time > 15 ? DBTool.ToDateString(Convert.ToDateTime(year + "-" + month + "-" + time).AddMonths(-1)) : DBTool.ToDateString(year + "-" + month + "-" + time);
                    dateTo = DBTool.ToDateString(Convert.ToDateTime(dateFrom).AddMonths(1));
                }
            }
            else
            {
                dateTo = DBTool.ToDateString(Convert.ToDateTime(dateTo).AddDays(1));
            }
            // Counts users per bj value by joining each user record in YHDA to its SBDA rows by
            // yhid and filtering on khrq.
            sql += string.Format(@"select  bj,
                                    COUNT(*) 用户户数
                                    from(
                                    select  t1.khrq,t2.bj
                                    from [{0}].[ZLS50_MELTENIX].[dbo].[YHDA] t1
                                    left join [{0}].[ZLS50_MELTENIX].[dbo].[SBDA] t2 on  t2.yhid=t1.yhid
                                    where 1=1", dbIp);
            if (!string.IsNullOrWhiteSpace(eventInfo))
            {
                // eventInfo is matched as a substring of bh, hm, dz or bsh, with single quotes
                // doubled.
                sql += string.Format(@" and t1.khrq between '{0}' and '{1}' and (t1.bh like '%{2}%' or t1.hm like '%{2}%' or t1.dz like '%{2}%' or t2.bsh like '%{2}%') )T group by bj", DBTool.ToDateString(dateFrom, "yyyy-MM-dd"), DBTool.ToDateString(dateTo, "yyyy-MM-dd"), eventInfo.Replace("'", "''"));
            }
            else
            {
                sql += string.Format(@" and t1.khrq between '{0}' and '{1}' )T group by bj", DBTool.ToDateString(dateFrom, "yyyy-MM-dd"), DBTool.ToDateString(dateTo, "yyyy-MM-dd"), dbIp);
            }
            DataTable dbInfo = DatabaseHelper.Instance.ExecuteDataTable(sql, out errMsg);
            if (dbInfo == null || dbInfo.Rows.Count < 1 || !string.IsNullOrEmpty(errMsg))
            {
                statusCode = "1004";
                errMsg = "EX1004：" + errMsg;
                return null;
            }
            // Non-blank bj values are trimmed and joined, each followed by a comma. Split
            // therefore yields the values plus one trailing empty string; for example, "20,15,40,"
            // gives ["20","15","40",""].
            string info = "";
            foreach (DataRow item in dbInfo.Rows)
            {
                if (!string.IsNullOrWhiteSpace(item["bj"].ToString()))
                {

                    info = info + item["bj"].ToString().Trim() + ",";
                }

            }
            string[] keys = info.Split(',');
            int i = 0;
            // Fills blank entries with non-blank ones taken from the end, and i ends as the count
            // of usable entries. For ["20","15","40",""], last is 3, j runs from 0 to 2 and i
            // becomes 3. If no bj was kept, keys is [""], the loop never runs and i stays 0.
            for (int j = 0, last = keys.Length - 1; j < last; j++)
            {
                if (string.IsNullOrWhiteSpace(keys[j]))
                {
                    for (; last > j; last--)
                    {
                        if (!string.IsNullOrWhiteSpace(keys[last]))
                        {
                            keys[j] = keys[last];
                            last--;
                            break;
                        }
                    }
                }
                i = j + 1;
            }
            string key = "";
            // Sorts the first i keys by integer value, so ["20","15","40"] becomes
            // ["15","20","40"]. Each key must parse as an Int32, or Convert.ToInt32 throws.
            for (int j = 0; j < i - 1; j++)
            {
                for (int k = j + 1; k < i; k++)
                {
                    if (Convert.ToInt32(keys[k]) < Convert.ToInt32(keys[j]))
                    {
                        key = keys[j];
                        keys[j] = keys[k];
                        keys[k] = key;
                    }
                }
            }
            // For each sorted key, the first row whose trimmed bj equals it supplies the untrimmed
            // caliber and the user count. 时间 is the key's 1-based rank.
            for (int j = 0; j < i; j++)
            {
                ProfessionReportModel model = new ProfessionReportModel();
                foreach (DataRow item in dbInfo.Rows)
                {
                    if (!string.IsNullOrWhiteSpace(item["bj"].ToString()))
                    {
                        if (item["bj"].ToString().Trim() == keys[j])
                        {
                            model.水表口径 = item["bj"].ToString();
                            model.时间 = (j + 1).ToString();
                            model.用户户数 = DBTool.ToInt(item["用户户数"]);
                            break;
                        }
                    }
                }
                infos.Add(model);
            }


            // The 合计 row is added only when at least one non-blank bj was found, so a result made
            // only of blank bj values gives an empty list.
            if (i > 0)
            {
                ProfessionReportModel info1 = new ProfessionReportModel();
                for (int k = 0, j = infos.Count; k < j; k++)
                {
                    info1.用户户数 += infos[k].用户户数;
                }
                info1.时间 = "合计";
                info1.水表口径 = "";
                infos.Add(info1);
            }

            return infos;
        }
        /// <summary>
        /// 获取新装用水户信息列表
        /// </summary>
        public List<NewUserMaterListModel> GetNewUserMaterList(string year, string month, string dateFrom, string dateTo, out string statusCode, out string errMsg)
        {
            statusCode = "0000";
            errMsg = "";
            List<NewUserMaterListModel> infos = new List<NewUserMaterListModel>();
            // This report needs only the start day; a value that converts to 0 returns null with
            // status 4001.
            int time = DBTool.ToInt(CityWorkFlow.Module.WorkFlowSupport.getDataDictValue("查询统计起始日"));
            if (time == 0)
            {
                statusCode = "4001";
                errMsg = "EX4001：请检查配置信息";
                return null;
            }
            string sql = "";
            // As in the user report, a set year overrides any given dates. Otherwise dateTo is
            // moved one day later so the last chosen day is included.
            if (!string.IsNullOrWhiteSpace(year))
            {
                if (string.IsNullOrWhiteSpace(month))
                {
                    dateFrom = time > 15 ? DBTool.ToDateString(Convert.ToDateTime(year + "-12-" + time).AddYears(-1)) : year + "-01-" + time;
                    dateTo = DBTool.ToDateString(Convert.ToDateTime(dateFrom).AddYears(1));
                }
                else
                {
                    dateFrom = time > 15 ? DBTool.ToDateString(Convert.ToDateTime(year + "-" + month + "-" + time).AddMonths(-1)) : DBTool.ToDateString(year + "-" + month + "-" + time);
                    dateTo = DBTool.ToDateString(Convert.ToDateTime(dateFrom).AddMonths(1));
                }
            }
            else
            {
                dateTo = DBTool.ToDateString(Convert.ToDateTime(dateTo).AddDays(1));
            }
            // Lists meter records whose 装表通知提交时间 falls inside the window, newest first.
            sql += string.Format(@"select 装表通知提交时间,档案编号,线路编号,用户名称,用户地址,CID,装表日期,表身号,安装水表口径,用水性质,水表类型
                                    from [dbo].[户表报装用户水表表]  where 装表通知提交时间 between '{0}' and '{1}'  order by 装表通知提交时间 desc", DBTool.ToDateString(dateFrom, "yyyy-MM-dd"), DBTool.ToDateString(dateTo, "yyyy-MM-dd"));
            DataTable dbInfo = DatabaseHelper.Instance.ExecuteDataTable(sql, out errMsg);
            if (dbInfo == null || dbInfo.Rows.Count < 1 || !string.IsNullOrEmpty(errMsg))
            {
                statusCode = "1004";
                errMsg = "EX1004：" + errMsg;
                return null;
            }
            foreach (DataRow item in dbInfo.Rows)
            {
                // Rows with a blank caliber are left out of the list, so the list can be empty
                // even though the query returned rows.
                if (!string.IsNullOrWhiteSpace(item["安装水表口径"].ToString()))
                {
                    NewUserMaterListModel info = new NewUserMaterListModel();
                    info.接收日期 =DBTool.ToDateString( item["装表通知提交时间"]);
                    info.档案编号 = DBTool.ToString(item["档案编号"]);
                    info.线路编号 = DBTool.ToString(item["线路编号"]);
                    info.户名 = item["用户名称"].ToString();
                    info.地址 = DBTool.ToString(item["用户地址"]);
                    // 同步 is "Y" when CID has a non-blank value and "N" otherwise.
                    info.同步 = !string.IsNullOrWhiteSpace(DBTool.ToString(item["CID"])) ? "Y" : "N";
                    info.装表日期 = DBTool.ToDateString(item["装表日期"]);
                    info.表身号 = DBTool.ToString(item["表身号"]);
                    info.口径 = DBTool.ToString(item["安装水表口径"]);
                    info.用水性质 = DBTool.ToString(item["用水性质"]);
                    info.水表类型 = DBTool.ToString(item["水表类型"]);
                    infos.Add(info);
                }

            }
            return infos;
        }



    }
}
