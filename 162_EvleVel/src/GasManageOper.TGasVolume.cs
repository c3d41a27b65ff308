// using CityWorkFlow.DataModel; (no part declares it)
using Newtonsoft.Json;
using NPOI.HPSF;
using NPOI.HSSF.UserModel;
using NPOI.SS.Util;
using Robot;
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.IO;
using System.Linq;
using System.Linq.Expressions;
using System.Text.RegularExpressions;
using Peldavia.MapGISCitySvr.Lawer;
using DBTool = CityServer.Lawer.DBTool;

namespace EvleVel
{
    public partial class GasManageOper
    {
        /// <summary>
        /// 导出下游用气量情况
        /// </summary>
        /// <param name="dateFrom"></param>
        /// <param name="dateTo"></param>
        /// <param name="depart"></param>
        /// <param name="statusCode"></param>
        /// <param name="errMsg"></param>
        /// <returns></returns>
        public List<string> ExportTGasVolume(string dateFrom,string dateTo,string depart,out string statusCode,out string errMsg)
        {
           // Both out values start at success here, but the report query below overwrites them, so
           // a failure code it returns is passed on unless an exception later replaces it with
           // 13002.
           statusCode = "0000";
           errMsg = "";
           List<string> list = new List<string>();

            string filePhysicsPath = "";
            // A fresh GUID folder for each call keeps concurrent exports from overwriting each
            // other's file, even though every export uses the same file name.
            string randomDir = Guid.NewGuid().ToString();
            string fileRelPath = @"\BufFile\OutFiles\DownLoadFiles\ExportExcel\"+ randomDir;
            // The physical folder is built from nested GetParent calls on the application base
            // directory plus the relative path, so writes and the returned download path point at
            // the same place.
            filePhysicsPath = Directory.GetParent(Directory.GetParent(AppDomain.CurrentDomain.BaseDirectory).FullName).FullName + fileRelPath;
            if (!Directory.Exists(filePhysicsPath))
            {
                Directory.CreateDirectory(filePhysicsPath);
            }
            string name = "下游用气量情况报表" + ".xls";
            // physicsPath is where the workbook is written; readPath is the relative form returned
            // to the caller for download.
            string physicsPath = filePhysicsPath + "\\" + name;
            string readPath = fileRelPath + "\\" + name;

            string logFilePath = Directory.GetParent(Directory.GetParent(AppDomain.CurrentDomain.BaseDirectory).FullName).FullName + @"\BufFile\OutFiles\UploadFiles\";

            //查询下游用气量情况列表信息
            List<GasVolumeModel> list1 = this.GetGasVolumeReportListInfo(dateFrom, dateTo, depart, out statusCode, out errMsg);
            // Counts the entries that are not company subtotal ("合计") rows, which leaves the
            // number of real stations.
            int num1 = 0;
            for (int i = 0; i < list1.Count; i++)
            {
                if(!list1[i].Station.Equals("合计"))
                {
                    num1 = num1 + 1;
                }              
            }
            int StationCount =  num1;
            // These conversions run outside the try block, so an unparsable dateFrom or dateTo
            // throws to the caller instead of producing status 13002.
            string dateFromYear = Convert.ToDateTime(dateFrom).Year.ToString();
            string dateFromMonth = Convert.ToDateTime(dateFrom).Month.ToString();
            string dateFromDay = Convert.ToDateTime(dateFrom).Day.ToString();
            // Each reporting day runs from 8:00 to 8:00 the next day, so the title's end date is
            // dateTo plus one day; AddDays handles month and year rollover, so the last day of a
            // month gives day 1 of the next month.
            DateTime dateAdd = Convert.ToDateTime(dateTo).AddDays(1);
            string dateToYear = dateAdd.Year.ToString();
            string dateToMonth = dateAdd.Month.ToString();
            string dateToDay = dateAdd.Day.ToString();
            // Every exception from here to the file write, including list1 being empty at
            // list1[0], ends in status 13002 with an empty result list.
            try
            {
                // HSSFWorkbook produces the legacy binary .xls format, which matches the .xls file
                // name above.
                HSSFWorkbook workbookNPOI = new HSSFWorkbook();
                //填充文档信息
                DocumentSummaryInformation info = PropertySetFactory.CreateDocumentSummaryInformation();
                info.Company = "PeldaviaCyber";

                //填充摘要信息
                SummaryInformation info1 = PropertySetFactory.CreateSummaryInformation();
                info1.Author = "PeldaviaCyber";
                info1.LastAuthor = "PeldaviaCyber";
                info1.CreateDateTime = System.DateTime.Now;

                //将信息写入Excel文件中
                workbookNPOI.DocumentSummaryInformation = info;
                workbookNPOI.SummaryInformation = info1;
                HSSFSheet sheetNPOI = workbookNPOI.CreateSheet("下游用气量情况报表") as HSSFSheet;
                // Widths are in 1/256 of a character, so 3072 makes each column 12 characters
                // wide; this covers columns 0 through list1.Count.
                for (int i = 0; i < list1.Count + 1; i++)
                {
                    sheetNPOI.SetColumnWidth(i, 3072);
                }

                //标题样式
                HSSFCellStyle biaotiStyle = workbookNPOI.CreateCellStyle() as HSSFCellStyle;
                HSSFFont font = workbookNPOI.CreateFont() as HSSFFont;
                font.Boldweight = Convert.ToInt16(NPOI.SS.UserModel.FontBoldWeight.Bold);
                font.FontName = "宋体";
                font.FontHeightInPoints = 12;
                biaotiStyle.Alignment = NPOI.SS.UserModel.HorizontalAlignment.Center;
                biaotiStyle.VerticalAlignment = NPOI.SS.UserModel.VerticalAlignment.Center;
                biaotiStyle.WrapText = true;//设置此属性excel自动调整行高
                biaotiStyle.BorderLeft = biaotiStyle.BorderBottom = biaotiStyle.BorderRight = biaotiStyle.BorderTop = NPOI.SS.UserModel.BorderStyle.Thin;
                biaotiStyle.SetFont(font);
                //下游用气量情况表城市标题样式
                HSSFCellStyle citytitleStyle = workbookNPOI.CreateCellStyle() as HSSFCellStyle;
                citytitleStyle.CloneStyleFrom(biaotiStyle);
                citytitleStyle.Alignment = NPOI.SS.UserModel.HorizontalAlignment.Left;

                HSSFCellStyle titleGray7 = workbookNPOI.CreateCellStyle() as HSSFCellStyle;
                titleGray7.CloneStyleFrom(biaotiStyle);//克隆原有样式
                titleGray7.FillForegroundColor = 22;//银色
                titleGray7.FillPattern = NPOI.SS.UserModel.FillPattern.LeastDots;//灰色
                titleGray7.FillBackgroundColor = 22;//银色

                //有背景颜色样式
                HSSFCellStyle yanse = workbookNPOI.CreateCellStyle() as HSSFCellStyle;
                // The colored title style keeps the gray fill but drops all borders; the outline
                // of the merged title block is drawn separately with SetEnclosedBorderOfRegion.
                yanse.CloneStyleFrom(titleGray7);
                yanse.BorderLeft = yanse.BorderBottom = yanse.BorderRight = yanse.BorderTop = NPOI.SS.UserModel.BorderStyle.None;

                //正文样式
                HSSFCellStyle zhengwenStyle = workbookNPOI.CreateCellStyle() as HSSFCellStyle;
                HSSFFont font1 = workbookNPOI.CreateFont() as HSSFFont;
                font1.FontName = "宋体";
                font1.FontHeightInPoints = 10;
                zhengwenStyle.BorderLeft = zhengwenStyle.BorderBottom = zhengwenStyle.BorderRight = zhengwenStyle.BorderTop = NPOI.SS.UserModel.BorderStyle.Thin;
                zhengwenStyle.WrapText = true;//设置此属性excel自动调整行高
                zhengwenStyle.Alignment = NPOI.SS.UserModel.HorizontalAlignment.Center;
                zhengwenStyle.VerticalAlignment = NPOI.SS.UserModel.VerticalAlignment.Center;
                zhengwenStyle.SetFont(font1);

                //正文样式2
                HSSFCellStyle zhengwenStyle2 = workbookNPOI.CreateCellStyle() as HSSFCellStyle;
                zhengwenStyle2.CloneStyleFrom(zhengwenStyle);
                zhengwenStyle2.BorderLeft = zhengwenStyle2.BorderBottom = zhengwenStyle2.BorderRight = zhengwenStyle2.BorderTop = NPOI.SS.UserModel.BorderStyle.None;

             // Sheet layout: rows 0-2 hold the merged title, rows 3-4 the period line, rows 5-7
             // the three header rows, and data rows start at row 8.
             int rowIndex = 0;
             sheetNPOI.CreateRow(0).CreateCell(0).CellStyle = yanse;                       
             sheetNPOI.GetRow(rowIndex).GetCell(0).SetCellValue("下游用气量情况表");
            // The title spans columns 0 to list1.Count + 1, one column for dates, one per list
            // entry and one for the grand total column.
            CellRangeAddress region = new CellRangeAddress(rowIndex, rowIndex + 2, 0, (list1.Count + 1));//0,1,0,2代表从第1行合并到第2行，从第1列合并到第3列
             sheetNPOI.AddMergedRegion(region);
             // Only the first cell of the merged block was created with a style, so the outline of
             // the whole block has to be drawn on the region itself.
             sheetNPOI.SetEnclosedBorderOfRegion(region, NPOI.SS.UserModel.BorderStyle.Thin, 8);//设置边框
             rowIndex = rowIndex + 3;
                sheetNPOI.CreateRow(rowIndex).CreateCell(0).CellStyle = zhengwenStyle;
                // The period line reads, for example, "<from date>8:00-<dateTo + 1 day>8:00
                // 单位：m³", which matches the 8:00-to-8:00 day boundary.
                string title = dateFromYear + "年" + dateFromMonth + "月" + dateFromDay + "日8:00-" + dateToYear + "年" + dateToMonth + "月" + dateToDay + "日8:00" + " 单位：m³";
                sheetNPOI.GetRow(rowIndex).GetCell(0).SetCellValue(title);
                CellRangeAddress region1 = new CellRangeAddress(rowIndex, rowIndex + 1, 0, (list1.Count + 1));
                sheetNPOI.AddMergedRegion(region1);
                sheetNPOI.SetEnclosedBorderOfRegion(region1, NPOI.SS.UserModel.BorderStyle.Thin, 8);//设置边框
                rowIndex = rowIndex + 2;
                sheetNPOI.CreateRow(rowIndex).CreateCell(0).CellStyle = zhengwenStyle;
                sheetNPOI.GetRow(rowIndex).GetCell(0).SetCellValue("日期");
                // The "日期" header fills column 0 down all three header rows (5-7), so the company
                // and station rows only use columns 1 and up.
                CellRangeAddress region2 = new CellRangeAddress(rowIndex, rowIndex + 2, 0, 0);//0,1,0,0代表从第1行合并到第2行，从第1列合并到第1列
                sheetNPOI.AddMergedRegion(region2);
                sheetNPOI.SetEnclosedBorderOfRegion(region2, NPOI.SS.UserModel.BorderStyle.Thin, 8);//设置边框
                sheetNPOI.GetRow(rowIndex).CreateCell(1).CellStyle = zhengwenStyle;
                sheetNPOI.GetRow(rowIndex).GetCell(1).SetCellValue("下游用气量");
                // Row 5 carries one merged "下游用气量" header over every entry column and the total
                // column.
                CellRangeAddress region3 = new CellRangeAddress(rowIndex, rowIndex, 1, (list1.Count + 1));
                sheetNPOI.AddMergedRegion(region3);
                sheetNPOI.SetEnclosedBorderOfRegion(region3, NPOI.SS.UserModel.BorderStyle.Thin, 8);//设置边框
                // Row 6 is the company row: consecutive entries with the same Company share one
                // merged cell, and the last column gets "总计".
                rowIndex = rowIndex + 1;
                sheetNPOI.CreateRow(rowIndex);
                int num = 0;             
                // The loop runs one step past the last entry (i == list1.Count), which is where
                // the "总计" column header is written.
                for (int i = 0; i <= list1.Count; i++)
                {
                    if(i < list1.Count) //取一个公司里气站的个数
                    {
                        num = 1;
                        GasVolumeModel current = num + i < list1.Count ? list1[num + i] : null;
                        GasVolumeModel current2 = list1[num + i - 1];
                        // Extends num while the next entry has the same Company, so grouping needs
                        // entries of one company to be adjacent. With companies [A, A, B], the
                        // pass at i = 0 ends with num = 2 and merges columns 1-2; the pass at i =
                        // 2 merges column 3 alone.
                        while (num + i < list1.Count && list1[num + i].Company == list1[num + i - 1].Company)
                        {                        
                                num = num + 1;
                            if (i + num == list1.Count)
                            {
                                break;
                            }
                        }

                        // Entry k is always written in column k + 1, so a group starting at index
                        // i covers columns i + 1 through i + num.
                        sheetNPOI.GetRow(rowIndex).CreateCell(i + 1).CellStyle = zhengwenStyle;
                        sheetNPOI.GetRow(rowIndex).GetCell(i + 1).SetCellValue(list1[num + i - 1].Company);
                        CellRangeAddress region7 = new CellRangeAddress(rowIndex, rowIndex, i + 1, num + i);//合并成一个单元格
                        sheetNPOI.AddMergedRegion(region7);
                        sheetNPOI.SetEnclosedBorderOfRegion(region7, NPOI.SS.UserModel.BorderStyle.Thin, 8);//设置边框
                        // Setting i to the group's last index means the loop's i++ lands on the
                        // next company's first entry.
                        i = num + i - 1;                  
                    }
                    // After the company branch, i is at most list1.Count - 1, so this branch runs
                    // only on the extra final pass. Setting i past the limit then ends the loop.
                    if (i == list1.Count)
                    {                      
                        sheetNPOI.GetRow(rowIndex).CreateCell(i + 1).CellStyle = zhengwenStyle;
                        sheetNPOI.GetRow(rowIndex).GetCell(i + 1).SetCellValue("总计");
                        CellRangeAddress region9 = new CellRangeAddress(rowIndex, rowIndex + 1, i + 1, i + 1);//合并成两行
                        sheetNPOI.AddMergedRegion(region9);
                        sheetNPOI.SetEnclosedBorderOfRegion(region9, NPOI.SS.UserModel.BorderStyle.Thin, 8);//设置边框
                        i = i + 1;                       
                    }                                     
                }
                // Row 7 lists each entry's Station under its company, including the company "合计"
                // entries.
                rowIndex = rowIndex + 1;
                sheetNPOI.CreateRow(rowIndex);
                for (int i = 0; i < list1.Count; i++)
                {
                    if (i < list1.Count)
                    {
                        GasVolumeModel gas = list1[i];                       
                        sheetNPOI.GetRow(rowIndex).CreateCell(i + 1).CellStyle = zhengwenStyle;                    
                        sheetNPOI.GetRow(rowIndex).GetCell(i + 1).SetCellValue(gas.Station);                       
                    }               
                }
                // Data rows use list1[0].Date as the date list, so every entry's PV needs at least
                // that many values in the same order.
                rowIndex = rowIndex + 1;
                for (int i = 0; i < list1[0].Date.Count; i++)
                {
                    if(i < list1[0].Date.Count)
                    {                                            
                        sheetNPOI.CreateRow(rowIndex).CreateCell(0).CellStyle = zhengwenStyle;
                        sheetNPOI.GetRow(rowIndex).GetCell(0).SetCellValue(list1[0].Date[i]);
                        // j runs one step past the entries so that column list1.Count + 1 can hold
                        // that date's total.
                        for (int j = 0; j <= list1.Count; j++)
                        {
                            if (j < list1.Count)
                            {                            
                                GasVolumeModel gasModel = list1[j];
                                sheetNPOI.GetRow(rowIndex).CreateCell(j + 1).CellStyle = zhengwenStyle;                                
                                sheetNPOI.GetRow(rowIndex).GetCell(j + 1).SetCellValue((double)gasModel.PV[i]);
                            }
                          if(j == list1.Count)
                          {
                                float sum = 0;
                                // Only "合计" entries are added, so each station counts once through
                                // its company subtotal. For example, stations 10 and 5 with
                                // subtotal 15, and a station 7 with subtotal 7, give 22. The cell
                                // is rewritten on every pass, and the last write holds the full
                                // sum.
                                for (int m = 0; m < list1.Count; m++)//加的是所有气站的数据
                                {
                                    if (list1[m].Station == "合计")
                                    {
                                        sum = sum + list1[m].PV[i];
                                    }
                                    sheetNPOI.GetRow(rowIndex).CreateCell(j + 1).CellStyle = zhengwenStyle;
                                    sheetNPOI.GetRow(rowIndex).GetCell(j + 1).SetCellValue((double)sum);
                                }
                            }                            
                        }
                        rowIndex = rowIndex + 1;
                    }      
                }
              
                // The final "合计" row sums each column over all dates, using each entry's own
                // Date.Count.
                sheetNPOI.CreateRow(rowIndex);
                sheetNPOI.GetRow(rowIndex).CreateCell(0).CellStyle = zhengwenStyle;
                sheetNPOI.GetRow(rowIndex).GetCell(0).SetCellValue("合计");
                for (int i = 0; i < list1.Count; i++)
                {                 
                    float sum = 0;
                    for (int j = 0; j < list1[i].Date.Count; j++)
                    {
                        sum = sum + list1[i].PV[j];
                    }
                    sheetNPOI.GetRow(rowIndex).CreateCell(i + 1).CellStyle = zhengwenStyle;
                    sheetNPOI.GetRow(rowIndex).GetCell(i + 1).SetCellValue((double)sum);
                }

                ////增加每行的总计             
                List<float> sumlist = new List<float>();              
                // Adds up every column total, both station and subtotal columns, so each station's
                // volume is counted twice.
                for (int k = 0; k < list1.Count; k++)
                {
                        float a = 0;
                        for (int j = 0; j < list1[k].Date.Count; j++)
                        {
                            a = a + list1[k].PV[j];
                        }
                        sumlist.Add(a);              
                }
                float b = 0;
                for(int p = 0; p < sumlist.Count; p++)
                {
                    b = b + sumlist[p];
                }
                // Halving undoes that double count. With the numbers above, the column totals
                // 10+5+15+7+7 = 44 become 22. This holds only when each company's entries include
                // one "合计" entry equal to the sum of its stations.
                b = b / 2;
                sheetNPOI.GetRow(rowIndex).CreateCell(list1.Count + 1).CellStyle = zhengwenStyle;
                sheetNPOI.GetRow(rowIndex).GetCell(list1.Count + 1).SetCellValue((double)b);
                // FileMode.Create replaces a file of the same name, but the GUID folder makes each
                // path new anyway.
                FileStream fileStream = new FileStream(physicsPath, FileMode.Create);
                workbookNPOI.Write(fileStream);
                fileStream.Close();
                // The relative path is added only after a successful write, so an empty list means
                // the export failed.
                list.Add(readPath);
            }
            catch (Exception ex)
            {

                // Any failure while building or writing the workbook is reported as 13002 with the
                // exception message.
                statusCode = "13002";
                errMsg = ex.Message;
            }
               return list;
        }

