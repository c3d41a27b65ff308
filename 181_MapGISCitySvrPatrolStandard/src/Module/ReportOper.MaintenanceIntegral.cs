/*
 * Builds a per-person maintenance points report from workflow users and equipment maintenance
 * tables, and can export that report as an .xls file. GetMaintenanceIntegralReport first reads
 * from configuration which tables hold regulator and commercial-inspection data. It then builds
 * one grouped subquery per task kind, left-joins them all onto the station staff list, and maps
 * each result row to a MaintenanceIntegral with a summed total.
 * GetMaintenanceIntegralReportExportUrl wraps GetMaintenanceIntegralReportFromUrl, which runs the
 * same report again, writes its rows into an NPOI workbook in a new GUID folder and returns the
 * file's relative path. Status codes and error text go back in re.say or out parameters.
 */
using MapGISCitySvr_Patrol_Standard.Entity;
using NPOI.SS.UserModel;
using NPOI.SS.Util;
using NPOI.HSSF.UserModel;
using NPOI.HPSF;
using Robot;
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using CityWorkFlow.Module;

namespace MapGISCitySvr_Patrol_Standard.Module
{
    partial class ReportOper
    {
        /// <summary>
        /// 获取人员积分统计报表数据
        /// </summary>
        /// <param name="dateFrom"></param>
        /// <param name="dateTo"></param>
        /// <param name="station"></param>
        /// <returns></returns>
        public static ResultsEx<MaintenanceIntegral> GetMaintenanceIntegralReport(string dateFrom, string dateTo, string station)
        {
            // Result container. Each database failure below returns it early with statusCode and
            // errMsg set and no rows added to getMe.
            ResultsEx<MaintenanceIntegral> re = new ResultsEx<MaintenanceIntegral>();
            string errMsg = "";

            // Staff list: distinct names of users holding a role in a group whose 类型 is 2. It
            // becomes subquery A, the left side of every join in the final query, so only these
            // people can appear in the report.
            string sqlUserName = @"select distinct users.名称 as 人员 from FLOW_USERS users join FLOW_USER_ROLE roles on users.用户ID = roles.用户ID
                               join FLOW_GROUPS groups on roles.机构ID = groups.机构ID where groups.类型 = 2 ";
            if (!string.IsNullOrWhiteSpace(station))
            {
                // Filters to one station. Single quotes are doubled so that a station name
                // containing ' stays inside one SQL string literal.
                sqlUserName += string.Format(" and groups.名称 = '{0}'", station.Replace("'", "''"));
            }
            else
            {
                // With no station given, every group whose name starts with 站点_ is included. The
                // [_] makes the underscore literal rather than the LIKE single-character wildcard.
                sqlUserName += " and groups.名称 like '站点[_]%'";
            }
            //日期
            DateTime dTimeFrom = new DateTime();
            DateTime dTimeTo = new DateTime();
            // The TryParse results are not checked. A string that does not parse leaves the
            // variable at DateTime.MinValue, and that value is then used as the bound in the date
            // filters below.
            DateTime.TryParse(dateFrom, out dTimeFrom);
            DateTime.TryParse(dateTo, out dTimeTo);
            //转换成自然月
            string timeFlag = WorkFlowSupport.getDataDictValue("统计使用自然月");
            // When the dictionary value 统计使用自然月 is anything other than "1", both bounds are passed
            // through TransTime and replaced by its out values before any query uses them.
            if (timeFlag != "1")
            {
                TransTime(dTimeFrom, dTimeTo, out dTimeFrom, out dTimeTo);
            }
            //调压器
            string sqlTYQ = @"select A.设备台账表,A.设备任务表,B.设备反馈表 from 
                            (select distinct 设备台账表,设备任务表,'调压器养护' as 调压器养护 from 设备养护配置表 where 业务名称 = '调压器养护') A join
                            (select distinct 设备反馈表,'调压器养护' as 调压器养护 from 设备养护反馈配置表  with(nolock) where 业务名称 = '调压器养护') B 
                            on A.调压器养护 = B.调压器养护";
            // Reads the ledger, task and feedback table names configured for 调压器养护. The two config
            // tables are joined on a constant tag, so every distinct ledger/task pair is combined
            // with every distinct feedback table. Only the first combination is used below.
            DataTable dtTYQ = DatabaseHelper.Instance.ExecuteDataTable(sqlTYQ, out errMsg);
            string strDT_TYQ = "";
            string strDT_Task_TYQ = "";
            string strDT_Execute_TYQ = "";
            // The helper reports failure through errMsg as well as a null table, so both are
            // checked. Status 1003 marks a failed configuration lookup, while 1002 is used later
            // for the main query.
            if (dtTYQ == null || errMsg != "")
            {
                re.say.statusCode = "1003";
                re.say.errMsg = errMsg;
                return re;
            }
            // If nothing is configured, the three names stay empty and the regulator subqueries
            // below are not built.
            if (dtTYQ.Rows.Count > 0)
            {
                strDT_TYQ = dtTYQ.Rows[0]["设备台账表"].ToString();
                strDT_Task_TYQ = dtTYQ.Rows[0]["设备任务表"].ToString();
                strDT_Execute_TYQ = dtTYQ.Rows[0]["设备反馈表"].ToString();
            }


            // These stay empty strings unless all three regulator table names were found.
            string sqlTYQ_A = "";
            string sqlTYQ_B = "";
            string sqlTYQ_C = "";
            string sqlTYQ_G = "";
            if (!string.IsNullOrWhiteSpace(strDT_TYQ) && !string.IsNullOrWhiteSpace(strDT_Task_TYQ) && !string.IsNullOrWhiteSpace(strDT_Execute_TYQ))
            {
                // Type-A regulator maintenance, grouped per person into a count and a score. 维护执行人
                // holds comma-wrapped names, and the number of people is the comma count minus
                // one. For example, ",a,b," has 3 commas, so 2 people share the task, and a 绩效分值
                // of 10 becomes 5.00 each. The LIKE join yields one row per listed user, so each
                // person counts the task once and gets their share. The *1.0 forces decimal
                // division before the cast to decimal(10,2).
                sqlTYQ_A = string.Format(@" select 名称,count(*) as 调压器A次数, sum(平均绩效分值) as 调压器A积分 from
                                        (select t3.ID,t3.养护类型,t1.绩效分值,t3.维护执行人,(len(维护执行人) - len(replace(维护执行人,',',''))-1) as 人数,  
                                        cast( (t1.绩效分值  / ((len(维护执行人) - len(replace(维护执行人,',',''))-1)*1.0)) as decimal(10,2)) as 平均绩效分值
                                        ,users.名称  from {0} t1 join {1} t2 on t1.ID = t2.计划ID
                                        join {2} t3 on t2.反馈ID = t3.ID 
                                        join Flow_Users users on t3.维护执行人 like '%,' + users.名称 + ',%'
                                        where t3.养护类型 = 'A' and t2.是否完成 = 1 ", strDT_TYQ, strDT_Task_TYQ, strDT_Execute_TYQ);
                if (!string.IsNullOrWhiteSpace(dateFrom) && !string.IsNullOrWhiteSpace(dateTo))
                {
                    // Half-open completion window: from is inclusive and to is exclusive. It is
                    // added only when both raw strings are non-blank, and the DateTime values are
                    // written into the literals with their default ToString format.
                    sqlTYQ_A += string.Format(" and t2.完成时间 >= '{0}' and t2.完成时间 < '{1}'", dTimeFrom, dTimeTo);
                }
                sqlTYQ_A += @" ) T group by 名称";

                // Same calculation as type A, restricted to 养护类型 'B'.
                sqlTYQ_B = string.Format(@" select 名称,count(*) as 调压器B次数, sum(平均绩效分值) as 调压器B积分 from
                                        (select t3.ID,t3.养护类型,t1.绩效分值,t3.维护执行人,(len(维护执行人) - len(replace(维护执行人,',',''))-1) as 人数,  
                                        cast( (t1.绩效分值  / ((len(维护执行人) - len(replace(维护执行人,',',''))-1)*1.0)) as decimal(10,2)) as 平均绩效分值
                                        ,users.名称  from {0} t1 join {1} t2 on t1.ID = t2.计划ID
                                        join {2} t3 on t2.反馈ID = t3.ID 
                                        join Flow_Users users on t3.维护执行人 like '%,' + users.名称 + ',%'
                                        where t3.养护类型 = 'B' and t2.是否完成 = 1 ", strDT_TYQ, strDT_Task_TYQ, strDT_Execute_TYQ);
                if (!string.IsNullOrWhiteSpace(dateFrom) && !string.IsNullOrWhiteSpace(dateTo))
                {
                    sqlTYQ_B += string.Format(" and t2.完成时间 >= '{0}' and t2.完成时间 < '{1}'", dTimeFrom, dTimeTo);
                }
                sqlTYQ_B += @" ) T group by 名称";

                // Same calculation as type A, restricted to 养护类型 'C'.
                sqlTYQ_C = string.Format(@" select 名称,count(*) as 调压器C次数, sum(平均绩效分值) as 调压器C积分 from
                                        (select t3.ID,t3.养护类型,t1.绩效分值,t3.维护执行人,(len(维护执行人) - len(replace(维护执行人,',',''))-1) as 人数,  
                                        cast( (t1.绩效分值  / ((len(维护执行人) - len(replace(维护执行人,',',''))-1)*1.0)) as decimal(10,2)) as 平均绩效分值
                                        ,users.名称  from {0} t1 join {1} t2 on t1.ID = t2.计划ID
                                        join {2} t3 on t2.反馈ID = t3.ID 
                                        join Flow_Users users on t3.维护执行人 like '%,' + users.名称 + ',%'
                                        where t3.养护类型 = 'C' and t2.是否完成 = 1 ", strDT_TYQ, strDT_Task_TYQ, strDT_Execute_TYQ);
                if (!string.IsNullOrWhiteSpace(dateFrom) && !string.IsNullOrWhiteSpace(dateTo))
                {
                    sqlTYQ_C += string.Format(" and t2.完成时间 >= '{0}' and t2.完成时间 < '{1}'", dTimeFrom, dTimeTo);
                }
                sqlTYQ_C += @" ) T group by 名称";

                // Buried-valve work on completed regulator tasks whose feedback has 是否完成埋地阀维护 =
                // '是'. A fixed 15 points is split among the listed executors instead of using
                // 绩效分值. For example, 3 executors get 5.00 each.
                sqlTYQ_G = string.Format(@"select 名称,count(*) as 调压器G次数, sum(平均绩效分值) as 调压器G积分 from
                                    (select t3.ID,t3.维护执行人,(len(维护执行人) - len(replace(维护执行人,',',''))-1) as 人数,  
                                    cast( (15  / ((len(维护执行人) - len(replace(维护执行人,',',''))-1)*1.0)) as decimal(10,2)) as 平均绩效分值,users.名称 
                                    from {0} t1 join {1} t2 on t1.ID = t2.计划ID
                                    join {2} t3 on t2.反馈ID = t3.ID 
                                    join Flow_Users users on t3.维护执行人 like '%,' + users.名称 + ',%'
                                    where 是否完成埋地阀维护 = '是' and t2.是否完成 = 1 ", strDT_TYQ, strDT_Task_TYQ, strDT_Execute_TYQ);
                if (!string.IsNullOrWhiteSpace(dateFrom) && !string.IsNullOrWhiteSpace(dateTo))
                {
                    // Same half-open date window as the other regulator subqueries.
                    sqlTYQ_G += string.Format(" and t2.完成时间 >= '{0}' and t2.完成时间 < '{1}'", dTimeFrom, dTimeTo);
                }
                sqlTYQ_G += @" ) T group by 名称";
            }

            //工商户安检表
            string sqlGSHAJ = @"select A.设备台账表,A.设备任务表,B.设备反馈表 from 
                                (select distinct 设备台账表,设备任务表,'工商户安检' as 工商户安检 from 设备养护配置表 where 业务名称 = '工商户安检') A join
                                (select distinct 设备反馈表,'工商户安检' as 工商户安检 from 设备养护反馈配置表  with(nolock) where 业务名称 = '工商户安检') B 
                                on A.工商户安检 = B.工商户安检";
            // Same configuration lookup as for regulators, this time for 工商户安检. The same 1003
            // status is returned on failure.
            DataTable dtGSHAJ = DatabaseHelper.Instance.ExecuteDataTable(sqlGSHAJ, out errMsg);
            string strDT_GSHAJ = "";
            string strDT_Task_GSHAJ = "";
            string strDT_Execute_GSHAJ = "";
            if (dtGSHAJ == null || errMsg != "")
            {
                re.say.statusCode = "1003";
                re.say.errMsg = errMsg;
                return re;
            }
            // With no configuration rows, both inspection subqueries below stay empty strings.
            if (dtGSHAJ.Rows.Count > 0)
            {
                strDT_GSHAJ = dtGSHAJ.Rows[0]["设备台账表"].ToString();
                strDT_Task_GSHAJ = dtGSHAJ.Rows[0]["设备任务表"].ToString();
                strDT_Execute_GSHAJ = dtGSHAJ.Rows[0]["设备反馈表"].ToString();
            }
            string sqlGSHAJ_1 = "";
            string sqlGSHAJ_2 = "";
            if (!string.IsNullOrWhiteSpace(strDT_GSHAJ) && !string.IsNullOrWhiteSpace(strDT_Task_GSHAJ) && !string.IsNullOrWhiteSpace(strDT_Execute_GSHAJ))
            {
                // Commercial inspection: each completed task counts once for every person named in
                // 任务养护人, at a flat 25 points that is not split. For example, 2 tasks give 50. Here
                // the stored list is wrapped in commas before the LIKE match, so a plain "a,b"
                // value still matches each name.
                sqlGSHAJ_1 = string.Format(@"select users.名称,count(*) as 工商户安检次数, 25 * count(*) as 工商户安检积分 from {0} t 
                                           join Flow_Users users on ',' + t.任务养护人 + ',' like '%,' + users.名称 + ',%'
                                           where t.是否完成 = 1 ", strDT_Task_GSHAJ);
                if (!string.IsNullOrWhiteSpace(dateFrom) && !string.IsNullOrWhiteSpace(dateTo))
                {
                    // Same inclusive-from, exclusive-to window, applied to the task table's 完成时间.
                    sqlGSHAJ_1 += string.Format(" and t.完成时间 >= '{0}' and t.完成时间 < '{1}'", dTimeFrom, dTimeTo);
                }
                sqlGSHAJ_1 += " group by users.名称";

                // Filter cleaning: joins each task to its feedback row and gives a flat 20 points
                // per completed task whose feedback has 是否完成表具前过滤器清洗 = '是'. Like the inspection
                // score, it is not split among people.
                sqlGSHAJ_2 = string.Format(@"select users.名称,count(*) as 表具前过滤器清洗次数, 20 * count(*) as 表具前过滤器清洗积分 from {0} t 
                                    join {1} t1 on t.反馈ID = t1.ID
                                    join Flow_Users users on ',' + t.任务养护人 + ',' like '%,' + users.名称 + ',%'
                                    where t.是否完成 = 1 and t1.是否完成表具前过滤器清洗 = '是'", strDT_Task_GSHAJ, strDT_Execute_GSHAJ);
                if (!string.IsNullOrWhiteSpace(dateFrom) && !string.IsNullOrWhiteSpace(dateTo))
                {
                    sqlGSHAJ_2 += string.Format(" and t.完成时间 >= '{0}' and t.完成时间 < '{1}'", dTimeFrom, dTimeTo);
                }
                sqlGSHAJ_2 += " group by users.名称";
            }
            //积分统计
            string sql = string.Format(@" select A.*, B.调压器A次数, B.调压器A积分, C.调压器B次数, C.调压器B积分, D.调压器C次数, D.调压器C积分,
                                          E.调压器G次数, E.调压器G积分, F.工商户安检次数, F.工商户安检积分, G.表具前过滤器清洗次数, G.表具前过滤器清洗积分
                                          from ({0}) A left join ({1}) B on A.人员 = B.名称
                                          left join ({2}) C on A.人员 = C.名称
                                          left join ({3}) D on A.人员 = D.名称
                                          left join ({4}) E on A.人员 = E.名称
                                          left join ({5}) F on A.人员 = F.名称
                                          left join ({6}) G on A.人员 = G.名称
                                          where B.调压器A次数 is not null or B.调压器A积分 is not null or C.调压器B次数 is not null or C.调压器B积分 is not null or 
                                          D.调压器C次数 is not null or D.调压器C积分 is not null or E.调压器G次数 is not null or E.调压器G积分 is not null or F.工商户安检次数 is not null or
                                          F.工商户安检积分 is not null or G.表具前过滤器清洗次数 is not null or G.表具前过滤器清洗积分 is not null order by A.人员",
                                          sqlUserName, sqlTYQ_A, sqlTYQ_B, sqlTYQ_C, sqlTYQ_G, sqlGSHAJ_1, sqlGSHAJ_2);
            // The combined query left-joins the six score subqueries onto the staff list by name.
            // The where clause keeps only people with at least one non-null count or score, and
            // rows are ordered by name. Status 1002 marks a failure here.
            DataTable dt = DatabaseHelper.Instance.ExecuteDataTable(sql, out errMsg);
            if (dt == null || errMsg != "")
            {
                re.say.statusCode = "1002";
                re.say.errMsg = errMsg;
                return re;
            }
            foreach (DataRow row in dt.Rows)
            {
                MaintenanceIntegral me = new MaintenanceIntegral();
                me.UserName = row["人员"].ToString();
                me.TYQMaintainANum = row["调压器A次数"].ToString() == "" ? "0" : row["调压器A次数"].ToString();
                me.TYQMaintainAScore = row["调压器A积分"].ToString() == "" ? "0" : row["调压器A积分"].ToString();
                me.TYQMaintainBNum = row["调压器B次数"].ToString() == "" ? "0" : row["调压器B次数"].ToString();
                me.TYQMaintainBScore = row["调压器B积分"].ToString() == "" ? "0" : row["调压器B积分"].ToString();
                me.TYQMaintainCNum = row["调压器C次数"].ToString() == "" ? "0" : row["调压器C次数"].ToString();
                me.TYQMaintainCScore = row["调压器C积分"].ToString() == "" ? "0" : row["调压器C积分"].ToString();
                me.TYQMaintainNum = row["调压器G次数"].ToString() == "" ? "0" : row["调压器G次数"].ToString();
                me.TYQMaintainScore = row["调压器G积分"].ToString() == "" ? "0" : row["调压器G积分"].ToString();
                me.GSHSecurityCheckNum = row["工商户安检次数"].ToString() == "" ? "0" : row["工商户安检次数"].ToString();
                me.GSHSecurityCheckScore = row["工商户安检积分"].ToString() == "" ? "0" : row["工商户安检积分"].ToString();
                me.BJMaintainNum = row["表具前过滤器清洗次数"].ToString() == "" ? "0" : row["表具前过滤器清洗次数"].ToString();
                me.BJMaintainScore = row["表具前过滤器清洗积分"].ToString() == "" ? "0" : row["表具前过滤器清洗积分"].ToString();
                // The total is the sum of the six score strings as doubles. For example, 5.00 + 0
                // + 0 + 15 + 50 + 20 gives 90, stored as "90". The count fields are not included.
                me.TotalScore = (Convert.ToDouble(me.TYQMaintainAScore) + Convert.ToDouble(me.TYQMaintainBScore) + Convert.ToDouble(me.TYQMaintainCScore) + Convert.ToDouble(me.TYQMaintainScore) +
                    Convert.ToDouble(me.GSHSecurityCheckScore) + Convert.ToDouble(me.BJMaintainScore)).ToString();
                re.getMe.Add(me);
            }

            return re;
        }

        /// <summary>
        /// 获取输出excel下载链接
        /// </summary>
        /// <param name="dateFrom"></param>
        /// <param name="dateTo"></param>
        /// <param name="station"></param>
        /// <returns></returns>
        public static ResultsEx<string> GetMaintenanceIntegralReportExportUrl(string dateFrom, string dateTo, string station)
        {
            // Static entry point. It creates an instance because the export method is an instance
            // method, then copies that method's out status and error into re.say.
            ResultsEx<string> re = new ResultsEx<string>();
            string statusCode = "";
            string errMsg = "";
            ReportOper reoper = new ReportOper();
            re.getMe = reoper.GetMaintenanceIntegralReportFromUrl(dateFrom, dateTo, station, out statusCode, out errMsg);
            re.say.statusCode = statusCode;
            re.say.errMsg = errMsg;
            return re;
        }

        /// <summary>
        /// 生成excel文件并获取下载链接
        /// </summary>
        /// <param name="dateFrom"></param>
        /// <param name="dateTo"></param>
        /// <param name="station"></param>
        /// <param name="statusCode"></param>
        /// <param name="errMsg"></param>
        /// <returns></returns>
        public List<string> GetMaintenanceIntegralReportFromUrl(string dateFrom, string dateTo, string station, out string statusCode, out string errMsg)
        {
            // The default "0000" means success. "0001" is returned when there are no rows, and
            // "13002" when building or writing the workbook throws.
            statusCode = "0000";
            errMsg = "";
            List<string> strReturn = new List<string>();
            // Only getMe is read here. The report's own statusCode and errMsg are not copied into
            // this method's out values.
            List<MaintenanceIntegral> listReport = GetMaintenanceIntegralReport(dateFrom, dateTo, station).getMe;
            if (listReport.Count == 0)
            {
                statusCode = "0001";
                return strReturn;
            }
            string path = "";
            // A new GUID folder is used for every export, so exports never share a directory even
            // though the file name is fixed.
            string str1 = Guid.NewGuid().ToString();
            string str2 = @"\BufFile\OutFiles\DownLoadFiles\ExportExcel\" + str1;
            // The absolute folder path is built from two GetParent calls on the application base
            // directory plus the relative folder path.
            path = System.IO.Directory.GetParent(System.IO.Directory.GetParent(AppDomain.CurrentDomain.BaseDirectory).FullName).FullName + str2;
            if (!Directory.Exists(path))
            {
                Directory.CreateDirectory(path);
            }
            // file is the absolute path written to disk. furl is the relative path, starting with
            // a backslash, that is returned to the caller.
            string file = path + @"\养护积分统计报表.xls";
            string furl = str2 + @"\养护积分统计报表.xls";
            string NFUrl = System.IO.Directory.GetParent(System.IO.Directory.GetParent(AppDomain.CurrentDomain.BaseDirectory).FullName).FullName + @"\BufFile\OutFiles\UploadFiles\";

            try
            {
                //设置excel信息
                HSSFWorkbook workbook = new HSSFWorkbook();
                // Document properties that NPOI stores in the .xls summary streams.
                DocumentSummaryInformation dsi = PropertySetFactory.CreateDocumentSummaryInformation();
                dsi.Company = "TalsaRa";
                SummaryInformation si = PropertySetFactory.CreateSummaryInformation();
                si.Author = "TalsaRa";
                si.LastAuthor = "TalsaRa";
                si.CreateDateTime = DateTime.Now;
                workbook.DocumentSummaryInformation = dsi;
                workbook.SummaryInformation = si;
                //创建sheet  
                var sheet = workbook.CreateSheet("Sheet1") as HSSFSheet;
                //创建两种单元格式  
                var cellStyle = workbook.CreateCellStyle() as HSSFCellStyle;

                //设置字体  
                var font = workbook.CreateFont() as HSSFFont;
                // A bold 12pt font for cellStyle, which the title uses and the header styles
                // clone.
                font.Boldweight = Convert.ToInt16(FontBoldWeight.Bold);
                font.FontName = "宋体";
                font.FontHeightInPoints = 12;

                //设置单元格对齐方式/换行  
                cellStyle.Alignment = HorizontalAlignment.Center;
                cellStyle.VerticalAlignment = VerticalAlignment.Center;
                cellStyle.WrapText = true;
                cellStyle.SetFont(font);

                cellStyle.BorderLeft = cellStyle.BorderBottom = cellStyle.BorderRight = cellStyle.BorderTop = BorderStyle.Thin;


                //创建其它单元格式  
                var cellStyle1 = workbook.CreateCellStyle() as HSSFCellStyle;
                cellStyle1.CloneStyleFrom(cellStyle);
                cellStyle1.Alignment = HorizontalAlignment.Left;

                // Header style: a clone of the bold centred bordered style with a pattern fill
                // added.
                var cellStyle2 = workbook.CreateCellStyle() as HSSFCellStyle;
                cellStyle2.CloneStyleFrom(cellStyle);
                cellStyle2.FillForegroundColor = (short)22;
                cellStyle2.FillPattern = FillPattern.LeastDots;
                cellStyle2.FillBackgroundColor = (short)22;
                var cellStyle3 = workbook.CreateCellStyle() as HSSFCellStyle;
                cellStyle3.CloneStyleFrom(cellStyle2);
                cellStyle3.BorderLeft = cellStyle3.BorderBottom = cellStyle3.BorderRight = cellStyle3.BorderTop = BorderStyle.None;

                // Data style base: a regular 10pt font with thin borders and centred, wrapped
                // text.
                var cellStyle4 = workbook.CreateCellStyle() as HSSFCellStyle;
                var font1 = workbook.CreateFont() as HSSFFont;
                font1.FontName = "宋体";
                font1.FontHeightInPoints = 10;
                cellStyle4.BorderLeft = cellStyle4.BorderBottom = cellStyle4.BorderRight = cellStyle4.BorderTop = BorderStyle.Thin;
                cellStyle4.WrapText = true;
                cellStyle4.Alignment = HorizontalAlignment.Center;
                cellStyle4.VerticalAlignment = VerticalAlignment.Center;
                cellStyle4.SetFont(font1);
                var cellStyle5 = workbook.CreateCellStyle() as HSSFCellStyle;
                // A clone of cellStyle4 with all borders removed. It is applied to every data
                // cell.
                cellStyle5.CloneStyleFrom(cellStyle4);
                cellStyle5.BorderLeft = cellStyle5.BorderBottom = cellStyle5.BorderRight = cellStyle5.BorderTop = BorderStyle.None;


                //表头  
                int rowIndex = 0;
                // Title row 0 is merged across columns 0 to 14, the full width of the 15 report
                // columns.
                sheet.CreateRow(0).CreateCell(0).CellStyle = cellStyle;
                sheet.GetRow(0).GetCell(0).SetCellValue("养护积分统计报表");
                sheet.AddMergedRegion(new CellRangeAddress(0, 0, 0, 14));


                rowIndex++;
                // Row 1 starts a two-row header. 序号, 姓名 and 总积分 are merged down across rows 1 and
                // 2, while each task kind is merged across two columns above its 次 and 积分
                // subheadings.
                sheet.CreateRow(rowIndex).CreateCell(0).CellStyle = cellStyle2;
                sheet.GetRow(rowIndex).GetCell(0).SetCellValue("序号");
                sheet.AddMergedRegion(new CellRangeAddress(rowIndex, rowIndex + 1, 0, 0));

                sheet.GetRow(rowIndex).CreateCell(1).CellStyle = cellStyle2;
                sheet.GetRow(rowIndex).GetCell(1).SetCellValue("姓名");
                sheet.AddMergedRegion(new CellRangeAddress(rowIndex, rowIndex + 1, 1, 1));

                sheet.GetRow(rowIndex).CreateCell(2).CellStyle = cellStyle2;
                sheet.GetRow(rowIndex).GetCell(2).SetCellValue("调压器维护_A42");
                sheet.AddMergedRegion(new CellRangeAddress(rowIndex, rowIndex, 2, 3));

                sheet.GetRow(rowIndex).CreateCell(4).CellStyle = cellStyle2;
                sheet.GetRow(rowIndex).GetCell(4).SetCellValue("调压器维护_B84");
                sheet.AddMergedRegion(new CellRangeAddress(rowIndex, rowIndex, 4, 5));

                sheet.GetRow(rowIndex).CreateCell(6).CellStyle = cellStyle2;
                sheet.GetRow(rowIndex).GetCell(6).SetCellValue("调压器维护_C246");
                sheet.AddMergedRegion(new CellRangeAddress(rowIndex, rowIndex, 6, 7));

                sheet.GetRow(rowIndex).CreateCell(8).CellStyle = cellStyle2;
                sheet.GetRow(rowIndex).GetCell(8).SetCellValue("调压器前后埋地阀维护");
                sheet.AddMergedRegion(new CellRangeAddress(rowIndex, rowIndex, 8, 9));

                sheet.GetRow(rowIndex).CreateCell(10).CellStyle = cellStyle2;
                sheet.GetRow(rowIndex).GetCell(10).SetCellValue("工商户安检");
                sheet.AddMergedRegion(new CellRangeAddress(rowIndex, rowIndex, 10, 11));

                sheet.GetRow(rowIndex).CreateCell(12).CellStyle = cellStyle2;
                sheet.GetRow(rowIndex).GetCell(12).SetCellValue("表具前过滤器清洗");
                sheet.AddMergedRegion(new CellRangeAddress(rowIndex, rowIndex, 12, 13));

                sheet.GetRow(rowIndex).CreateCell(14).CellStyle = cellStyle2;
                sheet.GetRow(rowIndex).GetCell(14).SetCellValue("总积分");
                sheet.AddMergedRegion(new CellRangeAddress(rowIndex, rowIndex + 1, 14, 14));

                rowIndex++;
                // The second header row begins at column 2, because columns 0, 1 and 14 are
                // covered by the vertical merges above.
                sheet.CreateRow(rowIndex).CreateCell(2).CellStyle = cellStyle2;
                sheet.GetRow(rowIndex).GetCell(2).SetCellValue("次");
                sheet.GetRow(rowIndex).CreateCell(3).CellStyle = cellStyle2;
                sheet.GetRow(rowIndex).GetCell(3).SetCellValue("积分");
                sheet.GetRow(rowIndex).CreateCell(4).CellStyle = cellStyle2;
                sheet.GetRow(rowIndex).GetCell(4).SetCellValue("次");
                sheet.GetRow(rowIndex).CreateCell(5).CellStyle = cellStyle2;
                sheet.GetRow(rowIndex).GetCell(5).SetCellValue("积分");
                sheet.GetRow(rowIndex).CreateCell(6).CellStyle = cellStyle2;
                sheet.GetRow(rowIndex).GetCell(6).SetCellValue("次");
                sheet.GetRow(rowIndex).CreateCell(7).CellStyle = cellStyle2;
                sheet.GetRow(rowIndex).GetCell(7).SetCellValue("积分");
                sheet.GetRow(rowIndex).CreateCell(8).CellStyle = cellStyle2;
                sheet.GetRow(rowIndex).GetCell(8).SetCellValue("次");
                sheet.GetRow(rowIndex).CreateCell(9).CellStyle = cellStyle2;
                sheet.GetRow(rowIndex).GetCell(9).SetCellValue("积分");
                sheet.GetRow(rowIndex).CreateCell(10).CellStyle = cellStyle2;
                sheet.GetRow(rowIndex).GetCell(10).SetCellValue("次");
                sheet.GetRow(rowIndex).CreateCell(11).CellStyle = cellStyle2;
                sheet.GetRow(rowIndex).GetCell(11).SetCellValue("积分");
                sheet.GetRow(rowIndex).CreateCell(12).CellStyle = cellStyle2;
                sheet.GetRow(rowIndex).GetCell(12).SetCellValue("次");
                sheet.GetRow(rowIndex).CreateCell(13).CellStyle = cellStyle2;
                sheet.GetRow(rowIndex).GetCell(13).SetCellValue("积分");
                rowIndex++;

                // Data rows start at row 3. The column order must match the header pairs: count
                // then score for regulator A, B and C, buried valve, inspection and filter
                // cleaning, with the total in column 14.
                for (int i = 0; i < listReport.Count; i++)
                {
                    // The serial number is 1-based. It and every value are written as strings, so
                    // the cells hold text rather than numbers.
                    string strRowNo = (i + 1).ToString();
                    var model = listReport[i];
                    sheet.CreateRow(rowIndex).CreateCell(0).CellStyle = cellStyle5;
                    sheet.GetRow(rowIndex).GetCell(0).SetCellValue(strRowNo);
                    sheet.GetRow(rowIndex).CreateCell(1).CellStyle = cellStyle5;
                    sheet.GetRow(rowIndex).GetCell(1).SetCellValue(model.UserName);
                    sheet.GetRow(rowIndex).CreateCell(2).CellStyle = cellStyle5;
                    sheet.GetRow(rowIndex).GetCell(2).SetCellValue(model.TYQMaintainANum);
                    sheet.GetRow(rowIndex).CreateCell(3).CellStyle = cellStyle5;
                    sheet.GetRow(rowIndex).GetCell(3).SetCellValue(model.TYQMaintainAScore);
                    sheet.GetRow(rowIndex).CreateCell(4).CellStyle = cellStyle5;
                    sheet.GetRow(rowIndex).GetCell(4).SetCellValue(model.TYQMaintainBNum);
                    sheet.GetRow(rowIndex).CreateCell(5).CellStyle = cellStyle5;
                    sheet.GetRow(rowIndex).GetCell(5).SetCellValue(model.TYQMaintainBScore);
                    sheet.GetRow(rowIndex).CreateCell(6).CellStyle = cellStyle5;
                    sheet.GetRow(rowIndex).GetCell(6).SetCellValue(model.TYQMaintainCNum);
                    sheet.GetRow(rowIndex).CreateCell(7).CellStyle = cellStyle5;
                    sheet.GetRow(rowIndex).GetCell(7).SetCellValue(model.TYQMaintainCScore);
                    sheet.GetRow(rowIndex).CreateCell(8).CellStyle = cellStyle5;
                    sheet.GetRow(rowIndex).GetCell(8).SetCellValue(model.TYQMaintainNum);
                    sheet.GetRow(rowIndex).CreateCell(9).CellStyle = cellStyle5;
                    sheet.GetRow(rowIndex).GetCell(9).SetCellValue(model.TYQMaintainScore);
                    sheet.GetRow(rowIndex).CreateCell(10).CellStyle = cellStyle5;
                    sheet.GetRow(rowIndex).GetCell(10).SetCellValue(model.GSHSecurityCheckNum);
                    sheet.GetRow(rowIndex).CreateCell(11).CellStyle = cellStyle5;
                    sheet.GetRow(rowIndex).GetCell(11).SetCellValue(model.GSHSecurityCheckScore);
                    sheet.GetRow(rowIndex).CreateCell(12).CellStyle = cellStyle5;
                    sheet.GetRow(rowIndex).GetCell(12).SetCellValue(model.BJMaintainNum);
                    sheet.GetRow(rowIndex).CreateCell(13).CellStyle = cellStyle5;
                    sheet.GetRow(rowIndex).GetCell(13).SetCellValue(model.BJMaintainScore);
                    sheet.GetRow(rowIndex).CreateCell(14).CellStyle = cellStyle5;
                    sheet.GetRow(rowIndex).GetCell(14).SetCellValue(model.TotalScore);

                    rowIndex++;
                }

                // FileMode.Create creates or truncates the file. furl is added only after the
                // write finishes, so if anything throws, the returned list stays empty and status
                // 13002 is set.
                FileStream fileStream = new FileStream(file, FileMode.Create);
                workbook.Write(fileStream);
                fileStream.Close();
                strReturn.Add(furl);
            }
            catch (Exception ex)
            {
                // Any exception from building or writing the workbook ends up here, and its
                // message is returned as errMsg.
                statusCode = "13002";
                errMsg = ex.Message;
            }

            return strReturn;
        }
    }
}
