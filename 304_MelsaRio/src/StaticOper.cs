/*
 * Builds SQL queries over repair work orders, patrol reports and hotline events and runs them
 * through the shared DatabaseHelper instance. Results come back as JSON strings, an exported
 * spreadsheet reference, or HotlineCase objects. The static report methods all follow one pattern:
 * build the SQL text, execute it into a DataTable, convert the table, and wrap the single result
 * in a list, reporting success or failure through the statusCode and errMsg out parameters. The
 * hotline case methods share one query builder, getHotlineCaseInfo, so paged listing and full
 * export filter identically. Free-text inputs are embedded in the SQL text after the two escape
 * helpers double quotes or brackets.
 */
using System;
using System.Collections.Generic;
using System.Data;
using Newtonsoft.Json;
using Robot;
using CityServer.Lawer;

namespace MelsaRio
{
    /// <summary>
    /// The report methods are static and keep no state; the hotline case methods are instance
    /// methods but read no fields either.
    /// </summary>
    public class StaticOper
    {

        
        /// <summary>
        /// Returns the full repair record report query, filtered by date only when both bounds are
        /// non-empty; otherwise the WHERE clause is just 1=1 and every work order is returned.
        /// </summary>
        private static string GetRepairRecordStaticsSql(string dateFrom, string dateTo)
        {
            var timeWhere = "";
            //时间检索区间
            if (!string.IsNullOrEmpty(dateFrom) && !string.IsNullOrEmpty(dateTo))
            {
                // A string that fails to parse leaves the matching value at DateTime.MinValue,
                // because TryParse always writes its out argument.
                var dateFromInfo = DateTime.Now;
                var dateToInfo = DateTime.Now;
                DateTime.TryParse(dateFrom, out dateFromInfo);
                DateTime.TryParse(dateTo, out dateToInfo);
                //将检索到的日期+1
                dateToInfo = dateToInfo.AddDays(1);
                // After the one-day shift the upper bound is exclusive, so passing the same day as
                // both bounds covers that whole day, from its midnight up to the next midnight.
                // The values come from DateTime.ToString in the current culture rather than from
                // the caller's text, so no escaping is applied here.
                timeWhere = string.Format(" and t1.抢修日期 >='{0}' and t1.抢修日期<'{1}'", dateFromInfo.ToString(), dateToInfo.ToString());
            }
            // The left joins keep work orders that have no flow-status or hotline row, and their
            // 热线编号 then comes back empty. Several output columns join a normal field and its
            // special counterpart with a comma. Rows are ordered newest first by repair date.
            var sql = string.Format(@"SELECT t1.工单编号,

                               抢修日期,

                               天气,

                               气温,

                               抢修地址,

                               接报内容 + ',' + 特殊接报内容             AS 接报内容,

                               抢修位置 + ',' + 特殊抢修位置             AS 抢修位置,

                               GPS定位,

                               片管员,

                               片管员到达现场时间,

                               其他人员,

                               抢修队现场负责人,

                               人数,

                               到达现场时间,

                               抢修车数量,

                               抢修车到达时间,

                               凿岩机数量,

                               凿岩机到达时间,

                               挖土机数量,

                               挖土机到达时间,

                               吊车数量,

                               吊车到达时间,

                               其他机械设备和到达时间,

                               Rs抢修工具配备情况                      AS 抢修工具配备情况,

                               开始关闭第一只阀门的时间,

                               完成关闭最后一只阀门的时间,

                               关闭阀门数量,

                               开始开启第一只阀门的时间,

                               完成开启所有被关闭阀门的时间,

                               开启阀门数量,

                               T1.口径,

                               材料,

                               埋深,

                               问题诊断 + ',' + 特殊问题诊断             AS 问题诊断,

                               施工方法,

                               开始开挖时间,

                               开始维修时间,

                               完成维修时间,

                               完成养护时间,

                               开始回填时间,

                               回填结束时间,

                               现场安全防护 + ',' + 特殊现场安全防护         AS 现场安全防护,

                               安全帽,

                               安全鞋,

                               反光马甲,

                               管道冲洗第一阶段开始时间,

                               管道冲洗第一阶段结束时间,

                               管道冲洗第一阶段操作 + ',' + 管道冲洗第一阶段特殊操作 as 管道冲洗第一阶段操作,

                               管段冲洗第一阶段数量,

                               管段冲洗第一阶段口径,

                               管段冲洗第一阶段浊度,

                               管道冲洗第二阶段开始时间,

                               管道冲洗第二阶段结束时间,

                               管道冲洗第二阶段操作,

                               管道冲洗第二阶段特殊操作,

                               管段冲洗第二阶段数量,

                               管段冲洗第二阶段口径,

                               管段冲洗第二阶段浊度,

                               管道冲洗第三阶段开始时间,

                               管道冲洗第三阶段结束时间,

                               管道冲洗第三阶段操作 + ',' + 管道冲洗第三阶段特殊操作 AS 管道冲洗第三阶段操作,

                               管段冲洗第三阶段数量,

                               管段冲洗第三阶段口径,

                               管段冲洗第三阶段浊度,

                               爆管漏失水量估算,

                               爆管冲洗水量估算,

                               送水车,

                               消防栓供水,

                               消防车送水,

                               桶装纯净水,

                               袋装纯净水,

                               特殊应急服务,

                               汇总送水量,

                               现场示意图,

                               填表人,

                               t3.热线编号

                        FROM   常州供水工单表 t1

                               LEFT JOIN 工单流程状态表 t2

                                 ON t2.工单编号 = t1.工单编号

                               LEFT JOIN 热线上报事件表 t3

                                 ON t3.事件编号 = t2.事件编号

                        WHERE 1=1 {0}

                        ORDER  BY t1.抢修日期 DESC ",timeWhere);

            return sql;


        }

        /// <summary>
        /// Doubles every single quote so the value stays inside a quoted SQL literal, e.g. a'b
        /// becomes a''b; null yields an empty string, which gives an empty literal.
        /// </summary>
        private static string EscapeSql(string value)
        {
            return value == null ? string.Empty : value.Replace("'", "''");
        }

        /// <summary>
        /// Doubles every closing bracket so the value stays inside a [name] identifier, e.g. a]b
        /// becomes a]]b; null yields an empty string.
        /// </summary>
        private static string EscapeIdentifier(string value)
        {
            return value == null ? string.Empty : value.Replace("]", "]]");
        }

        /// <summary>
        /// Runs the repair record query and writes the table to a spreadsheet through ExportOper.
        /// On success it returns a one-element list holding the export's result. On any failure the
        /// list is empty, statusCode is "0001" and errMsg holds the exception message.
        /// </summary>
        public static List<string> GetRepairRecordStaticsListExport(string dateFrom, string dateTo, out string statusCode, out string errMsg)
        {
            // Created before the try so the catch block can return it, still empty.
            var rsList = new List<string>();
            try
            {
                statusCode = "0000";
                errMsg = string.Empty;
                var erMsg = "";
                var sql = GetRepairRecordStaticsSql(dateFrom, dateTo);
                // ExecuteDataTable signals failure by returning null and leaving the reason in
                // erMsg, which is thrown so the catch below reports it.
                var dataTable = DatabaseHelper.Instance.ExecuteDataTable(sql, ref erMsg);
                if (dataTable == null)
                {
                    throw new Exception(erMsg);
                }

                // Export2Excel overwrites statusCode and errMsg with its own values. A blank
                // return counts as failure, and its errMsg becomes the exception message.
                var fileExport=ExportOper.Export2Excel(dataTable,"抢修记录报表", @"\BufFile\OutFiles\DownLoadFiles\PDA升级", out statusCode, out errMsg);
                if(string.IsNullOrWhiteSpace(fileExport)){
                    throw new Exception(errMsg);
                }
                rsList.Add(fileExport);

                return rsList;
            }
            catch (Exception ex)
            {
                // Every failure path, including the database and export errors thrown above, ends
                // here, so callers check for "0001" and an empty list.
                statusCode = "0001";
                errMsg = ex.Message;
                return rsList;
            }
        }

        /// <summary>
        /// Runs the same query as the export, but returns the DataTable as a single JSON string
        /// instead of writing a file.
        /// </summary>
        public static List<string> GetRepairRecordStaticsList(string dateFrom, string dateTo, out string statusCode, out string errMsg)
        {
            var rsList = new List<string>();
            try
            {
                statusCode = "0000";
                errMsg = string.Empty;
                var erMsg ="";
                var sql = GetRepairRecordStaticsSql(dateFrom, dateTo);
                var dataTable = DatabaseHelper.Instance.ExecuteDataTable(sql,ref erMsg);
                if (dataTable == null)
                {
                    throw new Exception(erMsg);
                    
                }
                // Newtonsoft serializes a DataTable as a JSON array with one object per row, keyed
                // by column name, so the Chinese column aliases become the JSON property names.
                var jsonStr = JsonConvert.SerializeObject(dataTable);
                rsList.Add(jsonStr);

                return rsList;
            }
            catch (Exception ex)
            {
                statusCode = "0001";
                errMsg = ex.Message;
                return rsList;
            }
        }

        /// <summary>
        /// Counts patrol reports per event, skipping null or empty event names, optionally limited
        /// to a report-time range.
        /// </summary>
        public static List<string> GetPatrolReportEventList(string dateFrom, string dateTo, out string statusCode, out string errMsg)
        {
            var rsList = new List<string>();
            try
            {
                statusCode = "0000";
                errMsg = string.Empty;
                var strsql = @"select 事件, count(*) as 数量 from  巡检上报事件表 where 事件 is not null and 事件 <> '' ";
                //增加检索条件
                if (!string.IsNullOrWhiteSpace(dateFrom) && !string.IsNullOrWhiteSpace(dateTo))
                {
                    // BETWEEN includes both bounds and the strings are passed through as typed.
                    // Unlike the repair report, no day is added to the upper bound.
                    strsql += string.Format(" and 上报时间 between '{0}' and '{1}'", EscapeSql(dateFrom), EscapeSql(dateTo));
                }
                strsql += " group by 事件";
                // errMsg is the out parameter itself, already set to empty above, so any text the
                // helper writes into it marks the query as failed.
                var dataTable = DatabaseHelper.Instance.ExecuteDataTable(strsql, ref errMsg);
                // On failure the database's own message is replaced by a fixed not-found text, so
                // the helper's detail does not reach the caller.
                if (dataTable == null || errMsg != "")
                {
                    throw new Exception("查询不到相应数据！");
                }
                var jsonStr = JsonConvert.SerializeObject(dataTable);
                rsList.Add(jsonStr);

                return rsList;
            }
            catch (Exception ex)
            {
                statusCode = "0001";
                errMsg = ex.Message;
                return rsList;
            }
        }

        /// <summary>
        /// Counts hotline reports per complaint type. It uses the same optional inclusive range on
        /// the occurrence date and skips null or empty types.
        /// </summary>
        public static List<string> GetHotlineEventTypeList(string dateFrom, string dateTo, out string statusCode, out string errMsg)
        {
            var rsList = new List<string>();
            try
            {
                statusCode = "0000";
                errMsg = string.Empty;
                var strsql = @"select 反映类型,COUNT(*) as 数量 from LORVAREN_常州供水事件上报表 where  反映类型 is not null and 反映类型 <> '' ";
                //增加检索条件
                if (!string.IsNullOrWhiteSpace(dateFrom) && !string.IsNullOrWhiteSpace(dateTo))
                {
                    strsql += string.Format(" and 发生日期 between '{0}' and '{1}'", EscapeSql(dateFrom), EscapeSql(dateTo));
                }
                strsql += " group by 反映类型";
                var dataTable = DatabaseHelper.Instance.ExecuteDataTable(strsql, ref errMsg);
                if (dataTable == null || errMsg != "")
                {
                    throw new Exception("查询不到相应数据！");
                }
                var jsonStr = JsonConvert.SerializeObject(dataTable);
                rsList.Add(jsonStr);

                return rsList;
            }
            catch (Exception ex)
            {
                statusCode = "0001";
                errMsg = ex.Message;
                return rsList;
            }
        }

        /// <summary>
        /// Counts hotline reports per region; it has the same shape as the type count and differs
        /// only in the grouped column.
        /// </summary>
        public static List<string> GetHotlineEventByAreaList(string dateFrom, string dateTo, out string statusCode, out string errMsg)
        {
            var rsList = new List<string>();
            try
            {
                statusCode = "0000";
                errMsg = string.Empty;
                var strsql = @"select 区域,COUNT(*) as 数量  FROM LORVAREN_常州供水事件上报表 where 区域 is not null and 区域 <> '' ";
                //增加检索条件
                if (!string.IsNullOrWhiteSpace(dateFrom) && !string.IsNullOrWhiteSpace(dateTo))
                {
                    strsql += string.Format(" and 发生日期 between '{0}' and '{1}'", EscapeSql(dateFrom), EscapeSql(dateTo));
                }
                strsql += " group by 区域";
                var dataTable = DatabaseHelper.Instance.ExecuteDataTable(strsql, ref errMsg);
                if (dataTable == null || errMsg != "")
                {
                    throw new Exception("查询不到相应数据！");
                }
                var jsonStr = JsonConvert.SerializeObject(dataTable);
                rsList.Add(jsonStr);

                return rsList;
            }
            catch (Exception ex)
            {
                statusCode = "0001";
                errMsg = ex.Message;
                return rsList;
            }
        }

        /// <summary>
        /// Returns one page of hotline cases plus the total match count. On a query failure it
        /// returns null with statusCode "1004" rather than an empty list.
        /// </summary>
        public List<HotlineCase> GetHotlineCaseList(int pageSize, int pageIndex, string sortFields, string direction,
            string timeType,string dateFrom, string dateTo, string keyInfo, out int totalNum,out string statusCode, out string errMsg)
        {
            totalNum = 0;
            statusCode = "0000";
            errMsg = string.Empty;
            var list = new List<HotlineCase>();
            var strWhere = getHotlineCaseInfo(timeType,dateFrom, dateTo, keyInfo);
            
            // The count runs on the unpaged SELECT, so totalNum covers all matches whatever page
            // is requested.
            totalNum = DatabaseHelper.Instance.GetRecordCount(strWhere, out errMsg);

            // Paging applies only when size and index are both positive and a sort field is given;
            // otherwise the whole unpaged result is loaded.
            if (pageSize > 0 && pageIndex > 0 && !string.IsNullOrWhiteSpace(sortFields))
            {
                // For pageSize 20 and pageIndex 3 this gives startRecord 41 and endRecord 61. How
                // the end bound is treated is up to GetPagedQuerySql2, and only the exact
                // lowercase "desc" passes true as its descending flag.
                var startRecord = pageSize * (pageIndex - 1) + 1;
                var endRecord = pageSize * pageIndex + 1;
                strWhere = DatabaseHelper.Instance.Oper.GetPagedQuerySql2(strWhere, sortFields, startRecord, endRecord,direction=="desc");
            }
            var dataTable = DatabaseHelper.Instance.ExecuteDataTable(strWhere, ref errMsg);
            // A non-empty errMsg counts as failure even when a table was returned.
            if (dataTable == null || errMsg != string.Empty)
            {
                statusCode = "1004";
                errMsg = string.Format("查询数据库失败{0}", errMsg);
                return null;
            }

            // Each row is mapped by column name. ToString on a DBNull field gives an empty string,
            // so values missing from the left joins come back as "" rather than null.
            foreach (DataRow t in dataTable.Rows)
            {
                var hotlineCase = new HotlineCase();
                hotlineCase.ID = DBTool.ToInt(t["ID"]);
                hotlineCase.AcceptRemark = t["受理备注"].ToString();
                hotlineCase.Area = t["片区"].ToString();
                hotlineCase.AssignLeader = t["分派片管"].ToString();
                hotlineCase.Caliber = t["口径"].ToString();
                hotlineCase.CaseNo = t["工单编号"].ToString();
                hotlineCase.DealRemark = t["处理备注"].ToString();
                hotlineCase.HotlineCode = t["热线编号"].ToString();
                hotlineCase.Location = t["发生地址"].ToString();
                hotlineCase.ReparType = t["抢修类型"].ToString();
                hotlineCase.ReportTime = t["上报时间"].ToString();
                hotlineCase.ServiceMan = t["维修队"].ToString();
                hotlineCase.StartTime = t["开始时间"].ToString();
                hotlineCase.EndTime = t["结束时间"].ToString();
                list.Add(hotlineCase);
            }
            return list;

        }



        /// <summary>
        /// Builds the complete hotline case SELECT, not just a WHERE clause, and appends optional
        /// date and keyword filters. Both the paged list and the export use it, so a change here
        /// affects both.
        /// </summary>
        public string getHotlineCaseInfo(string timeType,string dateFrom, string dateTo, string keyInfo)
        {
            // T3 unions the three work-order tables, aliasing their differently named columns to
            // one shape, so a single join and a single keyword filter cover every kind of order.
            // DISTINCT collapses duplicate rows that the joins can produce.
            var strWhere = string.Format(@"select distinct T1.ID, T1.上报时间,T2.开始时间 ,T2.结束时间 ,T1.热线编号 ,T2.工单编号,T1.分派片管,T3.维修队,T1.片区,T1.发生地址,T1.受理备注,T3.处理备注,T1.口径,T1.抢修类型
                                         from 热线上报事件表 T1 left join [工单流程状态表] T2 on T1.[事件编号]=T2.[事件编号]
                                         left join 
                                         ( select 工单编号,抢修队名 AS 维修队,处理备注,损坏性质,漏水部位,口径,管道材质 as 管材,漏水情况,维修方法,压力区域,消防栓与取水口维修,
		                                        原管材品牌,抢修材料及品牌,凿岩机,挖机,发电机,水泵,所处位置,带水抢修,漏水水量,冲洗排放水量,gis有无信息,原施工单位,建设年代 from 常州供水工单表
                                            union all
                                            select 工单编号,维修队名 AS 维修队,处理备注,损坏性质,漏损部位 as 漏水部位,管径 as 口径,管道材质 as 管材,漏水情况,维修方法,压力区域,消防栓与取水口维修,
		                                        原管材品牌,抢修材料及品牌,凿岩机,挖机,发电机,水泵,所处位置,带水抢修,漏水水量,冲洗排放水量,gis有无信息,原施工单位,建设年代 from 维修养护工单表
                                             union all
                                            select 工单编号,抢修队名 AS 维修队,处理备注,损坏性质,漏损部位 as 漏水部位,设备口径 as 口径,管道材质 as 管材,漏水情况,维修方法,压力区域,消防栓与取水口维修,
		                                        原管材品牌,抢修材料及品牌,凿岩机,挖机,发电机,水泵,所处位置,带水抢修,漏水水量,冲洗排放水量,gis有无信息,原施工单位,建设年代 from 检漏管理流程工单表
                                           ) T3 on T2.工单编号=T3.工单编号
                                           where 1=1 ");
            //增加检索条件
            if (!string.IsNullOrWhiteSpace(dateFrom) && !string.IsNullOrWhiteSpace(dateTo))
            {
                // The value "上报时间" filters on the report table. Any other value is used as a
                // column name of 工单流程状态表, such as 开始时间 or 结束时间, after bracket escaping.
                if (timeType == "上报时间")
                {
                    strWhere += string.Format(" and T1.上报时间 between '{0}' and '{1}'",
                        EscapeSql(dateFrom), EscapeSql(dateTo));
                }
                else
                {
                    strWhere += string.Format(" and T2.[{0}] between '{1}' and '{2}'", EscapeIdentifier(timeType), EscapeSql(dateFrom), EscapeSql(dateTo));
                }
            }
            //关键字模糊检索
            if (!string.IsNullOrWhiteSpace(keyInfo))
            {
                // The same escaped keyword fills every {0} slot, so a case matches when any one of
                // the T3 fields contains it. A % or _ in the keyword still acts as a LIKE
                // wildcard.
                strWhere += string.Format(" and (T3.损坏性质 like '%{0}%' or T3.漏水部位 like '%{0}%' or T3.口径 like '%{0}%' or T3.管材 like '%{0}%' or T3.漏水情况 like '%{0}%' or T3.维修方法 like '%{0}%' or" +
                                          " T3.压力区域 like '%{0}%' or T3.消防栓与取水口维修 like '%{0}%' or T3.原管材品牌 like '%{0}%' or T3.抢修材料及品牌 like '%{0}%' or T3.凿岩机 like '%{0}%' or" +
                                          " T3.挖机 like '%{0}%' or T3.发电机 like '%{0}%' or T3.水泵 like '%{0}%' or T3.所处位置 like '%{0}%' or T3.带水抢修 like '%{0}%'  or T3.漏水水量 like '%{0}%' or" +
                                          " T3.冲洗排放水量 like '%{0}%' or T3.gis有无信息 like '%{0}%' or T3.原施工单位 like '%{0}%' or T3.建设年代 like '%{0}%')", EscapeSql(keyInfo));
            }
             return strWhere;
        }
        /// <summary>
        /// Loads every hotline case that matches the filters, with no paging or count, and maps
        /// rows exactly as GetHotlineCaseList does. A failure returns null with statusCode "1004".
        /// </summary>
        public List<HotlineCase> ExportHotlineCaseList(string timeType, string dateFrom, string dateTo, string keyInfo,out string statusCode, out string errMsg)
        {
            statusCode = "0000";
            errMsg = string.Empty;
            var list = new List<HotlineCase>();
            var strWhere = getHotlineCaseInfo(timeType, dateFrom, dateTo, keyInfo);
            var dataTable = DatabaseHelper.Instance.ExecuteDataTable(strWhere, ref errMsg);
            // As in the paged version, any text left in errMsg is treated as a failed query.
            if (dataTable == null || errMsg != string.Empty)
            {
                statusCode = "1004";
                errMsg = string.Format("查询数据库失败{0}", errMsg);
                return null;
            }

            foreach (DataRow t in dataTable.Rows)
            {
                var hotlineCase = new HotlineCase();
                hotlineCase.ID = DBTool.ToInt(t["ID"]);
                hotlineCase.AcceptRemark = t["受理备注"].ToString();
                hotlineCase.Area = t["片区"].ToString();
                hotlineCase.AssignLeader = t["分派片管"].ToString();
                hotlineCase.Caliber = t["口径"].ToString();
                hotlineCase.CaseNo = t["工单编号"].ToString();
                hotlineCase.DealRemark = t["处理备注"].ToString();
                hotlineCase.HotlineCode = t["热线编号"].ToString();
                hotlineCase.Location = t["发生地址"].ToString();
                hotlineCase.ReparType = t["抢修类型"].ToString();
                hotlineCase.ReportTime = t["上报时间"].ToString();
                hotlineCase.ServiceMan = t["维修队"].ToString();
                hotlineCase.StartTime = t["开始时间"].ToString();
                hotlineCase.EndTime = t["结束时间"].ToString();
                list.Add(hotlineCase);
            }
            return list;

        }

    }
}