        /// <summary>
        /// 获取传感器日气量分页列表
        /// </summary>
        /// <param name="pageSize"></param>
        /// <param name="pageNum"></param>
        /// <param name="sortFields"></param>
        /// <param name="direction"></param>
        /// <param name="dateFrom"></param>
        /// <param name="dateTo"></param>
        /// <param name="totalNum"></param>
        /// <param name="statusCode"></param>
        /// <param name="errMsg"></param>
        /// <returns></returns>
        public List<GasCorrectModel> GetGasCorrectListWithPaging(int pageSize, int pageNum, string sortFields, string direction, string dateFrom, string dateTo, out int totalNum, out string statusCode, out string errMsg)
        {
            // totalNum stays 0 and the status stays success unless a later step changes them.
            totalNum = 0;
            statusCode = "0000";
            errMsg = "";
            List <GasCorrectModel> Infos = new List<GasCorrectModel>();
            DateTime dateTimeFrom = new DateTime();
            DateTime dateTimeTo = new DateTime();
            // If dateFrom does not parse, the range collapses to the single day dateTo.
            bool fromParsed = DateTime.TryParse(dateFrom, out dateTimeFrom);
            DateTime.TryParse(dateTo, out dateTimeTo);
            if (!fromParsed)
            {
                dateTimeFrom = dateTimeTo;
            }
            // Moving the end forward one day makes the loop below include dateTo itself.
            dateTimeTo = dateTimeTo.AddDays(1);
            string sql1 = "";
            // Builds one SELECT per day and joins them with "union all". Three days give three
            // SELECTs and two unions. If neither bound leaves dateTimeFrom below dateTimeTo, no
            // SQL text is produced.
            while(dateTimeFrom < dateTimeTo)
            {
                DateTime dateTimeAdd = dateTimeFrom.AddDays(1);
                // T2 is the sensor's cumulative reading for the day and T3 its reading for the
                // next day. Both are left joins and stay null when missing; the inner join on T4
                // drops sensors with no station mapping.
                sql1 += string.Format(@"select T4.站点名称,T1.ID,T1.传感器,T1.PT,T2.PV 当日累计类,T3.PV 第二天累计量,T1.PV 当日用气量,T1.备注 from (
                        (select * from dbo.传感器日气量表 where PT = '{0}') T1
                        left join 
                        (select 传感器,PV from dbo.传感器日气量累计表 where PT = '{0}') T2
                        on T1.传感器 = T2.传感器
                        left join
                        (select 传感器,PV from dbo.传感器日气量累计表 where PT = '{1}') T3
                        on T2.传感器 = T3.传感器
                        join 燃气站点对应表 T4
                        on T1.传感器 = T4.传感器
                        ) ",dateTimeFrom.ToString(),dateTimeAdd.ToString());
                if(dateTimeAdd < dateTimeTo)
                {
                    sql1 += " union all ";
                }
                dateTimeFrom = dateTimeAdd;
            }
           
            // The total is counted on the unpaged query, so it reports every matching row, not
            // just the page size.
            totalNum = DatabaseHelper.Instance.GetRecordCount(sql1,ref errMsg);
            // Paging is applied only when page size, page number and a sort field are all given;
            // otherwise every row is returned.
            if (pageSize > 0 && pageNum > 0 && !string.IsNullOrWhiteSpace(sortFields))
            {
                // Row numbers start at 1, StartNum is inclusive and EndNum exclusive. pageSize 20
                // and pageNum 3 give 41 and 61, which selects rows 41-60.
                int val = (pageSize * (pageNum - 1)) + 1;
                int val2 = (pageSize * pageNum) + 1;
                sql1 = GetPagedQuerySql2(sql1, sortFields, val, val2, direction == "desc");
            }            
            // Any database error message, even alongside a non-null table, makes the method return
            // null with status 1004.
            DataTable dataTable = DatabaseHelper.Instance.ExecuteDataTable(sql1, out errMsg);
            if (dataTable == null || errMsg != "") //当errMsg不为空时返回数据库出错信息
            {
                statusCode = "1004";
                errMsg = "EX1004:获取事件列表失败，可能需要更新数据库，请联系DBA";
                return null;
            }
            foreach (DataRow row in dataTable.Rows)
            {
                GasCorrectModel model = new GasCorrectModel();
                model.ID = DBTool.ToInt(row["ID"]);//ID
                model.Staion = DBTool.ToString(row["站点名称"]);//站点名称
                model.Sensor = DBTool.ToString(row["传感器"]);//传感器
                model.PT = DBTool.ToDateString(row["PT"],"yyyy-MM-dd");//日期
                // Cumulative readings are rounded down to whole units, while the daily volume PV
                // is kept as stored.
                model.TodayPV = Math.Floor(DBTool.ToDouble(row["当日累计类"]));//当日累计气量
                model.TomPV = Math.Floor(DBTool.ToDouble(row["第二天累计量"]));//第二天累计量
                model.PV = DBTool.ToDouble(row["当日用气量"]);//当日用气量
                model.Remark = DBTool.ToString(row["备注"]);//备注

                Infos.Add(model);
            }
            statusCode = "0000";
            errMsg = "";
            return Infos;
        }

