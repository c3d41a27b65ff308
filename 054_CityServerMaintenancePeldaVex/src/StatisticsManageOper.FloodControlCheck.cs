/*
 * Builds maintenance and flood-season statistics. Each method assembles SQL text, runs it through
 * DataBaseHelper, and maps the rows into result objects or an .xls file. GetTunnelPatrolBasicInfo
 * counts distinct stations that have assigned or finished maintenance tasks across the tunnel,
 * pump-station and interception-weir ledgers. GetTunnelPatrolTJsheetList groups problem events
 * from those same three kinds of source. The flood pre-season list unions four event tables, each
 * left-joined to its work-order table, and comes in paged and unpaged forms; the export writes the
 * unpaged list to a styled NPOI workbook in a fresh GUID folder. Every caller-supplied value goes
 * through EscapeSqlLiteral before being spliced into the SQL text, and failures come back as
 * status codes, error text or a -1 return.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Data;
//using Peldavia.Application;

using CityServer.Lawer;
using Newtonsoft.Json;
using NPOI;
using System.IO;
using NPOI.HSSF.UserModel;
using NPOI.HPSF;

namespace CityServer.Maintenance.PeldaVex
{
    //统计分析
    public partial class StatisticsManageOper
    {
        /// <summary>
        /// 获取总巡查场站数
        /// </summary>
        /// <param name="dateFrom"></param>
        /// <param name="dateTo"></param>
        /// <returns></returns>
        public int GetTunnelPatrolBasicInfo(string dateFrom, string dateTo)
        {
            int totalNum = 0;
            // Receives the database error text; only whether it is empty matters here, because the
            // method returns just an int.
            string errMsg = "";
            // Each of the three queries chains station → device → maintenance content →
            // maintenance task through PID/ID links. It requires the device type to match between
            // the device and content rows, keeps tasks whose existence flag is null or non-zero,
            // and keeps only the 已分派 and 已完成 audit states.
            string strSql = @"SELECT t1.名称 场站名称,t4.ID,t4.开始时间,t4.结束时间,t4.审核状态 
                  FROM 隧道台账表 t1,隧道设备台账表 t2,隧道设备养护内容表 t3,隧道设备养护任务表 t4
                  WHERE t1.ID = t2.PID AND t2.ID = t3.PID 
                  AND t2.[设备类型] = t3.[设备类型] AND t3.[ID] = t4.[设备ID] 
                  AND t3.业务名称='隧道台账管理' and (t4.是否存在 is null or t4.是否存在 <> 0) 
                  and 审核状态 in ('已分派','已完成')";

           // Same shape as the tunnel query, run against the pump-station tables and the
           // pump-station business name.
           string strSql2 = @"SELECT t1.名称 场站名称,t4.ID,t4.开始时间,t4.结束时间,t4.审核状态 
                  FROM 泵站台账表 t1,泵站设备台账表 t2,泵站设备养护内容表 t3,泵站设备养护任务表 t4
                  WHERE t1.ID = t2.PID AND t2.ID = t3.PID 
                  AND t2.[设备类型] = t3.[设备类型] AND t3.[ID] = t4.[设备ID] AND t3.业务名称='泵站台账管理' and (t4.是否存在 is null or t4.是否存在 <> 0)  and t4.审核状态 in ('已分派','已完成') ";
           // Same shape again, run against the interception-weir tables and their business name.
           string strSql3 = @"SELECT t1.名称 场站名称,t4.ID,t4.开始时间,t4.结束时间,t4.审核状态 
                  FROM 截污堰台账表 t1,截污堰设备台账表 t2,截污堰设备养护内容表 t3,截污堰设备养护任务表 t4
                  WHERE t1.ID = t2.PID AND t2.ID = t3.PID 
                  AND t2.[设备类型] = t3.[设备类型] AND t3.[ID] = t4.[设备ID] AND t3.业务名称='截污堰台账管理' and (t4.是否存在 is null or t4.是否存在 <> 0)  and t4.审核状态 in ('已分派','已完成') ";
            // Together the two bounds select tasks whose period overlaps the range: a task counts
            // when it starts no later than dateTo and ends no earlier than dateFrom. Each bound is
            // optional on its own, so a task that started before the range and ends inside it
            // passes both tests.
            if(!string.IsNullOrWhiteSpace(dateTo))
            {
                strSql+= string.Format(" and t4.开始时间<='{0}'", EscapeSqlLiteral(dateTo));
                strSql2 += string.Format(" and t4.开始时间<='{0}'", EscapeSqlLiteral(dateTo));
                strSql3 += string.Format(" and t4.开始时间<='{0}'", EscapeSqlLiteral(dateTo));
            }
            if (!string.IsNullOrWhiteSpace(dateFrom))
            {
                strSql += string.Format(" and t4.结束时间>='{0}'", EscapeSqlLiteral(dateFrom));
                strSql2 += string.Format(" and t4.结束时间>='{0}'", EscapeSqlLiteral(dateFrom));
                strSql3 += string.Format(" and t4.结束时间>='{0}'", EscapeSqlLiteral(dateFrom));
            }
            // Stations are counted by name with COUNT(DISTINCT), so a station with many tasks
            // counts once. For the same reason, mixing UNION ALL and UNION between the branches
            // does not change the result, and same-named stations in different ledgers collapse
            // into one.
            DataTable dt= DataBaseHelper.ExecuteDataTable(string.Format("select count(distinct 场站名称)数量 from ({0} union all {1} union {2})T",strSql, strSql2, strSql3), out errMsg);
            // A null table or any error text returns -1, which lets callers tell a failure apart
            // from a real count of 0.
            if (dt == null || !string.IsNullOrWhiteSpace(errMsg))
            {
                errMsg = "数据库查询错误！";
                return -1;
            }
            // A COUNT query always yields exactly one row, so Rows[0] exists whenever the query
            // succeeded.
            totalNum = DBTool.ToInt(dt.Rows[0]["数量"]);
            return totalNum;
        }

        /// <summary>
        /// 查询隧道巡查与处置统计表
        /// </summary>
        /// <param name="dateFrom">开始日期</param>
        /// <param name="dateTo">结束日期</param>
        /// <param name="eventType">事件类型</param>
        /// <param name="eventInfo">故障设施类型或事件类型模糊查询内容</param>
        /// <param name="statusCode"></param>
        /// <param name="errMsg"></param>
        /// <returns></returns>
        public List<TunnelPatrolAndDealInfo> GetTunnelPatrolTJsheetList(string dateFrom, string dateTo,  string eventType, string eventInfo, out string statusCode, out string errMsg)
        {
            // 0000 is the success code; it is replaced by 1008 only when the grouped query fails.
            statusCode = "0000";
            errMsg = "";
            List<TunnelPatrolAndDealInfo> list = new List<TunnelPatrolAndDealInfo>();
            DataTable dt = null;
            // The CASE column maps 已处理 to 1 and every other status to 0, so the outer SUM counts
            // handled events. Rows in status 无效 and rows with 是否删除 = 1 are dropped; a null delete
            // flag counts as not deleted.
            string strSql = " select 事件名称,事件状态,上报时间,故障设施类型,事件类型, case  when 事件状态='已处理' then 1 else 0 end 已处理状态 from 隧道问题事件表 where 事件状态!='无效' and (是否删除 !=1 or 是否删除 is null)";
            // The date filter applies only when both bounds are present; a single bound is
            // ignored. The test is repeated for each branch because every SELECT in the UNION ALL
            // needs its own WHERE.
            if(!string.IsNullOrWhiteSpace(dateFrom) && !string.IsNullOrWhiteSpace(dateTo))
            {
                strSql += string.Format("  and 上报时间>='{0}' and 上报时间<='{1}'", EscapeSqlLiteral(dateFrom), EscapeSqlLiteral(dateTo));
            }
            if (!string.IsNullOrWhiteSpace(eventInfo))
            {
                // The trimmed text is matched as a substring of either the facility type or the
                // event type. Only quotes are escaped, so % or _ in the input still act as LIKE
                // wildcards.
                strSql += string.Format("  and (故障设施类型 like '%{0}%' or 事件类型 like '%{0}%')", EscapeSqlLiteral(eventInfo.Trim()));
            }
            // The pump-station event branch selects the same six columns in the same order,
            // because UNION ALL lines branches up by position.
            strSql += " union all select 事件名称,事件状态,上报时间,故障设施类型,事件类型, case  when 事件状态='已处理' then 1 else 0 end 已处理状态 from 泵站设备问题事件表 where 事件状态!='无效' and (是否删除 !=1 or 是否删除 is null)";
            if (!string.IsNullOrWhiteSpace(dateFrom) && !string.IsNullOrWhiteSpace(dateTo))
            {
                strSql += string.Format("  and 上报时间>='{0}' and 上报时间<='{1}'", EscapeSqlLiteral(dateFrom), EscapeSqlLiteral(dateTo));
            }
            if (!string.IsNullOrWhiteSpace(eventInfo))
            {
                strSql += string.Format("  and (故障设施类型 like '%{0}%' or 事件类型 like '%{0}%')", EscapeSqlLiteral(eventInfo.Trim()));
            }
            // The interception-weir event branch, with the same column list and the same
            // per-branch filters.
            strSql += " union all  select 事件名称,事件状态,上报时间,故障设施类型,事件类型, case  when 事件状态='已处理' then 1 else 0 end 已处理状态 from 截污堰问题事件表 where 事件状态!='无效' and (是否删除 !=1 or 是否删除 is null)";
            if (!string.IsNullOrWhiteSpace(dateFrom) && !string.IsNullOrWhiteSpace(dateTo))
            {
                strSql += string.Format("  and 上报时间>='{0}' and 上报时间<='{1}'", EscapeSqlLiteral(dateFrom), EscapeSqlLiteral(dateTo));
            }
            if (!string.IsNullOrWhiteSpace(eventInfo))
            {
                strSql += string.Format("  and (故障设施类型 like '%{0}%' or 事件类型 like '%{0}%')", EscapeSqlLiteral(eventInfo.Trim()));
            }
            // Status is not part of the grouping, so each event type appears once, with 问题数 counting
            // all its events and 完成数 counting the handled ones.
            dt = DataBaseHelper.ExecuteDataTable(string.Format("select 事件名称,故障设施类型,事件类型,COUNT(*)问题数,SUM(已处理状态)完成数 from ({0})T where 1=1", strSql) + " group by 事件名称,故障设施类型,事件类型", out errMsg);
            // On failure the method returns an empty list with code 1008, so callers must check
            // statusCode to tell an error from a range with no events.
            if (dt == null || !string.IsNullOrWhiteSpace(errMsg))
            {
                statusCode = "1008"; 
                errMsg = "数据库查询错误！";
                return list;
            }
            if (dt.Rows.Count > 0)
            {
                foreach (DataRow row in dt.Rows)
                {
                    TunnelPatrolAndDealInfo tpadInfo = new TunnelPatrolAndDealInfo();
                    // Column and property names cross over here: 事件名称 fills 事件类型, and 事件类型 fills
                    // 问题类型.
                    tpadInfo.事件类型 = DBTool.ToString(row["事件名称"]);
                    tpadInfo.设施类型= DBTool.ToString(row["故障设施类型"]);
                    tpadInfo.问题类型 = DBTool.ToString(row["事件类型"]);
                    // 问题数 is the group's row count and 完成数 is the sum of the 0/1 flag, so 完成数
                    // never exceeds 问题数. For example, a group of 5 events with 2 handled gives 5
                    // and 2.
                    tpadInfo.问题数 = DBTool.ToInt(row["问题数"]);
                    tpadInfo.完成数 = DBTool.ToInt(row["完成数"]);
                    list.Add(tpadInfo);
                }
            }
            return list;
        }

        /// <summary>
        /// 防汛汛前检查统计
        /// </summary>
        /// <param name="pageSize">每页行数</param>
        /// <param name="pageIndex">当前页数</param>
        /// <param name="dateFrom">开始日期</param>
        /// <param name="dateTo">结束日期</param>
        /// <param name="eventType">事件类型</param>
        /// <param name="eventInfo">故障设施类型或事件类型模糊查询内容</param>
        /// <param name="totalNum"></param>
        /// <param name="statusCode"></param>
        /// <param name="errMsg"></param>
        /// <returns></returns>
        public List<FloodControlCheckInfo> GetFloodControlCheckList(int pageSize, int pageIndex, string dateFrom, string dateTo, string eventType, string eventInfo, out int totalNum, out string statusCode, out string errMsg)
        {
            statusCode = "0000";
            errMsg = "";
            totalNum = 0;
            string strsql = "";
            List<FloodControlCheckInfo> list = new List<FloodControlCheckInfo>();

            // All four branches map their own table's columns onto the same six aliases. The LEFT
            // JOIN keeps events that have no work order; for those, 完成情况 and 完成时间 come back null.
            strsql = "select t.事件编号,t.事件名称 任务名称,t.防汛准备内容 任务详情,t.立项时间 下达时间,t1.检查情况汇报 完成情况,t1.结案时间 完成时间 \r\n" +
                            "from 防汛准备立项信息表 t left join 防汛准备工单表 t1  on t.工单编号=t1.工单编号\r\n" +
                            "where t.事件状态!='无效' and (t.是否删除 !=1 or t.是否删除 is null)";
            // This branch filters on 立项时间, while the other three filter on 上报时间; as elsewhere,
            // both bounds are needed for any date filter.
            if (!string.IsNullOrWhiteSpace(dateFrom) && !string.IsNullOrWhiteSpace(dateTo))
            {
                strsql += string.Format("  and t.立项时间>='{0}' and t.立项时间<='{1}'", EscapeSqlLiteral(dateFrom), EscapeSqlLiteral(dateTo));
            }
            strsql += " union all ";
            // Equipment-maintenance branch: 保养要求 becomes the task detail, and the work order's 备注
            // stands in as the completion text.
            strsql += "select t.事件编号,t.事件名称 任务名称,t.保养要求 任务详情,t.上报时间 下达时间,t1.备注 完成情况,t1.结案时间 完成时间 \r\n" +
                            "from 汛前设备保养事件表 t left join 汛前设备保养工单表 t1  on t.工单编号=t1.工单编号\r\n" +
                            "where t.事件状态!='无效' and (t.是否删除 !=1 or t.是否删除 is null)   ";
            if (!string.IsNullOrWhiteSpace(dateFrom) && !string.IsNullOrWhiteSpace(dateTo))
            {
                strsql += string.Format("  and t.上报时间>='{0}' and t.上报时间<='{1}'", EscapeSqlLiteral(dateFrom), EscapeSqlLiteral(dateTo));
            }
            strsql += " union all ";
            // Facility-check branch: the work order's 核实时间, not a close-out time, serves as 完成时间.
            strsql += "select t.事件编号,t.事件名称 任务名称,t.检查要求 任务详情,t.上报时间 下达时间,t1.完成情况 完成情况,t1.核实时间 完成时间 \r\n" +
                           "from 汛前设施检查事件表 t left join 汛前设施检查工单表 t1  on t.工单编号=t1.工单编号\r\n" +
                           "where 事件状态!='无效' and (是否删除 !=1 or 是否删除 is null)    ";
            if (!string.IsNullOrWhiteSpace(dateFrom) && !string.IsNullOrWhiteSpace(dateTo))
            {
                strsql += string.Format("  and t.上报时间>='{0}' and t.上报时间<='{1}'", EscapeSqlLiteral(dateFrom), EscapeSqlLiteral(dateTo));
            }
            strsql += " union all ";
            // Test branch: the work order's 反馈时间 serves as 完成时间.
            strsql += "select t.事件编号,t.事件名称 任务名称,t.保养要求 任务详情,t.上报时间 下达时间,t1.备注 完成情况,t1.反馈时间 完成时间 \r\n" +
                           "from  汛防试验事件表 t left join 汛防实验工单表 t1  on t.工单编号=t1.工单编号\r\n" +
                           "where 事件状态!='无效' and (是否删除 !=1 or 是否删除 is null)    ";
            if (!string.IsNullOrWhiteSpace(dateFrom) && !string.IsNullOrWhiteSpace(dateTo))
            {
                strsql += string.Format("  and t.上报时间>='{0}' and t.上报时间<='{1}'", EscapeSqlLiteral(dateFrom), EscapeSqlLiteral(dateTo));
            }
            // Wrapping the union in the derived table T lets the eventType and eventInfo filters
            // use the shared aliases once rather than per branch. The 1=1 lets every later filter
            // begin with "and".
            strsql = string.Format("select * from ({0})T where 1=1", strsql);
            if (!string.IsNullOrWhiteSpace(eventType))
            {
                // eventType is an exact match against the task-name alias, not a LIKE pattern.
                strsql += string.Format("  and 任务名称='{0}'", EscapeSqlLiteral(eventType));
            }
            if (!string.IsNullOrWhiteSpace(eventInfo))
            {
                // Unlike the problem-event query, eventInfo is not trimmed here, so leading or
                // trailing spaces become part of the pattern.
                strsql += string.Format("  and (任务详情 like '%{0}%' or 完成情况  like '%{0}%')", EscapeSqlLiteral(eventInfo));
            }
            //查询的总记录数
            totalNum = DataBaseHelper.GetRecordCount(strsql, out errMsg);
            // totalNum was computed from the filtered query before any paging is added, so it
            // covers every match. Paging applies only when both values are positive; otherwise the
            // whole set is returned, ordered by 事件编号 descending.
            if (pageSize > 0 && pageIndex > 0)
            {
                //按页查询
                int startnum = pageSize * (pageIndex - 1) + 1;
                // For pageSize 10 and pageIndex 3, startnum is 21 and endnum is 31. Both are
                // passed to GetPagedQuerySql2 with 事件编号 as the ordering column.
                int endnum = pageSize * pageIndex + 1;
                strsql = CityServer.Lawer.DataBaseHelper.GetPagedQuerySql2(strsql, "事件编号", startnum, endnum, true);
            }
            else
            {
                strsql += " order by 事件编号 desc";
            }
            DataTable dt = DataBaseHelper.ExecuteDataTable(strsql, out errMsg);
            // totalNum keeps the count already obtained even when this page query fails and the
            // list comes back empty.
            if (dt == null || !string.IsNullOrWhiteSpace(errMsg))
            {
                statusCode = "1008"; 
                errMsg = "数据库查询错误！";
                return list;
            }
            if (dt.Rows.Count > 0)
            {
                foreach (DataRow row in dt.Rows)
                {
                    FloodControlCheckInfo fccInfo = new FloodControlCheckInfo();
                    fccInfo.任务名称 = DBTool.ToString(row["任务名称"]);
                    fccInfo.任务详情 = DBTool.ToString(row["任务详情"]);
                    // Dates here use DBTool.ToDateString's default format, while the unpaged
                    // variant passes an explicit yyyy/MM/dd HH:mm:ss pattern.
                    fccInfo.下达时间 = DBTool.ToDateString(row["下达时间"]);
                    fccInfo.完成情况 = DBTool.ToString(row["完成情况"]);
                    fccInfo.完成时间 = DBTool.ToDateString(row["完成时间"]);
                    // No source column feeds 备注, so it is always empty.
                    fccInfo.备注 = "";
                    list.Add(fccInfo);
                }
            }
            return list;
        }
        /// <summary>
        /// 导出防汛汛前检查统计表
        /// </summary>
        /// <param name="dateFrom"></param>
        /// <param name="dateTo"></param>
        /// <param name="eventType"></param>
        /// <param name="eventInfo"></param>
        /// <param name="statusCode"></param>
        /// <param name="errMsg"></param>
        /// <returns></returns>
        public List<string> ExportFloodControlCheckUrl(string dateFrom, string dateTo, string eventType, string eventInfo, out string statusCode, out string errMsg)
        {
            statusCode = "0000";
            errMsg = "";
            List<string> result = new List<string>();
            string diskPath = "";
            // A new GUID folder per call keeps exports of the same file name from overwriting each
            // other.
            string randomDirGuid = Guid.NewGuid().ToString();
            string uploadUrl = "\\BufFile\\OutFiles\\DownLoadFiles\\ExportExcel\\" + randomDirGuid;
            // Climbs from the application base directory with two GetParent calls. When the base
            // path ends with a separator, the first call only strips that separator, so the result
            // lands one folder above the base directory.
            diskPath = System.IO.Directory.GetParent(System.IO.Directory.GetParent(AppDomain.CurrentDomain.BaseDirectory).FullName).FullName + uploadUrl;
            //判断随机路径是否存在
            if (!System.IO.Directory.Exists(diskPath))
            {
                System.IO.Directory.CreateDirectory(diskPath);
            }

            //最终需要的返回值数组
            string output_temp_path1 = diskPath + "\\防汛汛前检查统计表.xls";
            // path1 is where the workbook is written on disk; path2, the relative path under the
            // same folder, is the only value handed back to the caller.
            string output_temp_path2 = uploadUrl + "\\防汛汛前检查统计表.xls";

            try
            {
                //NPOI 写入详表部分开始
                //1-1 文件流和excel workbook
                HSSFWorkbook hssfworkbook = new HSSFWorkbook();
                ////1-2 右键属性的相关信息设定
                DocumentSummaryInformation dsi = PropertySetFactory.CreateDocumentSummaryInformation();
                // Company, author and creation time fill the file's property sheet and have no
                // effect on the cell content.
                dsi.Company = "TalsaRa";
                SummaryInformation si = PropertySetFactory.CreateSummaryInformation();
                si.Author = "TalsaRa";
                si.LastAuthor = "TalsaRa";
                si.CreateDateTime = DateTime.Now;
                hssfworkbook.DocumentSummaryInformation = dsi;
                hssfworkbook.SummaryInformation = si;
                //1-3 样式: 设置标题字体
                HSSFCellStyle styleTitle = hssfworkbook.CreateCellStyle() as HSSFCellStyle;
                HSSFFont fontTitle = hssfworkbook.CreateFont() as HSSFFont;
                fontTitle.Boldweight = (short)NPOI.SS.UserModel.FontBoldWeight.Bold;
                fontTitle.FontName = "宋体";
                fontTitle.FontHeightInPoints = 12;
                styleTitle.Alignment = NPOI.SS.UserModel.HorizontalAlignment.Center;
                styleTitle.VerticalAlignment = NPOI.SS.UserModel.VerticalAlignment.Center;
                styleTitle.WrapText = true;
                styleTitle.SetFont(fontTitle);
                //1-4 样式: 居中边框
                styleTitle.BorderBottom = styleTitle.BorderLeft = styleTitle.BorderRight = styleTitle.BorderTop = NPOI.SS.UserModel.BorderStyle.Thin;
                //1-5 样式: 第二个表1.头部区域
                HSSFCellStyle styleHead1 = hssfworkbook.CreateCellStyle() as HSSFCellStyle;
                styleHead1.CloneStyleFrom(styleTitle);
                // Left alignment suits the merged fill-in rows at the top and bottom of the sheet.
                styleHead1.Alignment = NPOI.SS.UserModel.HorizontalAlignment.Left;

                HSSFCellStyle styleHead2 = hssfworkbook.CreateCellStyle() as HSSFCellStyle;
                styleHead2.CloneStyleFrom(styleTitle);
                styleHead2.FillForegroundColor = 22;
                styleHead2.FillPattern = NPOI.SS.UserModel.FillPattern.LeastDots;
                styleHead2.FillBackgroundColor = 22;
                HSSFCellStyle styelFirstTableHead = hssfworkbook.CreateCellStyle() as HSSFCellStyle;
                styelFirstTableHead.CloneStyleFrom(styleHead2);

                styelFirstTableHead.BorderBottom = styelFirstTableHead.BorderLeft = styelFirstTableHead.BorderRight = styelFirstTableHead.BorderTop = NPOI.SS.UserModel.BorderStyle.None;

                //1-6 样式: "第二个表的表头部分"   //String+ Excel基础信息
                HSSFCellStyle styleHead3 = hssfworkbook.CreateCellStyle() as HSSFCellStyle;
                HSSFFont fontTitle3 = hssfworkbook.CreateFont() as HSSFFont;
                fontTitle3.FontName = "仿宋"; fontTitle3.FontHeightInPoints = 10;
                styleHead3.WrapText = true; styleHead3.Alignment = NPOI.SS.UserModel.HorizontalAlignment.Center;
                styleHead3.VerticalAlignment = NPOI.SS.UserModel.VerticalAlignment.Center;
                styleHead3.SetFont(fontTitle3);
                styleHead3.BorderBottom = styleHead3.BorderLeft = styleHead3.BorderRight = styleHead3.BorderTop = NPOI.SS.UserModel.BorderStyle.Thin;
                HSSFCellStyle styleSheadtableBase = hssfworkbook.CreateCellStyle() as HSSFCellStyle;
                styleSheadtableBase.CloneStyleFrom(styleHead3);
                styleSheadtableBase.BorderBottom = styleSheadtableBase.BorderLeft = styleSheadtableBase.BorderRight = styleSheadtableBase.BorderTop = NPOI.SS.UserModel.BorderStyle.None;

                //1-7 标题“防汛汛前检查统计表”
                HSSFCellStyle styleTitle7 = hssfworkbook.CreateCellStyle() as HSSFCellStyle;
                HSSFFont fontTitle7 = hssfworkbook.CreateFont() as HSSFFont;
                fontTitle7.FontName = "黑体"; fontTitle7.FontHeightInPoints = 20;
                styleTitle7.WrapText = true; styleTitle7.Alignment = NPOI.SS.UserModel.HorizontalAlignment.Center;
                styleTitle7.VerticalAlignment = NPOI.SS.UserModel.VerticalAlignment.Center;
                styleTitle7.SetFont(fontTitle7);
                styleTitle7.BorderBottom = styleTitle7.BorderLeft = styleTitle7.BorderRight = styleTitle7.BorderTop = NPOI.SS.UserModel.BorderStyle.None;

                //1-8  查询记录,准备给Excel 记录写入值
                List<FloodControlCheckInfo> list = GetFloodControlCheckListWithNoPaging(dateFrom, dateTo, eventType, eventInfo, out statusCode, out errMsg);
                // Row layout: the title takes rows 0–1, the fill-in line row 2, the header row 3,
                // and data starts at row 4. The signature line follows the last record, so 3
                // records put it at row 7.
                int rowIndexSecondTable_detailedchart = 0; //'详表'的纵向指针

                //'详表'
                HSSFSheet excelsheet = hssfworkbook.CreateSheet("详表") as HSSFSheet;
                // Widths are in 1/256 of a character: 1736 is about 6.8 characters, 4040 about
                // 15.8, 9416 about 36.8, and 3528, for column 6 (备注), about 13.8.
                for (int i = 0; i < 7; i++)
                {
                    if (i == 0)  //'序号'
                        excelsheet.SetColumnWidth(i, 1736);
                    else if (i == 1 || i == 3 || i == 4 || i == 5) //'任务名称'、'下达时间'、'完成情况'、'完成时间'
                        excelsheet.SetColumnWidth(i, 4040);
                    else if (i == 2)  //'任务详情'
                        excelsheet.SetColumnWidth(i, 9416);
                    else
                        excelsheet.SetColumnWidth(i, 3528);
                }

                NPOI.SS.UserModel.IRow iRow = excelsheet.CreateRow(rowIndexSecondTable_detailedchart);  //创建excel的行
                iRow.CreateCell(0).CellStyle = styleTitle7;  //写入标题
                excelsheet.GetRow(rowIndexSecondTable_detailedchart).GetCell(0).SetCellValue("防汛汛前检查统计表");
                // The title merges rows 0–1 across all seven columns (0–6), which is why the
                // pointer then advances by 2.
                NPOI.SS.Util.CellRangeAddress titleCellRangeAddress = new NPOI.SS.Util.CellRangeAddress(rowIndexSecondTable_detailedchart, rowIndexSecondTable_detailedchart + 1, 0, 6);
                excelsheet.AddMergedRegion(titleCellRangeAddress);
                excelsheet.SetEnclosedBorderOfRegion(titleCellRangeAddress, NPOI.SS.UserModel.BorderStyle.None, NPOI.HSSF.Util.HSSFColor.Black.Index);
                rowIndexSecondTable_detailedchart += 2;   //进入下一行

                //第2行：填报单位、填报时间
                iRow = excelsheet.CreateRow(rowIndexSecondTable_detailedchart);
                // Row heights are in twentieths of a point: 400 is 20 pt, 520 is 26 pt, 720 is 36
                // pt and 480 is 24 pt.
                iRow.Height = 400;
                iRow.CreateCell(0).CellStyle = styleHead1;
                // Only the labels are written, spaced apart inside the merged row; no unit or time
                // value follows them.
                excelsheet.GetRow(rowIndexSecondTable_detailedchart).GetCell(0).SetCellValue("填报单位：                                           填报时间：");
                NPOI.SS.Util.CellRangeAddress Add22 = new NPOI.SS.Util.CellRangeAddress(rowIndexSecondTable_detailedchart, rowIndexSecondTable_detailedchart, 0, 6);
                excelsheet.AddMergedRegion(Add22);
                excelsheet.SetEnclosedBorderOfRegion(Add22, NPOI.SS.UserModel.BorderStyle.None, NPOI.HSSF.Util.HSSFColor.Black.Index);
                rowIndexSecondTable_detailedchart++;

                //第三行：表头
                iRow = excelsheet.CreateRow(rowIndexSecondTable_detailedchart);
                iRow.Height = 520;
                // Creating all seven cells with the bordered style gives every header cell a
                // visible border.
                for (int j = 0; j < 7; j++)
                    excelsheet.GetRow(rowIndexSecondTable_detailedchart).CreateCell(j).CellStyle = styleHead3;

                //第三行：表头
                excelsheet.GetRow(rowIndexSecondTable_detailedchart).CreateCell(0).CellStyle = styleHead3;
                excelsheet.GetRow(rowIndexSecondTable_detailedchart).GetCell(0).SetCellValue("序号");  //序号
                excelsheet.GetRow(rowIndexSecondTable_detailedchart).CreateCell(1).CellStyle = styleHead3;
                excelsheet.GetRow(rowIndexSecondTable_detailedchart).GetCell(1).SetCellValue("任务名称");//任务名称
                excelsheet.GetRow(rowIndexSecondTable_detailedchart).CreateCell(2).CellStyle = styleHead3;
                excelsheet.GetRow(rowIndexSecondTable_detailedchart).GetCell(2).SetCellValue("任务详情");//任务详情
                excelsheet.GetRow(rowIndexSecondTable_detailedchart).CreateCell(3).CellStyle = styleHead3;
                excelsheet.GetRow(rowIndexSecondTable_detailedchart).GetCell(3).SetCellValue("下达时间");//下达时间
                excelsheet.GetRow(rowIndexSecondTable_detailedchart).CreateCell(4).CellStyle = styleHead3;
                excelsheet.GetRow(rowIndexSecondTable_detailedchart).GetCell(4).SetCellValue("完成情况");//完成情况
                excelsheet.GetRow(rowIndexSecondTable_detailedchart).CreateCell(5).CellStyle = styleHead3;
                excelsheet.GetRow(rowIndexSecondTable_detailedchart).GetCell(5).SetCellValue("完成时间");//完成时间
                excelsheet.GetRow(rowIndexSecondTable_detailedchart).CreateCell(6).CellStyle = styleHead3;
                excelsheet.GetRow(rowIndexSecondTable_detailedchart).GetCell(6).SetCellValue("备注");//备注
                rowIndexSecondTable_detailedchart++;

                //第四行：表数据
                for (int i = 0; i < list.Count; i++)
                {
                    iRow = excelsheet.CreateRow(rowIndexSecondTable_detailedchart);
                    iRow.Height = 720;
                    // Each data row recreates all seven cells with the bordered style before any
                    // values go in, so empty fields are still boxed.
                    for (int j = 0; j < 7; j++)
                        excelsheet.GetRow(rowIndexSecondTable_detailedchart).CreateCell(j).CellStyle = styleHead3;

                    // 序号 is 1-based (i + 1) and written as a number rather than text.
                    excelsheet.GetRow(rowIndexSecondTable_detailedchart).GetCell(0).SetCellValue((i + 1)); //序号
                    excelsheet.GetRow(rowIndexSecondTable_detailedchart).GetCell(1).SetCellValue(list[i].任务名称); //任务名称
                    excelsheet.GetRow(rowIndexSecondTable_detailedchart).GetCell(2).SetCellValue(list[i].任务详情); //任务详情
                    excelsheet.GetRow(rowIndexSecondTable_detailedchart).GetCell(3).SetCellValue(list[i].下达时间);  //下达时间
                    excelsheet.GetRow(rowIndexSecondTable_detailedchart).GetCell(4).SetCellValue(list[i].完成情况);  //完成情况
                    excelsheet.GetRow(rowIndexSecondTable_detailedchart).GetCell(5).SetCellValue(list[i].完成时间);     //完成时间
                    excelsheet.GetRow(rowIndexSecondTable_detailedchart).GetCell(6).SetCellValue("");  //备注
                    rowIndexSecondTable_detailedchart++;
                }

                //最后一行：填表人,审核人
                iRow = excelsheet.CreateRow(rowIndexSecondTable_detailedchart);
                iRow.Height = 480;
                iRow.CreateCell(0).CellStyle = styleHead1;
                excelsheet.GetRow(rowIndexSecondTable_detailedchart).GetCell(0).SetCellValue("填表人：                                              审核人：");
                // The signature line is merged across columns 0–6 with no surrounding border, like
                // the fill-in line above the header.
                excelsheet.AddMergedRegion(new NPOI.SS.Util.CellRangeAddress(rowIndexSecondTable_detailedchart, rowIndexSecondTable_detailedchart, 0, 6));
                excelsheet.SetEnclosedBorderOfRegion(new NPOI.SS.Util.CellRangeAddress(rowIndexSecondTable_detailedchart, rowIndexSecondTable_detailedchart, 0, 6), NPOI.SS.UserModel.BorderStyle.None, NPOI.HSSF.Util.HSSFColor.Black.Index);


                //高级设置打印
                excelsheet.SetMargin(NPOI.SS.UserModel.MarginType.RightMargin, 0.7);
                excelsheet.SetMargin(NPOI.SS.UserModel.MarginType.TopMargin, 0.75);
                excelsheet.SetMargin(NPOI.SS.UserModel.MarginType.LeftMargin, 0.7);
                excelsheet.SetMargin(NPOI.SS.UserModel.MarginType.BottomMargin, 0.75);
                excelsheet.SetMargin(NPOI.SS.UserModel.MarginType.HeaderMargin, 0.3);
                excelsheet.SetMargin(NPOI.SS.UserModel.MarginType.FooterMargin, 0.3);
                excelsheet.PrintSetup.PaperSize = 9; //纸张类型 A4
                excelsheet.PrintSetup.Landscape = true;//横向打印
                // With FitToPage off, the sheet prints at normal scale over as many landscape A4
                // pages as it needs.
                excelsheet.FitToPage = false;
                // FileMode.Create replaces any existing file. The path is added to the result only
                // after the write finishes, so an exception before that point leaves the result
                // empty.
                FileStream fs1 = new FileStream(output_temp_path1, FileMode.Create);
                hssfworkbook.Write(fs1);
                fs1.Close();
                //NPOI 写入详表部分结束
                result.Add(output_temp_path2);
            }
            catch (Exception ex)
            {
                // Any exception while building or writing sets code 13002 with the exception's
                // message and returns an empty list; the GUID folder created earlier stays on
                // disk.
                statusCode = "13002";
                errMsg = ex.Message;
            }
            return result;
        }

        /// <summary>
        /// 获取防汛汛前检查统计不分页数据
        /// </summary>
        /// <param name="dateFrom"></param>
        /// <param name="dateTo"></param>
        /// <param name="eventType"></param>
        /// <param name="eventInfo"></param>
        /// <param name="statusCode"></param>
        /// <param name="errMsg"></param>
        /// <returns></returns>
        public List<FloodControlCheckInfo> GetFloodControlCheckListWithNoPaging(string dateFrom, string dateTo, string eventType, string eventInfo, out string statusCode, out string errMsg)
        {
            statusCode = "0000";
            errMsg = "";
            string strsql = "";
            List<FloodControlCheckInfo> list = new List<FloodControlCheckInfo>();

            // Builds the same four-way union and the same filters as GetFloodControlCheckList. It
            // differs in applying no paging, computing no record count, and always ordering by
            // 事件编号 descending.
            strsql = "select t.事件编号,t.事件名称 任务名称,t.防汛准备内容 任务详情,t.立项时间 下达时间,t1.检查情况汇报 完成情况,t1.结案时间 完成时间 \r\n" +
                            "from 防汛准备立项信息表 t left join 防汛准备工单表 t1  on t.工单编号=t1.工单编号\r\n" +
                            "where t.事件状态!='无效' and (t.是否删除 !=1 or t.是否删除 is null)";
            if (!string.IsNullOrWhiteSpace(dateFrom) && !string.IsNullOrWhiteSpace(dateTo))
            {
                strsql += string.Format("  and t.立项时间>='{0}' and t.立项时间<='{1}'", EscapeSqlLiteral(dateFrom), EscapeSqlLiteral(dateTo));
            }
            strsql += " union all ";
            strsql += "select t.事件编号,t.事件名称 任务名称,t.保养要求 任务详情,t.上报时间 下达时间,t1.备注 完成情况,t1.结案时间 完成时间 \r\n" +
                            "from 汛前设备保养事件表 t left join 汛前设备保养工单表 t1  on t.工单编号=t1.工单编号\r\n" +
                            "where t.事件状态!='无效' and (t.是否删除 !=1 or t.是否删除 is null)   ";
            if (!string.IsNullOrWhiteSpace(dateFrom) && !string.IsNullOrWhiteSpace(dateTo))
            {
                strsql += string.Format("  and t.上报时间>='{0}' and t.上报时间<='{1}'", EscapeSqlLiteral(dateFrom), EscapeSqlLiteral(dateTo));
            }
            strsql += " union all ";
            strsql += "select t.事件编号,t.事件名称 任务名称,t.检查要求 任务详情,t.上报时间 下达时间,t1.完成情况 完成情况,t1.核实时间 完成时间 \r\n" +
                           "from 汛前设施检查事件表 t left join 汛前设施检查工单表 t1  on t.工单编号=t1.工单编号\r\n" +
                           "where 事件状态!='无效' and (是否删除 !=1 or 是否删除 is null)    ";
            if (!string.IsNullOrWhiteSpace(dateFrom) && !string.IsNullOrWhiteSpace(dateTo))
            {
                strsql += string.Format("  and t.上报时间>='{0}' and t.上报时间<='{1}'", EscapeSqlLiteral(dateFrom), EscapeSqlLiteral(dateTo));
            }
            strsql += " union all ";
            strsql += "select t.事件编号,t.事件名称 任务名称,t.保养要求 任务详情,t.上报时间 下达时间,t1.备注 完成情况,t1.反馈时间 完成时间 \r\n" +
                           "from  汛防试验事件表 t left join 汛防实验工单表 t1  on t.工单编号=t1.工单编号\r\n" +
                           "where 事件状态!='无效' and (是否删除 !=1 or 是否删除 is null)    ";
            if (!string.IsNullOrWhiteSpace(dateFrom) && !string.IsNullOrWhiteSpace(dateTo))
            {
                strsql += string.Format("  and t.上报时间>='{0}' and t.上报时间<='{1}'", EscapeSqlLiteral(dateFrom), EscapeSqlLiteral(dateTo));
            }
            strsql = string.Format("select * from ({0})T where 1=1", strsql);
            if (!string.IsNullOrWhiteSpace(eventType))
            {
                strsql += string.Format("  and 任务名称='{0}'", EscapeSqlLiteral(eventType));
            }
            if (!string.IsNullOrWhiteSpace(eventInfo))
            {
                strsql += string.Format("  and (任务详情 like '%{0}%' or 完成情况  like '%{0}%')", EscapeSqlLiteral(eventInfo));
            }
            strsql += " order by 事件编号 desc";
            DataTable dt = DataBaseHelper.ExecuteDataTable(strsql, out errMsg);
            if (dt == null || !string.IsNullOrWhiteSpace(errMsg))
            {
                statusCode = "1008"; 
                errMsg = "数据库查询错误！";
                return list;
            }
            if (dt.Rows.Count > 0)
            {
                foreach (DataRow row in dt.Rows)
                {
                    FloodControlCheckInfo fccInfo = new FloodControlCheckInfo();
                    fccInfo.任务名称 = DBTool.ToString(row["任务名称"]);
                    fccInfo.任务详情 = DBTool.ToString(row["任务详情"]);
                    // An explicit format is passed here, so exported times read like yyyy/MM/dd
                    // HH:mm:ss, whatever ToDateString's default is.
                    fccInfo.下达时间 = DBTool.ToDateString(row["下达时间"],"yyyy/MM/dd HH:mm:ss");
                    fccInfo.完成情况 = DBTool.ToString(row["完成情况"]);
                    fccInfo.完成时间 = DBTool.ToDateString(row["完成时间"], "yyyy/MM/dd HH:mm:ss");
                    fccInfo.备注 = "";
                    list.Add(fccInfo);
                }
            }
            return list;
        }

        /// <summary>
        /// 转义SQL字符串中的单引号
        /// </summary>
        private static string EscapeSqlLiteral(string value)
        {
            // Doubling each single quote keeps the value inside its quoted SQL literal, so a'b
            // becomes a''b. Null passes through as null, which string.Format renders as empty
            // text.
            return value == null ? null : value.Replace("'", "''");
        }
    }
}
