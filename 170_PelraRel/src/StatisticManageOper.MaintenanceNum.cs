/*
 * Builds counting reports for the water-network statistics module. Each public method turns a
 * period selector into a start and end timestamp, appends optional filters to a SQL Server query
 * over one repair, pressure or inspection table, runs it through DatabaseHelper.Instance and maps
 * the rows into list models. The three repair-count methods share the same period logic and add a
 * final 合计 row summing the other rows, while the inspection method gets its totals from the query
 * itself. Every value placed inside SQL quotes first passes through EscapeSqlText. Results carry
 * statusCode "0000" on success, "1004" with null for an unknown flag, and "1001" with an empty
 * list when the query fails.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using CityWorkFlow.Module;
using System.Data;
using Robot;
using CityServer.Lawer;

namespace PelraRel
{
    /// <summary>
    /// 统计分析模块
    /// </summary>
    public partial class StatisticManageOper
    {

        /// <summary>
        ///  统计查询供水管道漏水破坏维修方式数目
        /// </summary>
        public List<TypeNumModel> GetPipeMaintenanceWayNumList(string swTime, string dateFrom, string dateTo,string flag, string timeType, string depart, string caliber, string tubular, out string statusCode, out string  errMsg)
        {
            statusCode = "0000";
            errMsg = "";
            List<TypeNumModel> dataList = new List<TypeNumModel>();
            // The first day of the statistics period is the value WorkFlowSupport.getDataDictValue
            // returns for 查询统计起始日; when that is blank the period starts on day 22. Start days up
            // to 15 begin the period in the named month, and larger days begin it in the month
            // before.
            string kssjd = DBTool.ToString(WorkFlowSupport.getDataDictValue("查询统计起始日"));
            if (string.IsNullOrWhiteSpace(kssjd))
            {
                kssjd = "22";
            }
            // flag 1 is a custom range: the caller's dateFrom and dateTo are taken as whole days,
            // so both must be non-null because Trim is called on them, and swTime is ignored.
            if (flag == "1")
            {
                dateFrom = dateFrom.Trim() + " 00:00:00";
                dateTo = dateTo.Trim() + " 23:59:59";
            }
            else if (flag == "0")//年
            {
                // For a year, swTime is the year. A start day of 15 or less begins the period in
                // January of that year, and a later day begins it in December of the previous
                // year. Example with day 22 and year Y: the period runs from December 22 of Y-1 to
                // December 21 of Y at 23:59:59.
                if (DBTool.ToInt(kssjd) <= 15)
                {
                    dateFrom = swTime + "-01-" + kssjd; 
                }
                else
                {
                    // Parsing December of swTime first and then subtracting a year lets DateTime
                    // handle the change of year.
                    DateTime startTime = Convert.ToDateTime(swTime + "-12-" + kssjd);
                    startTime = startTime.AddYears(-1);
                    dateFrom = DBTool.ToDateString(startTime,"yyy-MM-dd");
                }
                // The end is one year after the start, minus one day, so consecutive periods touch
                // without overlapping. With start day 10 and year Y the period runs from January
                // 10 of Y to January 9 of Y+1. Any dateTo passed in is overwritten.
                DateTime fromTime = Convert.ToDateTime(dateFrom);
                fromTime = fromTime.AddYears(1);
                dateTo = DBTool.ToDateString(fromTime.AddDays(-1),"yyy-MM-dd") + " 23:59:59";
            }
            else if (flag == "2")//月
            {
                // For a month, swTime holds year and month. A start day of 15 or less begins the
                // period in that month, and a later day begins it in the previous month. Example
                // with day 22 and month M: from the 22nd of M-1 to the 21st of M at 23:59:59.
                if (DBTool.ToInt(kssjd) <= 15)
                {
                    dateFrom = swTime + "-" + kssjd ;
                }
                else
                {
                    // AddMonths on the parsed date carries January back into December of the prior
                    // year.
                    DateTime startTime = Convert.ToDateTime(swTime + "-" + kssjd);
                    startTime = startTime.AddMonths(-1);
                    dateFrom = DBTool.ToDateString(startTime, "yyy-MM-dd");
                }
                // The end is one month after the start, minus one day. The time 23:59:59 makes
                // that last day inclusive under the <= comparisons below.
                DateTime fromTime = Convert.ToDateTime(dateFrom);
                fromTime = fromTime.AddMonths(1);
                dateTo = DBTool.ToDateString(fromTime.AddDays(-1),"yyy-MM-dd") + " 23:59:59";
            }

            else
            {
                // Any flag other than 0, 1 or 2 returns null rather than an empty list, so callers
                // must handle null with statusCode 1004 separately from a query failure.
                statusCode = "1004";
                errMsg = "EX1004 : 参数传输有误！";
                return null;
            }
            // Escaping runs after the period is built, so the DateTime parsing above sees
            // unescaped text, and before any value is concatenated into a quoted SQL literal.
            dateFrom = EscapeSqlText(dateFrom);
            dateTo = EscapeSqlText(dateTo);
            depart = EscapeSqlText(depart);
            caliber = EscapeSqlText(caliber);
            tubular = EscapeSqlText(tubular);
            // Each comma-separated entry in 维修方式 is split into its own row. spt_values rows of
            // type 'p' act as a list of positions, and a position is kept when the character
            // before it in ','+维修方式 is a comma. Example for 'A,B': positions 1 and 3 qualify.
            // Position 1 reads 'A,B,' up to the comma at 2, giving 'A'; position 3 reads up to the
            // comma at 4, giving 'B'. A record with two methods is therefore counted once under
            // each.
            var sql = @"select 维修,COUNT(*) as 次数 from
                                    (select substring(维修方式+',',number,charindex(',',维修方式+',',number)-number) as 维修
                                    from 供水管道维修过程表 ,master..spt_values s
                                    where type='p' and number>0 and substring(','+维修方式,number,1)=','
                                    and 维修方式 is not null and 维修方式 != ''";
            //按时间类型筛选
            if (!string.IsNullOrWhiteSpace(timeType))
            {
                // Only the three named time columns add a date filter; an empty or unrecognised
                // timeType leaves the dates unused and counts every record in the table.
                if (timeType.Equals("到场时间"))
                {
                    sql += string.Format(" and 到场时间 >= '{0}' and 到场时间 <= '{1}'", dateFrom, dateTo);
                }
                else if (timeType.Equals("维修时间"))
                {
                    sql += string.Format(" and 维修时间 >= '{0}' and 维修时间 <= '{1}'", dateFrom, dateTo);
                }
                else if (timeType.Equals("完工时间"))
                {
                    sql += string.Format(" and 完工时间 >= '{0}' and 完工时间 <= '{1}'", dateFrom, dateTo);
                }

            }
            //维修部门
            if (!string.IsNullOrWhiteSpace(depart))
            {
                // Department, caliber and material are exact matches, each applied only when
                // non-blank, and they combine with AND.
                sql += " and 维修部门 = '" + depart + "'";
            }
            //管段口径
            if (!string.IsNullOrWhiteSpace(caliber))
            {
                sql += " and 管段口径 = '" + caliber + "'";
            }
            //管段材质
            if (!string.IsNullOrWhiteSpace(tubular))
            {
                sql += " and 管段材质 = '" + tubular + "'";
            }
             // The closing parenthesis ends the derived table T opened in the base query, so this
             // must stay the last clause appended.
             sql +=  " ) T group by 维修";

            DataTable dt = DatabaseHelper.Instance.ExecuteDataTable(sql, out errMsg);
            // On a failed query the method still returns an empty list, not null, with statusCode
            // 1001 and the database message appended to the Chinese prefix.
            if (dt == null || errMsg != "")
            {
                statusCode = "1001";
                errMsg = "获取管道维修次数失败:" + errMsg;
                return dataList;
            }
            else
            {
                // count accumulates the per-method numbers for the trailing 合计 row. Because
                // entries are split, this total can exceed the number of repair records.
                int count = 0;
                TypeNumModel baseTypeNum = new TypeNumModel();

                for (int i = 0; i < dt.Rows.Count; i++)
                {
                    TypeNumModel baseTypeNum1 = new TypeNumModel();
                    // 序号 is 1-based in the order the query returns rows. The query has no ORDER
                    // BY, so the order of types is whatever the database yields.
                    baseTypeNum1.序号 = (i + 1).ToString();
                    baseTypeNum1.type =  dt.Rows[i]["维修"].ToString();
                    baseTypeNum1.num = Convert.ToInt32(dt.Rows[i]["次数"]);
                    count += baseTypeNum1.num;
                    dataList.Add(baseTypeNum1);

                }
                // The summary row has an empty 序号 and is always appended last, so even an empty
                // result yields one row with num 0.
                baseTypeNum.序号 = "";
                baseTypeNum.type = "合计";
                baseTypeNum.num = count;
                dataList.Add(baseTypeNum);
                return dataList;
            }
        }

        /// <summary>
        ///  统计查询阀门漏水原因数目
        /// </summary>
        public List<TypeNumModel> GetValveMaintenanceNumList(string swTime, string dateFrom, string dateTo, string flag, string timeType, string depart, string caliber, out string statusCode, out string errMsg)
        {
            statusCode = "0000";
            errMsg = "";
            List<TypeNumModel> dataList = new List<TypeNumModel>();
            // Period selection is the same as in GetPipeMaintenanceWayNumList: a dictionary start
            // day defaulting to 22, flags 0, 1 and 2, and null with 1004 for anything else.
            string kssjd = DBTool.ToString(WorkFlowSupport.getDataDictValue("查询统计起始日"));
            if (string.IsNullOrWhiteSpace(kssjd))
            {
                kssjd = "22";
            }
            if (flag == "1")
            {
                dateFrom = dateFrom.Trim() + " 00:00:00";
                dateTo = dateTo.Trim() + " 23:59:59";
            }
            else if (flag == "0")//年
            {
                if (DBTool.ToInt(kssjd) <= 15)
                {
                    dateFrom = swTime + "-01-" + kssjd; 
                }
                else
                {
                    DateTime startTime = Convert.ToDateTime(swTime + "-12-" + kssjd);
                    startTime = startTime.AddYears(-1);
                    dateFrom = DBTool.ToDateString(startTime,"yyy-MM-dd");
                }
                DateTime fromTime = Convert.ToDateTime(dateFrom);
                fromTime = fromTime.AddYears(1);
                dateTo = DBTool.ToDateString(fromTime.AddDays(-1),"yyy-MM-dd") + " 23:59:59";
            }
            else if (flag == "2")//月
            {
                
                if (DBTool.ToInt(kssjd) <= 15)
                {
                    dateFrom = swTime + "-" + kssjd;
                }
                else
                {
                    DateTime startTime = Convert.ToDateTime(swTime + "-" + kssjd);
                    startTime = startTime.AddMonths(-1);
                    dateFrom = DBTool.ToDateString(startTime, "yyy-MM-dd");
                }
                DateTime fromTime = Convert.ToDateTime(dateFrom);
                fromTime = fromTime.AddMonths(1);
                dateTo = DBTool.ToDateString(fromTime.AddDays(-1),"yyy-MM-dd") + " 23:59:59";
            }

            else
            {
                statusCode = "1004";
                errMsg = "EX1004 : 参数传输有误！";
                return null;
            }
            dateFrom = EscapeSqlText(dateFrom);
            dateTo = EscapeSqlText(dateTo);
            depart = EscapeSqlText(depart);
            // Unlike the pipe query, each valve record has a single 造成原因, so rows are grouped
            // directly and blank causes are excluded.
            var sql = @"select 造成原因, COUNT(*) as 次数 from  阀门维修过程表 where 造成原因 is not null and 造成原因 != ''";
            //按时间类型筛选
            if (!string.IsNullOrWhiteSpace(timeType))
            {
                // Only 到场时间 and 维修时间 are accepted here; any other timeType, including 完工时间,
                // applies no date filter.
                if (timeType.Equals("到场时间"))
                {
                    sql += string.Format(" and 到场时间 >= '{0}' and 到场时间 <= '{1}'", dateFrom, dateTo);
                }
                else if (timeType.Equals("维修时间"))
                {
                    sql += string.Format(" and 维修时间 >= '{0}' and 维修时间 <= '{1}'", dateFrom, dateTo);
                }

            }
            //处理部门
            if (!string.IsNullOrWhiteSpace(depart))
            {
                sql += " and 处理部门 = '" + depart + "'";
            }
            //换阀口径
            if (!string.IsNullOrWhiteSpace(caliber))
            {
                // caliber selects a numeric band of 换阀口径 rather than an exact match. DN80以下 keeps
                // sizes below 80 and DN80以上 keeps 80 and above, so a size of exactly 80 falls in
                // the second band; other values add no filter. caliber is only compared, never
                // inserted, so it is not escaped.
                if (caliber.Equals("DN80以下"))
                {
                    sql += " and 换阀口径 < 80 ";
                }
                else if (caliber.Equals("DN80以上"))
                {
                    sql += " and 换阀口径 >= 80";
                }
            }

            // group by is appended after all filters because every WHERE condition must come
            // before it.
            sql += " group by 造成原因 ";

            DataTable dt = DatabaseHelper.Instance.ExecuteDataTable(sql, out errMsg);
            if (dt == null || errMsg != "")
            {
                statusCode = "1001";
                errMsg = "获取阀门漏水原因次数失败:" + errMsg;
                return dataList;
            }
            else
            {
                // Rows map to TypeNumModel the same way as in the pipe method, with a trailing 合计
                // row summing the cause counts.
                int count = 0;
                TypeNumModel baseTypeNum = new TypeNumModel();

                for (int i = 0; i < dt.Rows.Count; i++)
                {
                    TypeNumModel baseTypeNum1 = new TypeNumModel();
                    baseTypeNum1.序号 = (i + 1).ToString();
                    baseTypeNum1.type =  dt.Rows[i]["造成原因"].ToString();
                    baseTypeNum1.num = Convert.ToInt32(dt.Rows[i]["次数"]);
                    count += baseTypeNum1.num;
                    dataList.Add(baseTypeNum1);

                }
                baseTypeNum.序号 = "";
                baseTypeNum.type = "合计";
                baseTypeNum.num = count;
                dataList.Add(baseTypeNum);
                return dataList;
            }
        }

        /// <summary>
        ///  统计查询水压处理方式数目
        /// </summary>
        public List<TypeNumModel> GetWaterGageMaintenanceWayNumList(string swTime, string dateFrom, string dateTo, string flag, string timeType, string depart, out string statusCode, out string errMsg)
        {
            statusCode = "0000";
            errMsg = "";
            List<TypeNumModel> dataList = new List<TypeNumModel>();
            // Period handling repeats the shared pattern: the start day comes from the dictionary
            // or defaults to 22, followed by a custom, yearly or monthly range.
            string kssjd = DBTool.ToString(WorkFlowSupport.getDataDictValue("查询统计起始日"));
            if (string.IsNullOrWhiteSpace(kssjd))
            {
                kssjd = "22";
            }
            if (flag == "1")
            {
                dateFrom = dateFrom.Trim() + " 00:00:00";
                dateTo = dateTo.Trim() + " 23:59:59";
            }
            else if (flag == "0")//年
            {
                if (DBTool.ToInt(kssjd) <= 15)
                {
                    dateFrom = swTime + "-01-" + kssjd; 
                }
                else
                {
                    DateTime startTime = Convert.ToDateTime(swTime + "-12-" + kssjd);
                    startTime = startTime.AddYears(-1);
                    dateFrom = DBTool.ToDateString(startTime,"yyy-MM-dd");
                }
                DateTime fromTime = Convert.ToDateTime(dateFrom);
                fromTime = fromTime.AddYears(1);
                dateTo = DBTool.ToDateString(fromTime.AddDays(-1),"yyy-MM-dd") + " 23:59:59";
            }
            else if (flag == "2")//月
            {
                if (DBTool.ToInt(kssjd) <= 15)
                {
                    dateFrom = swTime + "-" + kssjd;
                }
                else
                {
                    DateTime startTime = Convert.ToDateTime(swTime + "-" + kssjd);
                    startTime = startTime.AddMonths(-1);
                    dateFrom = DBTool.ToDateString(startTime, "yyy-MM-dd");
                }
                DateTime fromTime = Convert.ToDateTime(dateFrom);
                fromTime = fromTime.AddMonths(1);
                dateTo = DBTool.ToDateString(fromTime.AddDays(-1),"yyy-MM-dd") + " 23:59:59";
            }

            else
            {
                statusCode = "1004";
                errMsg = "EX1004 : 参数传输有误！";
                return null;
            }
            dateFrom = EscapeSqlText(dateFrom);
            dateTo = EscapeSqlText(dateTo);
            depart = EscapeSqlText(depart);
            // Records with a blank 处理方式 are left out, so the 合计 row counts only records that have
            // a method.
            var sql = @"select 处理方式, COUNT(*) as 次数 from  水压处理过程表 where 处理方式 is not null and 处理方式 != ''";
            //按时间类型筛选
            if (!string.IsNullOrWhiteSpace(timeType))
            {
                // The accepted time columns here are 到场时间 and 处理时间; anything else counts the whole
                // table.
                if (timeType.Equals("到场时间"))
                {
                    sql += string.Format(" and 到场时间 >= '{0}' and 到场时间 <= '{1}'", dateFrom, dateTo);
                }
                else if (timeType.Equals("处理时间"))
                {
                    sql += string.Format(" and 处理时间 >= '{0}' and 处理时间 <= '{1}'", dateFrom, dateTo);
                }
            
            }
            //处理部门
            if (!string.IsNullOrWhiteSpace(depart))
            {
                sql += " and 处理部门 = '" + depart + "'";
            }

            sql += " group by 处理方式 ";
            DataTable dt = DatabaseHelper.Instance.ExecuteDataTable(sql, out errMsg);
            if (dt == null || errMsg != "")
            {
                statusCode = "1001";
                errMsg = "获取阀门漏水原因次数失败:" + errMsg;
                return dataList;
            }
            else
            {
                // Failure and success paths mirror the other two counting methods: an empty list
                // with 1001, or one row per method plus 合计.
                int count = 0;
                TypeNumModel baseTypeNum = new TypeNumModel();

                for (int i = 0; i < dt.Rows.Count; i++)
                {
                    TypeNumModel baseTypeNum1 = new TypeNumModel();
                    baseTypeNum1.序号 = (i + 1).ToString();
                    baseTypeNum1.type =  dt.Rows[i]["处理方式"].ToString();
                    baseTypeNum1.num = Convert.ToInt32(dt.Rows[i]["次数"]);
                    count += baseTypeNum1.num;
                    dataList.Add(baseTypeNum1);

                }
                baseTypeNum.序号 = "";
                baseTypeNum.type = "合计";
                baseTypeNum.num = count;
                dataList.Add(baseTypeNum);
                return dataList;
            }
        }


        /// <summary>
        /// 统计巡检设备养护/保养次数
        /// </summary>
        public List<DeviceMaintenanceTypeModel> GetDeviceMaintenanceTypeNum(string swTime, string dateFrom, string dateTo, string flag, string userName,out string statusCode, out string errMsg)
        {

            statusCode = "0000";
            errMsg = "";
            List<DeviceMaintenanceTypeModel> dataList = new List<DeviceMaintenanceTypeModel>();
            // The period logic matches the other methods. Here, though, dateFrom and dateTo bound
            // 反馈时间 in every branch of the query below, so this report always filters by date
            // whatever the caller passes.
            string kssjd = DBTool.ToString(WorkFlowSupport.getDataDictValue("查询统计起始日"));
            if (string.IsNullOrWhiteSpace(kssjd))
            {
                kssjd = "22";
            }
            if (flag == "1")
            {
                dateFrom = dateFrom.Trim() + " 00:00:00";
                dateTo = dateTo.Trim() + " 23:59:59";
            }
            else if (flag == "0")//年
            {
                if (DBTool.ToInt(kssjd) <= 15)
                {
                    dateFrom = swTime + "-01-" + kssjd; 
                }
                else
                {
                    DateTime startTime = Convert.ToDateTime(swTime + "-12-" + kssjd);
                    startTime = startTime.AddYears(-1);
                    dateFrom = DBTool.ToDateString(startTime,"yyy-MM-dd");
                }
                DateTime fromTime = Convert.ToDateTime(dateFrom);
                fromTime = fromTime.AddYears(1);
                dateTo = DBTool.ToDateString(fromTime.AddDays(-1),"yyy-MM-dd") + " 23:59:59";
            }
            else if (flag == "2")//月
            {
                if (DBTool.ToInt(kssjd) <= 15)
                {
                    dateFrom = swTime + "-" + kssjd; 
                }
                else
                {
                    DateTime startTime = Convert.ToDateTime(swTime + "-" + kssjd);
                    startTime = startTime.AddMonths(-1);
                    dateFrom = DBTool.ToDateString(startTime, "yyy-MM-dd");
                }
                DateTime fromTime = Convert.ToDateTime(dateFrom);
                fromTime = fromTime.AddMonths(1);
                dateTo = DBTool.ToDateString(fromTime.AddDays(-1),"yyy-MM-dd") + " 23:59:59";
            }

            else
            {
                statusCode = "1004";
                errMsg = "EX1004 : 参数传输有误！";
                return null;
            }
            dateFrom = EscapeSqlText(dateFrom);
            dateTo = EscapeSqlText(dateTo);
            userName = EscapeSqlText(userName);
            // The report is one query of UNION-ed single-row selects, each with a constant label,
            // its count and a sort letter from a to r. The letters keep the rows in a fixed order
            // through the final ORDER BY. They also make every row distinct, so UNION drops
            // nothing even when two counts are equal.
            var sql = string.Format("select '蝶阀养护' as 养护类型,count(*) as 数目,'a' as 顺序 from 巡检蝶阀养护记录表 where 反馈时间 >= '{0}' and 反馈时间 <= '{1}'", dateFrom, dateTo);
            // The optional 反馈人 filter has to be appended right after each select's own WHERE
            // clause, before the next UNION is added, because each branch filters independently.
            if (!string.IsNullOrWhiteSpace(userName))
            {
                sql += " and 反馈人 = '" + userName + "'";
            }
            // Gate, air and mud valve upkeep come from the same table and are told apart by the
            // GIS图层 layer name.
            sql += string.Format(" union select '闸阀养护' as 养护类型,count(*) as 数目,'b' as 顺序 from 巡检闸阀养护记录表 where 反馈时间 >= '{0}' and 反馈时间 <= '{1}' and GIS图层='供水管网_闸阀'", dateFrom, dateTo);
            if (!string.IsNullOrWhiteSpace(userName))
            {
                sql += " and 反馈人 = '" + userName + "'";
            }
            sql += string.Format(" union select '排气阀养护' as 养护类型,count(*) as 数目,'c' as 顺序 from 巡检闸阀养护记录表 where 反馈时间 >= '{0}' and 反馈时间 <= '{1}' and GIS图层='供水管网_排气阀'", dateFrom, dateTo);
            if (!string.IsNullOrWhiteSpace(userName))
            {
                sql += " and 反馈人 = '" + userName + "'";
            }
            sql += string.Format(" union select '排泥阀养护' as 养护类型,count(*) as 数目,'d' as 顺序 from 巡检闸阀养护记录表 where 反馈时间 >= '{0}' and 反馈时间 <= '{1}' and GIS图层='供水管网_排泥阀'", dateFrom, dateTo);
            if (!string.IsNullOrWhiteSpace(userName))
            {
                sql += " and 反馈人 = '" + userName + "'";
            }
            // The valve-upkeep total sums two counts inside derived table T: the butterfly table
            // and the whole gate-valve table without a layer filter. UNION ALL is needed inside T
            // because with UNION two equal counts would collapse into one row and the sum would be
            // halved.
            sql += string.Format(" union select '阀门养护合计' as 养护类型,sum(数目) as 数目,'e' as 顺序 from (select count(*) as 数目 from 巡检蝶阀养护记录表 where 反馈时间 >= '{0}' and 反馈时间 <= '{1}'", dateFrom, dateTo);
            if (!string.IsNullOrWhiteSpace(userName))
            {
                sql += " and 反馈人 = '" + userName + "'";
            }
            sql += string.Format(" union all select count(*) as 数目 from 巡检闸阀养护记录表 where 反馈时间 >= '{0}' and 反馈时间 <= '{1}'", dateFrom, dateTo);
            if (!string.IsNullOrWhiteSpace(userName))
            {
                sql += " and 反馈人 = '" + userName + "'";
            }
            // The leading ') T' closes the total's derived table before the next UNION branch
            // starts.
            sql += string.Format(") T union select '蝶阀井清理' as 养护类型,count(*) as 数目,'f' as 顺序 from 巡检阀门井清理记录表 where 反馈时间 >= '{0}' and 反馈时间 <= '{1}' and GIS图层='供水管网_蝶阀'", dateFrom, dateTo);
            if (!string.IsNullOrWhiteSpace(userName))
            {
                sql += " and 反馈人 = '" + userName + "'";
            }
            sql += string.Format(" union select '闸阀井清理' as 养护类型,count(*) as 数目,'g' as 顺序 from 巡检阀门井清理记录表 where 反馈时间 >= '{0}' and 反馈时间 <= '{1}' and GIS图层='供水管网_闸阀'", dateFrom, dateTo);
            if (!string.IsNullOrWhiteSpace(userName))
            {
                sql += " and 反馈人 = '" + userName + "'";
            }
            sql += string.Format(" union select '排气阀井清理' as 养护类型,count(*) as 数目,'h' as 顺序 from 巡检阀门井清理记录表 where 反馈时间 >= '{0}' and 反馈时间 <= '{1}' and GIS图层='供水管网_排气阀'", dateFrom, dateTo);
            if (!string.IsNullOrWhiteSpace(userName))
            {
                sql += " and 反馈人 = '" + userName + "'";
            }
            sql += string.Format(" union select '排泥阀井清理' as 养护类型,count(*) as 数目,'i' as 顺序 from 巡检阀门井清理记录表 where 反馈时间 >= '{0}' and 反馈时间 <= '{1}' and GIS图层='供水管网_排泥阀'", dateFrom, dateTo);
            if (!string.IsNullOrWhiteSpace(userName))
            {
                sql += " and 反馈人 = '" + userName + "'";
            }
            sql += string.Format(" union select '检修井清理' as 养护类型,count(*) as 数目,'j' as 顺序 from 巡检阀门井清理记录表 where 反馈时间 >= '{0}' and 反馈时间 <= '{1}' and GIS图层='供水管网_管井'", dateFrom, dateTo);
            if (!string.IsNullOrWhiteSpace(userName))
            {
                sql += " and 反馈人 = '" + userName + "'";
            }
            // The cleaning total counts every row of the cleaning table in the period regardless
            // of layer, so it can include layers not listed in the rows above.
            sql += string.Format(" union select '井清理合计' as 养护类型,count(*) as 数目,'k' as 顺序 from 巡检阀门井清理记录表 where 反馈时间 >= '{0}' and 反馈时间 <= '{1}'", dateFrom, dateTo);
            if (!string.IsNullOrWhiteSpace(userName))
            {
                sql += " and 反馈人 = '" + userName + "'";
            }
            // Patrol rows come from two tables filtered by layer. Valve-well patrols cover gate,
            // butterfly and inspection wells, and the air-valve patrol table covers air and mud
            // valves.
            sql += string.Format(" union select '闸阀井巡查' as 养护类型,count(*) as 数目,'l' as 顺序 from 巡检阀门井巡查记录表 where 反馈时间 >= '{0}' and 反馈时间 <= '{1}' and GIS图层= '供水管网_闸阀'", dateFrom, dateTo);
            if (!string.IsNullOrWhiteSpace(userName))
            {
                sql += " and 反馈人 = '" + userName + "'";
            }
            sql += string.Format(" union select '蝶阀井巡查' as 养护类型,count(*) as 数目,'m' as 顺序 from 巡检阀门井巡查记录表 where 反馈时间 >= '{0}' and 反馈时间 <= '{1}' and GIS图层= '供水管网_蝶阀'", dateFrom, dateTo);
            if (!string.IsNullOrWhiteSpace(userName))
            {
                sql += " and 反馈人 = '" + userName + "'";
            }
            sql += string.Format(" union select '检修井巡查' as 养护类型,count(*) as 数目,'n' as 顺序 from 巡检阀门井巡查记录表 where 反馈时间 >= '{0}' and 反馈时间 <= '{1}' and GIS图层= '供水管网_管井'", dateFrom, dateTo);
            if (!string.IsNullOrWhiteSpace(userName))
            {
                sql += " and 反馈人 = '" + userName + "'";
            }
            sql += string.Format(" union select '排气阀巡查' as 养护类型,count(*) as 数目,'o' as 顺序 from 巡检排气阀巡查记录表 where 反馈时间 >= '{0}' and 反馈时间 <= '{1}' and GIS图层= '供水管网_排气阀'", dateFrom, dateTo);
            if (!string.IsNullOrWhiteSpace(userName))
            {
                sql += " and 反馈人 = '" + userName + "'";
            }
            sql += string.Format(" union select '排泥阀巡查' as 养护类型,count(*) as 数目,'p' as 顺序 from 巡检排气阀巡查记录表 where 反馈时间 >= '{0}' and 反馈时间 <= '{1}' and GIS图层= '供水管网_排泥阀'", dateFrom, dateTo);
            if (!string.IsNullOrWhiteSpace(userName))
            {
                sql += " and 反馈人 = '" + userName + "'";
            }
            // The patrol total again sums two unfiltered table counts through a derived table,
            // using UNION ALL for the same reason as the valve total.
            sql += string.Format(" union select '巡查合计' as 养护类型,sum(数目) as 数目,'q' as 顺序 from (select count(*) as 数目 from 巡检阀门井巡查记录表 where 反馈时间 >= '{0}' and 反馈时间 <= '{1}'", dateFrom, dateTo);
            if (!string.IsNullOrWhiteSpace(userName))
            {
                sql += " and 反馈人 = '" + userName + "'";
            }
            sql += string.Format(" union all select count(*) as 数目 from 巡检排气阀巡查记录表 where 反馈时间 >= '{0}' and 反馈时间 <= '{1}'", dateFrom, dateTo);
            if (!string.IsNullOrWhiteSpace(userName))
            {
                sql += " and 反馈人 = '" + userName + "'";
            }
            // Hydrant upkeep counts all records in the hydrant table for the period, with no layer
            // filter.
            sql += string.Format(") T union select '消防栓养护' as 养护类型,count(*) as 数目,'r' as 顺序 from 巡检消防栓记录表 where 反馈时间 >= '{0}' and 反馈时间 <= '{1}' ", dateFrom, dateTo);
            if (!string.IsNullOrWhiteSpace(userName))
            {
                sql += " and 反馈人 = '" + userName + "'";
            }
            // Sorting by the 顺序 letter fixes the row order of the report; the letter column itself
            // is read into no model field.
            sql +="order by 顺序";
            DataTable dt = DatabaseHelper.Instance.ExecuteDataTable(sql, out errMsg);
            // A failed query returns an empty list with statusCode 1001, as in the counting
            // methods.
            if (dt == null || errMsg != "")
            {
                statusCode = "1001";
                errMsg = "获取设备巡检养护类型数目失败:" + errMsg;
                return dataList;
            }
            else
            {

                // Each result row becomes one DeviceMaintenanceTypeModel. Totals are already rows
                // in the result, so nothing is summed here, and values are read through DBTool
                // conversions.
                for (int i = 0; i < dt.Rows.Count; i++)
                {
                    DeviceMaintenanceTypeModel dearMaintenanceType = new DeviceMaintenanceTypeModel();
                    dearMaintenanceType.养护类型 = DBTool.ToString(dt.Rows[i]["养护类型"]);
                    dearMaintenanceType.数目 = DBTool.ToInt(dt.Rows[i]["数目"]);
                    dataList.Add(dearMaintenanceType);
                }
                return dataList;
            }


        }

        /// <summary>
        /// 转义SQL字符串中的单引号
        /// </summary>
        private static string EscapeSqlText(string value)
        {
            // Doubling each single quote lets a value sit inside a '...' SQL literal without
            // closing it; for example, a'b becomes a''b. null is returned unchanged, so the
            // IsNullOrWhiteSpace checks that follow still skip it.
            return value == null ? null : value.Replace("'", "''");
        }

   }

}