        /// <summary>
        /// Wraps a query in ROW_NUMBER paging. Rows are ordered by the given field, then by sensor
        /// name length and then the name, so with an equal sort key "S2" comes before "S10". The
        /// outer filter keeps row numbers r where StartNum &lt;= r &lt; EndNum.
        /// </summary>
        public string GetPagedQuerySql2(string Sql, string OrderField, int StartNum, int EndNum, bool IsDesc)
        {
            string result = "";
            string desc = "";
            if (IsDesc)
            {
                desc = " desc ";
            }
            // Strips every character except word characters, whitespace, commas, dots and square
            // brackets, because the sort field is spliced directly into the SQL text.
            OrderField = Regex.Replace(OrderField ?? "", @"[^\w\s,\.\[\]]", "");
            // The " desc " suffix follows the whole field list, so with "a,b" only b is sorted
            // descending.
            result = "select * from (select row_number() over ( order by " + OrderField + desc + ", len(传感器),传感器  asc  ) r,* from (" + Sql + ") t) t where t.r >= " + StartNum + " and t.r < " + EndNum;
            return result;
        }

        /// <summary>
        /// 修正日气量
        /// </summary>
        /// <param name="Info"></param>
        /// <param name="statusCode"></param>
        /// <param name="errMsg"></param>
        /// <returns></returns>
        public int CorrectGasValueInfo(GasCorrectModel Info, out string statusCode, out string errMsg)
        {
            // row1 counts rows changed in the daily volume table, and row2 counts rows changed in
            // the management table.
            int row1 = 0;int row2 = 0;
            string sql = @"update 传感器日气量表 set 传感器 = '{0}', PV = '{1}', PT = '{2}',备注 = '{3}' where ID = {4}";
            // Text values have single quotes doubled by EscapeSqlValue; PV and ID are numbers and
            // are inserted as formatted by string.Format.
            sql = string.Format(sql,EscapeSqlValue(Info.Sensor),Info.PV,EscapeSqlValue(Info.PT),EscapeSqlValue(Info.Remark),Info.ID);
            row1 = DatabaseHelper.Instance.ExecuteNonQuery(sql, out errMsg);
            // Looks up the sensor's company, because the corrected value has to be rolled up into
            // that company's daily actual volume.
            string sql1 = string.Format("select 所属公司 from 燃气站点对应表 where 传感器 = '{0}'",EscapeSqlValue(Info.Sensor));
            DataTable dt = DatabaseHelper.Instance.ExecuteDataTable(sql1, out errMsg);
            // When the company is not found, the daily row has already been updated and is not
            // undone; only the status reports 2001.
            if (dt == null || dt.Rows.Count == 0)
            {
                statusCode = "2001";
                errMsg = "EX2001:数据库数据维护失败，请联系DBA";
                return row1;
            }
            // Sums the corrected day's PV over every sensor mapped to the same company.
            string sql2 = @"select SUM(PV) as sum from 传感器日气量表 where 1=1";
            sql2 += string.Format("and PT = '{0}' and 传感器 in (select 传感器 from 燃气站点对应表 where 所属公司 ='{1}')", EscapeSqlValue(Info.PT),EscapeSqlValue(dt.Rows[0]["所属公司"]));
            DataTable dt1 = DatabaseHelper.Instance.ExecuteDataTable(sql2, out errMsg);
            // Writes that sum as the company's actual volume for the same date, in the record
            // keyed by department and specified date.
            string sql3 = string.Format("update 气量管理信息表 set 实际用气量 = '{0}' where 上报部门 = '{1}' and 指定时间 = '{2}'",dt1.Rows[0]["sum"], EscapeSqlValue(dt.Rows[0]["所属公司"]), EscapeSqlValue(Info.PT));
            row2 = DatabaseHelper.Instance.ExecuteNonQuery(sql3,out errMsg);
            // Success requires both updates to change at least one row; otherwise status 2001 is
            // set, but row1 is still returned.
            if(row1 > 0 && row2 > 0)
            {
                statusCode = "0000";
                return row1;
            }
            else
            {
                statusCode = "2001";
                errMsg = "EX2001:数据库数据维护失败，请联系DBA";
                return row1;
            }
        }

