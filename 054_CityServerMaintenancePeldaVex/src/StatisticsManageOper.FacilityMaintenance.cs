//using CityServer.DataTypes.PeldaVex;
using CityServer.Lawer;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;

namespace CityServer.Maintenance.PeldaVex
{
    /// <summary>
    /// 统计管理
    /// </summary>
    public partial class StatisticsManageOper
    {
        /// <summary>
        /// 转义SQL字符串中的单引号
        /// </summary>
        /// <param name="value"></param>
        /// <returns></returns>
        private static string EscapeSqlValue(string value)
        {
            // Doubles every single quote so the value can sit inside a quoted SQL literal; for
            // example, O'Neil becomes O''Neil. A null input is returned as null rather than as an
            // empty string.
            return value == null ? null : value.Replace("'", "''");
        }

        /// <summary>
        /// 养护任务记录列表
        /// </summary>
        /// <param name="pageSize"></param>
        /// <param name="pageIndex"></param>
        /// <param name="dateFrom"></param>
        /// <param name="dateTo"></param>
        /// <param name="facilityType"></param>
        /// <param name="location"></param>
        /// <returns></returns>
        public List<FacilityMaintenanceInfo> GetFacilityMaintenanceList(int pageSize, int pageIndex, string dateFrom, string dateTo, string facilityType, string location, string eventInfo, string station, out int totalNum, out string statusCode, out string errMsg)
        {
            // Status "0000" and an empty message are the success defaults. The validation and
            // query steps below overwrite them with their own codes: 1000, 1002, 1003 or 1008.
            statusCode = "0000";
            errMsg = "";
            totalNum = 0;
            string sql = "";
            List<FacilityMaintenanceInfo> facilityMaintenanceList = new List<FacilityMaintenanceInfo>();
            //1、参数校验
            if (string.IsNullOrWhiteSpace(dateFrom) && !string.IsNullOrWhiteSpace(dateTo))
            {
                errMsg = "起始时间不能为空";
                statusCode = "1000";
                return facilityMaintenanceList;
            }
            if (!string.IsNullOrWhiteSpace(dateFrom) && string.IsNullOrWhiteSpace(dateTo))
            {
                dateTo = System.DateTime.Now.ToString(("yyyy-MM-dd HH:mm:ss"));
            }
            // With no facility type given, all three maintenance kinds are queried. The quoted
            // list produced here still goes through the default branch of the switch. That branch
            // strips the quotes and quotes the names again, so the list comes out unchanged.
            if (string.IsNullOrWhiteSpace(facilityType))
            {
              facilityType = "'检查井养护','雨水篦养护','管道养护'";
            }
            if(!string.IsNullOrWhiteSpace(facilityType))
            {
                // Each of the three known single names is wrapped in quotes as it is. Any other
                // value is treated as a comma-separated list. For example, "检查井养护, '管道养护'" is
                // split, trimmed, stripped of existing quotes, escaped and re-quoted, giving
                // "'检查井养护','管道养护'". The result fills the IN (...) clause of the configuration
                // query.
                switch (facilityType)
                {
                    case "检查井养护":
                        facilityType = "'检查井养护'";
                        break;
                    case "雨水篦养护":
                        facilityType = "'雨水篦养护'";
                        break;
                    case "管道养护":
                        facilityType = "'管道养护'";
                        break;
                    default:
                        facilityType = string.Join(",", facilityType.Split(',').Select(s => "'" + EscapeSqlValue(s.Trim().Trim('\'')) + "'"));
                        break;
                }
            }
            //2、查找设备配置表
            DataTable dtConfig = DataBaseHelper.ExecuteDataTable(string.Format(@"SELECT t1.业务名称,t1.设备台账表,t1.设备任务表, t2.[设备反馈表]
                                FROM [设备养护配置表] t1 LEFT JOIN [设备养护反馈配置表] t2 ON t1.[业务名称] = t2.[业务名称] 
                                WHERE t1.[业务名称] in ({0})", facilityType), out errMsg);
            // On a configuration query error, unlike the later query error, null is returned
            // instead of the empty list.
            if (dtConfig == null || errMsg != "")
            {
                statusCode = "1002";
                errMsg = errMsg + errMsg;
                return null;
            }
            if (dtConfig.Rows.Count == 0)
            {
                statusCode = "1003";
                errMsg = "设备养护配置表的配置不正确";
                return null;
            }
            //3、遍历各个类型的养护的配置表，找到台账编号，计划编号，反馈编号
            string taizhangTable = "";//台账表名
            string feedbackTable = "";//反馈表名
            string renwuTable = "";//任务表名
            // Builds one SELECT per configuration row over that kind's own ledger, task and
            // feedback tables, and joins them with UNION ALL. Every branch must list the same
            // columns in the same order, because the union and the paging on ID depend on that.
            // Each branch gets the same filters. The query keeps only rows whose ledger entry is
            // not flagged as deleted, and which have at least one non-empty before, during or
            // after photo.
            for (int i = 0; i < dtConfig.Rows.Count; i++)
            {
                System.Data.DataRow dr = dtConfig.Rows[i];
                taizhangTable = dr["设备台账表"].ToString();
                feedbackTable = dr["设备反馈表"].ToString();
                renwuTable = dr["设备任务表"].ToString();

                sql += string.Format(@"select t.位置,t.GIS图层,t.GIS编号,t.坐标位置,t1.ID,t1.业务名称,t2.养护描述,t2.反馈时间,t2.人工,t2.材料,t2.机械,t2.养护前拍照,t2.养护中拍照,t2.养护后拍照 
                                from {0} t join {1} t1 on t.ID=t1.计划ID join {2} t2  on t1.反馈ID=t2.ID  where 1=1 and (t.是否删除 !=1 or t.是否删除 is null) 
                                and ((t2.养护前拍照!=''and t2.养护前拍照 is not null) or (t2.养护中拍照!='' and t2.养护中拍照 is not null) or (t2.养护后拍照!='' and t2.养护后拍照 is not null))", taizhangTable, renwuTable, feedbackTable);
                // Both bounds are compared against the feedback time as inclusive string literals.
                if (!string.IsNullOrWhiteSpace(dateFrom) && !string.IsNullOrWhiteSpace(dateTo))
                {
                    sql += string.Format("  and t2.反馈时间>='{0}' and t2.反馈时间<='{1}'", EscapeSqlValue(dateFrom), EscapeSqlValue(dateTo));
                }
                if (!string.IsNullOrWhiteSpace(location))
                {
                    // Location is an exact match. The event text below matches either the location
                    // or the maintenance description as a substring, and station is also a
                    // substring match.
                    sql += string.Format("  and t.位置='{0}'", EscapeSqlValue(location));
                }
                if (!string.IsNullOrWhiteSpace(eventInfo))
                {
                    sql += string.Format("  and (t.位置 like '%{0}%' or t2.养护描述 like '%{0}%')", EscapeSqlValue(eventInfo.Trim()));
                }
                if (!string.IsNullOrWhiteSpace(station))
                {
                    sql += string.Format("  and t.所属站点 like '%{0}%'", EscapeSqlValue(station));
                }
                // "union all " is appended only between branches, so the last branch is not
                // followed by a dangling UNION. Each next SELECT starts right after the trailing
                // space.
                if (i + 1 < dtConfig.Rows.Count)
                {
                    sql += "union all ";
                }
            }
            #region 分页查询
            // The total is counted over the whole unpaged union, so callers get the full match
            // count regardless of which page they ask for.
            totalNum = DataBaseHelper.GetRecordCount(sql, out errMsg);
            // Page bounds are 1-based and derived from the page number. For example, pageSize 10
            // and pageIndex 3 give startSize 21 and endSize 31. These bounds and the ID ordering
            // column are passed to the paging helper. A zero or negative size or index skips
            // paging and returns every row, newest ID first.
            if (pageSize > 0 && pageIndex > 0)
            {
                int startSize = pageSize * (pageIndex - 1) + 1;
                int endSize = pageSize * pageIndex + 1;
                sql = DataBaseHelper.GetPagedQuerySql2(sql, "ID", startSize, endSize, true);
            }
            else
            {
                sql += " order by ID desc";
            }
            #endregion
            // Any error text or a null table yields status 1008 and whatever the list holds, which
            // is empty at this point.
            DataTable dt = DataBaseHelper.ExecuteDataTable(sql, out errMsg);
            if (dt == null || !string.IsNullOrWhiteSpace(errMsg))
            {
                statusCode = "1008";
                errMsg = "数据库查询错误！";
                return facilityMaintenanceList;
            }
            if (dt.Rows.Count > 0)
            {
                // Maps each result row to one record. The feedback time is formatted as text, and
                // the maintenance description goes into the 问题描述 property.
                foreach (DataRow dr in dt.Rows)
                {
                    FacilityMaintenanceInfo record = new FacilityMaintenanceInfo();
                    record.ID = DBTool.ToInt(dr["ID"]);
                    record.业务名称 = DBTool.ToString(dr["业务名称"]);
                    record.位置 = DBTool.ToString(dr["位置"]);
                    record.反馈时间 = DBTool.ToDateString(dr["反馈时间"], "yyyy/MM/dd HH:mm:ss");
                    record.GIS编号 = DBTool.ToString(dr["GIS编号"]);
                    record.GIS图层 = DBTool.ToString(dr["GIS图层"]);
                    record.坐标位置 = DBTool.ToString(dr["坐标位置"]);
                    record.问题描述 = DBTool.ToString(dr["养护描述"]);
                    record.人工 = DBTool.ToString(dr["人工"]);
                    record.机械 = DBTool.ToString(dr["机械"]);
                    record.材料 = DBTool.ToString(dr["材料"]);
                    record.养护前拍照 = DBTool.ToString(dr["养护前拍照"]);
                    record.养护中拍照 = DBTool.ToString(dr["养护中拍照"]);
                    record.养护后拍照 = DBTool.ToString(dr["养护后拍照"]);

                    facilityMaintenanceList.Add(record);
                }
            }
            return facilityMaintenanceList;
        }
        /// <summary>
        /// 设施统计日报
        /// </summary>
        /// <param name="dateFrom"></param>
        /// <param name="dateTo"></param>
        /// <param name="facilityType"></param>
        /// <param name="location"></param>
        /// <param name="eventInfo"></param>
        /// <param name="statusCode"></param>
        /// <param name="errMsg"></param>
        /// <returns></returns>
        public List<FacilityStatisticalInfo> GetFacilityStatisticalInfo(string dateFrom, string dateTo, string facilityType, string location, string eventInfo, out string statusCode, out string errMsg)
        {
            // Builds one report row per location with task counts for the three facility kinds,
            // then appends a summary row.
            statusCode = "0000";
            errMsg = "";
            List<FacilityStatisticalInfo> facilitestatisticallList = new List<FacilityStatisticalInfo>();
            string coon = "";
            #region sql
            //1、参数校验
            if (!string.IsNullOrWhiteSpace(dateFrom) && !string.IsNullOrWhiteSpace(dateTo))
            {
                coon += string.Format("  结束时间>='{0}' and 开始时间<='{1}'", EscapeSqlValue(dateFrom), EscapeSqlValue(dateTo));
            }
            else
            {
                coon = "1=1";
            }
            // The base list of locations is the de-duplicated union of non-empty locations from
            // the three ledger tables, excluding deleted ledger entries. It drives the report, so
            // a location appears even when it has no tasks.
            string sql = @"select distinct 位置 from 检查井台账表   where 位置!='' and 位置 is not null and (是否删除 !=1 or 是否删除 is null)
                            union 
                            select distinct 位置 from 管道台账表  where 位置!='' and 位置 is not null and (是否删除 !=1 or 是否删除 is null)
                            union
                            select distinct 位置 from 雨水口台账表   where 位置!='' and 位置 is not null  and (是否删除 !=1 or 是否删除 is null)";
            // Counts the tasks per location joined to manhole ledger entries. Each task is also
            // tallied as rain or sewage by the entry's GIS layer. A task whose layer is neither
            // value adds to the total but to neither sub-count.
            string sql1 = string.Format(@"select 位置,COUNT(*)检查井,SUM(雨水井)雨水井,SUM(污水井)污水井 from
                            (
                            select 位置,任务编号,case when GIS图层 ='雨水井' then 1 else 0 end 雨水井,case when GIS图层 ='污水井' then 1 else 0 end 污水井
                            from  (select ID,位置,GIS图层  from 检查井台账表 where  (是否删除 !=1 or 是否删除 is null))  t 
                            join (select * from 检查井任务表 where 1=1 and ({0}))t1 on t.ID =t1.计划ID
                            )T
                            group by 位置", coon);
            // The same pattern for pipes, split into rain, sewage and combined pipe counts by the
            // ledger's pipe type.
            string sql2 = string.Format(@" select 位置,COUNT(*)管道,SUM(雨水管)雨水管,SUM(污水管)污水管,SUM(雨污合流管)雨污合流管 from
                            (
                            select 位置,任务编号,case when 管线类型 ='雨水管' then 1 else 0 end 雨水管,
                            case when 管线类型 ='污水管' then 1 else 0 end 污水管,
                            case when 管线类型 ='雨污合流管' then 1 else 0 end 雨污合流管
                            from  (select ID,位置,管线类型  from 管道台账表 where (是否删除 !=1 or 是否删除 is null))  t 
                            join (select * from 管道任务表  where 1=1 and ({0}))t1 on t.ID =t1.计划ID
                            )T
                            group by 位置 ", coon);
            // Grate tasks are only counted per location, with no sub-types.
            string sql3 = string.Format(@"select 位置,count(*)雨水篦 from  (select ID,位置 from 雨水口台账表 where (是否删除 !=1 or 是否删除 is null))  t 
                          join (select * from 雨水口任务表 where 1=1 and ({0}))t1 on t.ID =t1.计划ID
                          group by 位置", coon);
            // Each per-kind aggregate is LEFT JOINed onto the location list by location. A
            // location missing from an aggregate gets NULL in those columns instead of being
            // dropped.
            string sqlTotal = string.Format(@"select m.位置,m1.检查井,m1.雨水井,m1.污水井,m2.管道,m2.雨水管,m2.污水管,m2.雨污合流管,m3.雨水篦 from ({0})m 
                                           left join ({1})m1 on m.位置=m1.位置
                                           left join ({2})m2 on m.位置=m2.位置
                                           left join ({3})m3 on m.位置=m3.位置", sql, sql1, sql2, sql3);
            #endregion
            #region 数据库查询
            DataTable dt = DataBaseHelper.ExecuteDataTable(sqlTotal, out errMsg);
            // On a query error the list is returned empty, without the summary row.
            if (dt == null || !string.IsNullOrWhiteSpace(errMsg))
            {
                statusCode = "1008";
                errMsg = "数据库查询错误！";
                return facilitestatisticallList;
            }
            // The summary row adds up every numeric column across all locations. It is labelled 合计
            // and is appended last even when no location rows came back. A successful call
            // therefore always returns at least one row, and it ends with the summary.
            FacilityStatisticalInfo total = new FacilityStatisticalInfo();
            if (dt.Rows.Count > 0)
            {
                foreach (DataRow dr in dt.Rows)
                {
                    FacilityStatisticalInfo record = new FacilityStatisticalInfo();
                    record.位置 = DBTool.ToString(dr["位置"]);
                    record.检查井 = DBTool.ToInt(dr["检查井"]);
                    record.雨水井 = DBTool.ToInt(dr["雨水井"]);
                    record.污水井 = DBTool.ToInt(dr["污水井"]);
                    record.管道 = DBTool.ToInt(dr["管道"]);
                    record.雨水管 = DBTool.ToInt(dr["雨水管"]);
                    record.污水管 = DBTool.ToInt(dr["污水管"]);
                    record.雨污合流管 = DBTool.ToInt(dr["雨污合流管"]);
                    record.雨水篦 = DBTool.ToInt(dr["雨水篦"]);
                    total.检查井 += record.检查井;
                    total.雨水井 += record.雨水井;
                    total.污水井 += record.污水井;
                    total.管道 += record.管道;
                    total.雨水管 += record.雨水管;
                    total.污水管 += record.污水管;
                    total.雨污合流管 += record.雨污合流管;
                    total.雨水篦 += record.雨水篦;
                    facilitestatisticallList.Add(record);
                }
            }
            total.位置 = "合计";
            facilitestatisticallList.Add(total);
            return facilitestatisticallList;
            #endregion
        }
        /// <summary>
        /// 养护记录文件生成(IIS下)
        /// </summary>
        /// <param name="type"></param>
        /// <returns></returns>
        public List<string> ExportFacilityMaintenanceUrlIIS(string type)
        {
            List<string> results = new List<string>();
            // Computes a date range from the period name and then runs the export once for each of
            // the three maintenance kinds.
            int month = DateTime.Now.Month;
            int year = DateTime.Now.Year;
            string dateFrom = "";
            string dateTo = "";
            // An empty period name falls back to the current month. A name other than the three
            // handled below leaves both bounds as empty strings for the export calls.
            if (string.IsNullOrEmpty(type))
            {
                type = "本月";
            }
            if (type == "本月")
            {
                // The range runs from the first day of the month at midnight to the month's last
                // day at 23:59:59. That last day comes from adding one month and subtracting one
                // day, so a February in a non-leap year ends on the 28th.
                DateTime dt = System.DateTime.Parse(year + "-" + month + "-01");
                dateFrom = dt.ToString("yyyy-MM-dd HH:mm:ss");
                dateTo = dt.AddMonths(1).AddDays(-1).ToString("yyyy-MM-dd") + " 23:59:59";
            }
            if (type == "本季度")
            {
                // Quarters use fixed calendar bounds. For example, month 5 falls in the second
                // branch and gives the range from 04-01 to 06-30 23:59:59 of the current year.
                if (month >= 1 && month <= 3)
                {
                    dateFrom = year + "-01-01";
                    dateTo = year + "-03-31" + " 23:59:59";
                }
                else if (month >= 4 && month <= 6)
                {
                    dateFrom = year + "-04-01";
                    dateTo = year + "-06-30" + " 23:59:59";
                }
                else if (month >= 7 && month <= 9)
                {
                    dateFrom = year + "-07-01";
                    dateTo = year + "-09-30" + " 23:59:59";
                }
                else
                {
                    dateFrom = year + "-10-01";
                    dateTo = year + "-12-31" + " 23:59:59";
                }
            }
            if (type == "本年度")
            {
                dateFrom = year + "-01-01";
                dateTo = year + "-12-31" + " 23:59:59";
            }

            string jcjResulturl = "";
            string jcjstatusCode = "";
            // Each call gets one fixed facility type and no location, event or station filter. The
            // seventh argument combines the facility kind and the period name with a backslash,
            // for example 检查井养护\本月. The URL and status each call hands back are not used further
            // here.
            ExportFacilityMaintenanceUrl2(dateFrom, dateTo, "检查井养护", "", "", "", "检查井养护\\" + type, out jcjResulturl, out jcjstatusCode);
            string ysbResulturl = "";
            string ysbstatusCode = "";
            ExportFacilityMaintenanceUrl2(dateFrom, dateTo, "雨水篦养护", "", "", "", "雨水篦养护\\" + type, out ysbResulturl, out ysbstatusCode);
            string gdResulturl = "";
            string gdstatusCode = "";
            ExportFacilityMaintenanceUrl2(dateFrom, dateTo, "管道养护", "", "", "", "管道养护\\" + type, out gdResulturl, out gdstatusCode);
            return results;
        }
        /// <summary>
        /// 导出养护记录
        /// </summary>
        /// <param name="dateFrom"></param>
        /// <param name="dateTo"></param>
        /// <param name="facilityType"></param>
        /// <param name="location"></param>
        /// <param name="eventInfo"></param>
        /// <param name="station"></param>
        /// <param name="statusCode"></param>
        /// <param name="errMsg"></param>
        /// <returns></returns>
        public List<string> ExportFacilityMaintenanceUrl(string dateFrom, string dateTo, string facilityType, string location, string eventInfo, string station, out string statusCode, out string errMsg)
        {
            // Generates a fresh GUID string for every call. The export therefore gets a different
            // value in the position where the scheduled export passes its kind-and-period string.
            string currentDataStr = Guid.NewGuid().ToString();
            return ExportFacilityMaintenanceUrl2(dateFrom, dateTo, facilityType, location, eventInfo, station, currentDataStr, out statusCode, out errMsg);
        }
    }
}