        #region 所有公司预测的气量审批
        /// <summary>
        /// 燃气预测
        /// </summary>
        /// <param name="department"></param>
        /// <param name="dateFrom"></param>
        /// <param name="dateTo"></param>
        /// <param name="statusCode"></param>
        /// <param name="errMsg"></param>
        /// <returns></returns>
        public List<GasInfoModel> GetGasPridictExamInfo(string department, string dateFrom, string dateTo, out string statusCode, out string errMsg)
        {
            // This method never changes statusCode. ALLQuery gets it by value, so the "0001" set
            // inside ALLQuery does not reach the caller.
            statusCode = "0000";
            errMsg = "";
            // These six departments are the ones queried when no department is given, and their
            // results are concatenated in this order.
            string[] departments = new string[6] { "燃气公司", "柯桥公司", "昆仑公司", "永盛公司", "鸿大公司", "旗滨公司" };
            List<GasInfoModel> list = new List<GasInfoModel>();
            string strSql = "select ID,指定时间,上报部门,预测时间,周预测气量,周预测审批气量,月预测气量,月预测审批气量,预测审批状态,预测人 from dbo.气量管理信息表 where 1=1";
            {
                // The date filter is applied only when both bounds are given; a bound that fails
                // to parse becomes DateTime.MinValue.
                if (!string.IsNullOrEmpty(dateFrom) && !string.IsNullOrEmpty(dateTo))
                {
                    DateTime dateFromTime = new DateTime();
                    DateTime dateToTime = new DateTime();
                    DateTime.TryParse(dateFrom, out dateFromTime);
                    DateTime.TryParse(dateTo, out dateToTime);
                    strSql += string.Format(" and 指定时间 >= '{0}' and 指定时间 <= '{1}'", dateFromTime.ToString("yyyy-MM-dd"), dateToTime.ToString("yyyy-MM-dd"));
                }
                // A single department gets one ALLQuery call; otherwise each listed department is
                // queried in turn.
                if (!string.IsNullOrWhiteSpace(department))
                {
                    List<GasInfoModel> results = ALLQuery(department, strSql, dateFrom, dateTo, statusCode);
                    list = results;
                }
                else
                {
                    for (int i = 0; i < departments.Length; i++)
                    {
                        List<GasInfoModel> infos = new List<GasInfoModel>();
                        infos = ALLQuery(departments[i], strSql, dateFrom, dateTo, statusCode);
                        for (int j = 0; j < infos.Count; j++)
                            list.Add(infos[j]);
                    }
                }
                return list;
            }
        }
        #endregion

        #region 单个公司的所有预测情况
        /// <summary>
        /// Returns exactly one entry per day from dateFrom to dateTo, inclusive, for one
        /// department. Stored rows fill the days they match, and every other day gets a placeholder
        /// with ID 0 and zero volumes. The row scan is repeated for each day.
        /// </summary>
        public List<GasInfoModel> ALLQuery(string department, string strSql, string dateFrom, string dateTo, string statusCode)
        {
            // The department filter and ordering are appended to a copy of the caller's string, so
            // the base SQL is reused unchanged for each department.
            strSql += string.Format(" and 上报部门 = '{0}'", EscapeSqlValue(department));
            strSql += " order by 指定时间";
            List<GasInfoModel> list = new List<GasInfoModel>();
            DataTable dt = DatabaseHelper.Instance.ExecuteDataTable(strSql);
            // The two branches give the same output when nothing is stored, every day as a
            // placeholder; the empty branch also sets a local "0001".
            if (dt.Rows.Count > 0)
            {
                DateTime dt1 = new DateTime();//起始日期
                DateTime.TryParse(dateFrom, out dt1);
                DateTime dt2 = new DateTime();//结束日期
                DateTime.TryParse(dateTo, out dt2);
                // Each pass adds one entry and advances dt1 exactly once, in either the match path
                // or the placeholder path.
                while (dt1 <= dt2)
                {
                    GasInfoModel gasInfoModel = new GasInfoModel();
                    int i = 0;
                    for (i = 0; i < dt.Rows.Count; i++)
                    {
                        // The match uses exact DateTime equality, so a stored time of day other
                        // than that of dt1 never matches and that day becomes a placeholder.
                        if (Convert.ToDateTime(dt.Rows[i]["指定时间"]) == dt1)
                        {
                            gasInfoModel.ID = DBTool.ToInt(dt.Rows[i]["ID"]);//ID
                            gasInfoModel.SetTime = DBTool.ToDateString(dt.Rows[i]["指定时间"]);//指定时间
                            DateTime dt3 = Convert.ToDateTime(gasInfoModel.SetTime);
                            gasInfoModel.SetStartTime = dt3.ToString("yyyy-MM-dd") + " 8:00:00";
                            gasInfoModel.SetEndTime = dt3.AddDays(1).ToString("yyyy-MM-dd") + " 8:00:00";
                            gasInfoModel.WeekPredictGas = DBTool.ToFloat(dt.Rows[i]["周预测气量"]);//周预测气量
                            gasInfoModel.WeekPredictVerifyGas = DBTool.ToFloat(dt.Rows[i]["周预测审批气量"]);//周预测审批气量
                            gasInfoModel.MonthPredictGas = DBTool.ToFloat(dt.Rows[i]["月预测气量"]);//月预测气量
                            gasInfoModel.MonthPredictVerifyGas = DBTool.ToFloat(dt.Rows[i]["月预测审批气量"]);//月预测审批气量
                            gasInfoModel.ReportDeparment = DBTool.ToString(dt.Rows[i]["上报部门"]);
                            list.Add(gasInfoModel);
                            dt1 = dt1.AddDays(1);                          
                            break;
                        }                      
                    }
                    // i reaches dt.Rows.Count only when the scan found no row for dt1, because a
                    // match leaves the loop early with break.
                    if (i == dt.Rows.Count)//不存在虚拟添加
                    {
                        gasInfoModel.ID = 0;
                        gasInfoModel.SetTime = dt1.ToString("yyyy-MM-dd");
                        DateTime dt4 = Convert.ToDateTime(gasInfoModel.SetTime);
                        gasInfoModel.SetStartTime = dt4.ToString("yyyy-MM-dd") + " 8:00:00";
                        gasInfoModel.SetEndTime = dt4.AddDays(1).ToString("yyyy-MM-dd") + " 8:00:00";
                        gasInfoModel.WeekPredictGas = 0;
                        gasInfoModel.WeekPredictVerifyGas = 0;
                        gasInfoModel.MonthPredictGas = 0;
                        gasInfoModel.MonthPredictVerifyGas = 0;
                        gasInfoModel.ReportDeparment = department;
                        list.Add(gasInfoModel);
                        dt1 = dt1.AddDays(1);
                    }
                }             
            }
            else {
                // This status is only a local copy and does not reach any caller.
                statusCode = "0001";
                DateTime dt1 = new DateTime();
                DateTime.TryParse(dateFrom, out dt1);
                DateTime dt2 = new DateTime();
                DateTime.TryParse(dateTo, out dt2);
                while(dt1 <= dt2)
                {
                    GasInfoModel gasInfoModel = new GasInfoModel();
                    gasInfoModel.ID = 0;
                    gasInfoModel .SetTime = dt1.ToString("yyyy-MM-dd");
                    DateTime dt3 = Convert.ToDateTime(gasInfoModel.SetTime);
                    gasInfoModel.SetStartTime = dt3.ToString("yyyy-MM-dd") + " 8:00:00";
                    gasInfoModel.SetEndTime = dt3.AddDays(1).ToString("yyyy-MM-dd") + " 8:00:00";
                    gasInfoModel.WeekPredictGas = 0;
                    gasInfoModel.WeekPredictVerifyGas = 0;
                    gasInfoModel.MonthPredictGas = 0;
                    gasInfoModel.MonthPredictVerifyGas = 0;
                    gasInfoModel.ReportDeparment = department;
                    list.Add(gasInfoModel);
                    dt1 = dt1.AddDays(1);
                }
            }
            return list;
        }
        #endregion

        #region 周预测气量审核  -- 燃气公司
        /// <summary>
        /// 周预测气量审核
        /// </summary>
        /// <param name="infos"></param>
        /// <param name="statusCode"></param>
        /// <param name="errMsg"></param>
        /// <returns></returns>
        public int WeekPredictGasExamInfo(List<GasInfoModel> infos, out string statusCode, out string errMsg)
        {
            // An empty list returns 0 with status 0000.
            statusCode = "0000";
            errMsg = "";
            int row = 0;
            // Each entry is merged separately. A failure stops the loop, but merges already done
            // stay applied.
            foreach (GasInfoModel info in infos)
            {
                // The MERGE is keyed on specified date plus department. A match updates only the
                // approval state and the weekly approved volume ({3}, {5}); a miss inserts a new
                // record using the remaining values.
                string sql = string.Format(@"merge into dbo.气量管理信息表 t
                        using 
                        (
                            select '{0}' 指定时间,'{1}' 上报部门,'{2}' 预测人,'{3}' 预测审批状态,'{4}' 周预测气量,'{6}' 预测时间
                        ) s on t.指定时间 = s.指定时间 and t.上报部门 = s.上报部门
                        when matched then
                            update set t.预测审批状态 = '{3}',t.周预测审批气量 = '{5}'
                        when not matched then
                            insert (指定时间,上报部门,预测人,预测审批状态,周预测气量,预测时间,周预测审批气量) values (s.指定时间,s.上报部门,s.预测人,'{3}',s.周预测气量,'{6}','{5}');",
                    EscapeSqlValue(info.SetTime), EscapeSqlValue(info.ReportDeparment), EscapeSqlValue(info.PredictMan), EscapeSqlValue(info.PredictVerifyState), info.WeekPredictGas, info.WeekPredictVerifyGas, EscapeSqlValue(info.PredictTime));
                row = DatabaseHelper.Instance.ExecuteNonQuery(sql, out errMsg);
                // Each MERGE must affect exactly one row with no error message, or the method
                // returns 0 with status 1001.
                if (row != 1 || errMsg != "")
                {
                    statusCode = "1001";
                    errMsg = "EX1001：审批预测气量失败";
                    return 0;
                }
            }
            // On success this is the count from the last merge, which is 1.
            return row;
        }
        #endregion

        #region 所有公司预测的月统计
        /// <summary>
        /// 燃气预测
        /// </summary>
        /// <param name="department"></param>
        /// <param name="dateFrom"></param>
        /// <param name="dateTo"></param>
        /// <param name="statusCode"></param>
        /// <param name="errMsg"></param>
        /// <returns></returns>
        public List<GasInfoModel> GetGasPridictExamListInfo(string department, string dateFrom, string dateTo, out string statusCode, out string errMsg)
        {
            // Unlike GetGasPridictExamInfo, all departments come back from one query, and the
            // results are laid out by date only.
            statusCode = "0000";
            errMsg = "";           
            List<GasInfoModel> list = new List<GasInfoModel>();
            string strSql = "select ID,指定时间,上报部门,预测时间,周预测气量,周预测审批气量,月预测气量,月预测审批气量,预测审批状态,预测人 from dbo.气量管理信息表 where 1=1";
            {
                // With no department filter, several departments can have rows on the same day.
                // Only the first one found for each day is used, and the placeholders carry the
                // empty department value.
                if (!string.IsNullOrWhiteSpace(department))
                {
                    strSql += string.Format(" and 上报部门 = '{0}'", EscapeSqlValue(department));
                }
                // The date filter is applied only when both bounds are given; a bound that fails
                // to parse becomes DateTime.MinValue.
                if (!string.IsNullOrEmpty (dateFrom) && !string.IsNullOrEmpty (dateTo))
                {
                    DateTime dateFromTime = new DateTime();
                    DateTime dateToTime = new DateTime();
                    DateTime.TryParse(dateFrom, out dateFromTime);
                    DateTime.TryParse(dateTo, out dateToTime);
                    strSql += string.Format(" and 指定时间 >= '{0}' and 指定时间 <= '{1}'", dateFromTime.ToString("yyyy-MM-dd"), dateToTime.ToString("yyyy-MM-dd"));
                }                   
                strSql += " order by 指定时间";
                DataTable dt = DatabaseHelper.Instance.ExecuteDataTable(strSql);
                // A null table means the query failed, so null is returned with status 1001
                // instead of an empty list.
                if (dt == null)
                {
                    statusCode = "1001";
                    errMsg = "EX1001：查询气量数据失败";
                    return null;
                }
                DateTime dt1 = new DateTime();//起始日期
                DateTime.TryParse(dateFrom, out dt1);
                DateTime dt2 = new DateTime();//结束日期
                DateTime.TryParse(dateTo, out dt2);
                // Produces one entry per day from dateFrom to dateTo, inclusive; each pass
                // advances dt1 exactly once.
                while (dt1 <= dt2)
                {
                    GasInfoModel gasInfoModel = new GasInfoModel();
                    int i = 0;
                    for (i = 0; i < dt.Rows.Count; i++)
                    {
                        // The match uses exact DateTime equality, so a stored time of day other
                        // than that of dt1 is not matched.
                        if (Convert.ToDateTime(dt.Rows[i]["指定时间"]) == dt1)
                        {
                            gasInfoModel.ID = DBTool.ToInt(dt.Rows[i]["ID"]);//ID
                            gasInfoModel.SetTime = Convert.ToDateTime(dt.Rows[i]["指定时间"]).ToString("yyyy-MM-dd");//指定时间
                            DateTime dt3 = Convert.ToDateTime(gasInfoModel.SetTime);
                            gasInfoModel.SetStartTime = dt3.ToString("yyyy-MM-dd") + " 8:00:00";
                            gasInfoModel.SetEndTime = dt3.AddDays(1).ToString("yyyy-MM-dd") + " 8:00:00";
                            gasInfoModel.WeekPredictGas = DBTool.ToFloat(dt.Rows[i]["周预测气量"]);//周预测气量
                            gasInfoModel.WeekPredictVerifyGas = DBTool.ToFloat(dt.Rows[i]["周预测审批气量"]);//周预测审批气量
                            gasInfoModel.MonthPredictGas = DBTool.ToFloat(dt.Rows[i]["月预测气量"]);//月预测气量
                            gasInfoModel.MonthPredictVerifyGas = DBTool.ToFloat(dt.Rows[i]["月预测审批气量"]);//月预测审批气量
                            gasInfoModel.ReportDeparment = DBTool.ToString(dt.Rows[i]["上报部门"]);
                            list.Add(gasInfoModel);
                            dt1 = dt1.AddDays(1);                         
                            break;
                        }                      
                    }
                    // Reached only when no row matched dt1, so that day gets a placeholder with ID
                    // 0 and zero volumes.
                    if (i == dt.Rows.Count)//补全虚拟数据
                    {
                        gasInfoModel.ID = 0;
                        gasInfoModel.SetTime = dt1.ToString("yyyy-MM-dd");
                        DateTime dt3 = Convert.ToDateTime(gasInfoModel.SetTime);
                        gasInfoModel.SetStartTime = dt3.ToString("yyyy-MM-dd") + " 8:00:00";
                        gasInfoModel.SetEndTime = dt3.AddDays(1).ToString("yyyy-MM-dd") + " 8:00:00";
                        gasInfoModel.WeekPredictGas = 0;
                        gasInfoModel.WeekPredictVerifyGas = 0;
                        gasInfoModel.MonthPredictGas = 0;
                        gasInfoModel.MonthPredictVerifyGas = 0;
                        gasInfoModel.ReportDeparment = department;
                        list.Add(gasInfoModel);
                        dt1 = dt1.AddDays(1);
                    }
                }
                // The list has one entry per day, even when the table returned no rows.
                return list;
            }
        }
        #endregion

        /// <summary>
        /// 转义SQL字符串值中的单引号
        /// </summary>
        /// <param name="value"></param>
        /// <returns></returns>
        private static string EscapeSqlValue(object value)
        {
            // Doubles every single quote so that a value placed inside '...' in SQL text stays one
            // literal. For example, a'b becomes a''b. A null value converts to an empty string.
            return Convert.ToString(value).Replace("'", "''");
        }
    }
}
