/*
 * Queries large maintenance events joined with their handling records, filters them by
 * planned-date overlap, maintenance type and a keyword, and either returns them as
 * SpecialTunnelTaskInfo objects or writes them into an .xls statistics sheet.
 * GetSpecialTunnelTaskList builds the SQL, counts the matches, optionally wraps the query for
 * paging and maps the rows. ExportSpecialTunnelTaskUrl calls it with paging off and lays out
 * title, header, data and signature rows with NPOI. It then saves the workbook under a fresh GUID
 * folder and returns the file's relative path. Both methods report their outcome through the
 * statusCode and errMsg out parameters instead of throwing.
 */
using System;
using CityServer.LogManager;
using CityServer.DataTypes;
using System.Collections.Generic;
using CityServer.Lawer;
using System.Data;

using NPOI.HSSF.UserModel;
using NPOI.HSSF.Util;
using NPOI.SS.UserModel;
using NPOI.SS.Util;
using System.IO;
//using CityServer.MapServer.MapMaker;

namespace CityServer.Maintenance.PeldaVex
{
    #region 接口端实现
    /// <summary>
    /// 统计管理的实现类
    /// </summary>
    public partial class StatisticsManageOper
    {
        /// <summary>
        /// 隧道、泵站（截污言）专项任务统计
        /// </summary>
        /// <returns></returns>
        public List<SpecialTunnelTaskInfo> GetSpecialTunnelTaskList(int pageSize, int pageIndex, string dateFrom, string dateTo, string eventType, string eventInfo, out int totalNum, out string statusCode, out string errMsg)
        {
            // Success defaults; they are overwritten only on the database-error path below.
            statusCode = "0000";
            errMsg = "";
            totalNum = 0;
            string strSql = "";
            List<SpecialTunnelTaskInfo> SpecialTunnelTask = new List<SpecialTunnelTaskInfo>();

            // The base query drops events whose status is 无效 and rows flagged as deleted, treating
            // a NULL 是否删除 as not deleted; every optional filter is then appended with a leading "
            // and".
            strSql = @"select t.事件编号,t.养护维修类型,t.项目编号,t.养护维修任务名称,t.养护维修任务要求,t.计划开始时间,t.计划结束时间,
                   t1.养护维修人名称,t1.养护维修单位,t1.负责人名称
                   from 大型养护事件信息表 t join 大型养护处理信息表 t1 on t.工单编号=t1.工单编号
                   where t.事件状态!='无效' and (t.是否删除 !=1 or t.是否删除 is null)";
            // The date filter applies only when both ends are given. It keeps any task whose
            // planned period overlaps the range: the task ends on or after dateFrom and starts on
            // or before dateTo, so a task running across dateFrom still matches.
            if (!string.IsNullOrWhiteSpace(dateFrom) && !string.IsNullOrWhiteSpace(dateTo))
            { 
                // Each single quote is doubled before the value goes into the literal, so an input
                // of a'b becomes 'a''b' in the SQL.
                strSql += string.Format("  and t.计划结束时间 >='{0}' and t.计划开始时间<='{1}'", dateFrom.Replace("'", "''"), dateTo.Replace("'", "''"));            
            }
            if (!string.IsNullOrWhiteSpace(eventType))
            { 
                // Exact match on the maintenance type, applied only when eventType has non-blank
                // text.
                strSql+=  string.Format("  and t.养护维修类型='{0}'", eventType.Replace("'", "''"));
            }
            if (!string.IsNullOrWhiteSpace(eventInfo))
            { 
                // The keyword is a substring match against either the project number or the
                // implementing unit, so a row qualifies if either column contains it.
                strSql += string.Format("  and (t.项目编号 like '%{0}%' or t1.养护维修单位  like '%{0}%')", eventInfo.Replace("'", "''"));            
            }

       
            // Counted before any paging is applied, so totalNum is the full filtered count, not
            // the size of the returned page.
            totalNum = DataBaseHelper.GetRecordCount(strSql, out errMsg);

            DataTable dtEvent;
            // Paging needs both values positive; a zero or negative in either one returns every
            // match. The export passes 0, 0 for this reason.
            if (pageSize > 0 && pageIndex > 0)
            {
                // Example: pageSize 10 and pageIndex 3 give minRow 21 and maxRow 31, which are
                // passed with the ordering column 事件编号 to the paged-SQL helper.
                int minRow = pageSize * (pageIndex - 1) + 1;
                int maxRow = pageSize * pageIndex + 1;
                strSql = DataBaseHelper.GetPagedQuerySql2(strSql, "事件编号", minRow, maxRow, true);
            }
            else
            {
                // The unpaged query is ordered by event number, newest first.
                strSql += " order by 事件编号 desc";
            }            
            dtEvent = DataBaseHelper.ExecuteDataTable(strSql, out errMsg);
            // A failure is detected either as a null table or as a non-empty errMsg from the
            // helper. The helper's message is replaced with a fixed text, and an empty list is
            // returned.
            if (dtEvent == null || !string.IsNullOrWhiteSpace(errMsg))
            {
                statusCode = "1008";
                errMsg = "数据库查询错误！";
                return SpecialTunnelTask;
            }
            if (dtEvent.Rows.Count > 0)
            {
                //该字段暂给字段为空
                foreach (DataRow row in dtEvent.Rows)
                {
                    // 事件编号 is selected for ordering and paging only and is not mapped. Dates go
                    // through ToDateString, and 备注 is always left empty.
                    SpecialTunnelTaskInfo model = new SpecialTunnelTaskInfo()
                    {
                        养护维修类型 = DBTool.ToString(row["养护维修类型"]),
                        项目编号 = DBTool.ToString(row["项目编号"]),
                        任务名称 = DBTool.ToString(row["养护维修任务名称"]),
                        任务要求 = DBTool.ToString(row["养护维修任务要求"]),
                        计划开始时间 = DBTool.ToDateString(row["计划开始时间"]),
                        计划结束时间 = DBTool.ToDateString(row["计划结束时间"]),
                        维修人名称 = DBTool.ToString(row["养护维修人名称"]),
                        实施单位 = DBTool.ToString(row["养护维修单位"]),
                        项目负责人 = DBTool.ToString(row["负责人名称"]),
                        备注 = ""
                    };
                    SpecialTunnelTask.Add(model);
                }
            }

            return SpecialTunnelTask;
        }
        /// <summary>
        /// 导出"隧道、泵站（截污言）专项任务"Excel
        /// </summary>
        /// <returns></returns>
        public List<string> ExportSpecialTunnelTaskUrl(string dateFrom, string dateTo, string eventType, string eventInfo, out string statusCode, out string errMsg)
        {
            statusCode = "0000";
            errMsg = "";
            List<string> strUrlList = new List<string>();
            string exportFolder = "";
            // A new GUID per call gives each export its own folder, so concurrent exports with the
            // same file name do not overwrite each other.
            string downFolderGuid = System.Guid.NewGuid().ToString();
            string newRelativePath = "\\BufFile\\OutFiles\\DownLoadFiles\\ExportExcel\\" + downFolderGuid;//相对程序执行路径
            // The folder sits two levels above the application base directory. For a base of
            // D:\Site\bin\ ending in a separator, the first GetParent yields D:\Site\bin and the
            // second yields D:\Site.
            exportFolder = System.IO.Directory.GetParent(System.IO.Directory.GetParent(AppDomain.CurrentDomain.BaseDirectory).FullName).FullName + newRelativePath;
            if (Directory.Exists(exportFolder) == false)
            {
                Directory.CreateDirectory(exportFolder);
            }

            string fileName = "隧道、泵站（截污言）专项任务统计表.xls";
            // newPath is the absolute location the file is written to. retPath is the same
            // location relative to the parent folder, and only retPath is returned.
            string newPath = exportFolder + "\\" + fileName;
            string retPath = newRelativePath + "\\" + fileName;
            string abSPath = System.IO.Directory.GetParent(System.IO.Directory.GetParent(AppDomain.CurrentDomain.BaseDirectory).FullName).FullName + "\\BufFile\\OutFiles\\UploadFiles\\";
            try
            {
                // Document summary properties (company, author, creation time) are set on the
                // workbook before any sheet is built.
                HSSFWorkbook workbook = new HSSFWorkbook();
                NPOI.HPSF.DocumentSummaryInformation dsi = NPOI.HPSF.PropertySetFactory.CreateDocumentSummaryInformation();
                dsi.Company = "ExampleSoft";
                NPOI.HPSF.SummaryInformation si = NPOI.HPSF.PropertySetFactory.CreateSummaryInformation();
                si.Author = "ExampleSoft";
                si.LastAuthor = "ExampleSoft";
                si.CreateDateTime = DateTime.Now;
                workbook.DocumentSummaryInformation = dsi;
                workbook.SummaryInformation = si;

                // Cell styles and fonts belong to the workbook. Each one is created once here and
                // shared by every cell that uses it.
                HSSFCellStyle style3 = workbook.CreateCellStyle() as HSSFCellStyle;
                HSSFFont font3 = workbook.CreateFont() as HSSFFont;
                font3.Boldweight = Convert.ToInt16(FontBoldWeight.Bold);
                font3.FontName = "宋体";
                font3.FontHeightInPoints = 12;//字号
                style3.Alignment = NPOI.SS.UserModel.HorizontalAlignment.Center;//水平居中
                style3.VerticalAlignment = NPOI.SS.UserModel.VerticalAlignment.Center;//垂直居中
                style3.SetFont(font3);

                style3.BorderLeft = style3.BorderRight = style3.BorderTop = style3.BorderBottom = NPOI.SS.UserModel.BorderStyle.Thin;
                style3.WrapText = true;
                HSSFCellStyle style5 = workbook.CreateCellStyle() as HSSFCellStyle;
                style5.CloneStyleFrom(style3);
                style5.Alignment = NPOI.SS.UserModel.HorizontalAlignment.Left;

                HSSFCellStyle style6 = workbook.CreateCellStyle() as HSSFCellStyle;
                style6.CloneStyleFrom(style3);
                style6.FillForegroundColor = 22;
                style6.FillPattern = NPOI.SS.UserModel.FillPattern.LeastDots;
                style6.FillBackgroundColor = 22;

                HSSFCellStyle style7 = workbook.CreateCellStyle() as HSSFCellStyle;
                style7.CloneStyleFrom(style6);
                style7.BorderLeft = style7.BorderRight = style7.BorderTop = style7.BorderBottom = NPOI.SS.UserModel.BorderStyle.None;

                HSSFCellStyle style8 = workbook.CreateCellStyle() as HSSFCellStyle;
                HSSFFont font8 = workbook.CreateFont() as HSSFFont;
                font8.FontName = "仿宋";
                font8.FontHeightInPoints = 10;//字号
                style8.BorderLeft = style8.BorderRight = style8.BorderTop = style8.BorderBottom = NPOI.SS.UserModel.BorderStyle.Thin;
                style8.WrapText = true;
                style8.Alignment = NPOI.SS.UserModel.HorizontalAlignment.Center;//水平居中
                style8.VerticalAlignment = NPOI.SS.UserModel.VerticalAlignment.Center;//垂直居中
                style8.SetFont(font8);

                HSSFCellStyle style9 = workbook.CreateCellStyle() as HSSFCellStyle;
                style9.CloneStyleFrom(style8);
                style9.BorderLeft = style9.BorderRight = style9.BorderTop = style9.BorderBottom = NPOI.SS.UserModel.BorderStyle.None;


                HSSFCellStyle style10 = workbook.CreateCellStyle() as HSSFCellStyle;
                HSSFFont font10 = workbook.CreateFont() as HSSFFont;
                font10.FontName = "黑体";
                font10.FontHeightInPoints = 20;//字号
                style10.BorderLeft = style10.BorderRight = style10.BorderTop = style10.BorderBottom = NPOI.SS.UserModel.BorderStyle.None;
                style10.WrapText = true;
                style10.Alignment = NPOI.SS.UserModel.HorizontalAlignment.Center;//水平居中
                style10.VerticalAlignment = NPOI.SS.UserModel.VerticalAlignment.Center;//垂直居中
                style10.SetFont(font10);

                //获取相关数据列表
                int totalNum = 0;
                // The query runs with paging disabled, so the sheet contains every filtered row
                // ordered by event number descending. Its statusCode and errMsg become this
                // method's outputs unless a later exception overrides them.
                List<SpecialTunnelTaskInfo> DataList = GetSpecialTunnelTaskList(0, 0, dateFrom, dateTo, eventType, eventInfo, out totalNum, out statusCode, out errMsg);

                int rowNum = 0;//定位当前行
                HSSFSheet Sheet = workbook.CreateSheet("统计表") as HSSFSheet;
                // There are 11 columns. Widths are in 1/256 of a character, so the index column
                // gets 256*6+200 = 1736 units and each of the other ten columns gets 256*12+200 =
                // 3272.
                for (int i = 0; i < 11; i++)
                {
                    if (i == 0)
                    {
                        Sheet.SetColumnWidth(i, 256 * 6 + 200);
                    }
                    else
                    {
                        Sheet.SetColumnWidth(i, 256 * 12 + 200);
                    }
                }

                //标题：
                Sheet.CreateRow(rowNum).CreateCell(0).CellStyle = style10;
                // The title cell is merged over rows 0–1 and all columns 0–10, with borders
                // cleared around the merged area.
                Sheet.GetRow(rowNum).GetCell(0).SetCellValue("隧道、泵站（截污言）专项任务统计表");
                CellRangeAddress region = new CellRangeAddress(rowNum, rowNum + 1, 0, 10);
                Sheet.AddMergedRegion(region); //合并指定区域单元格
                Sheet.SetEnclosedBorderOfRegion(region, BorderStyle.None, (short)HSSFColor.Black.Index);
                // The title occupies two rows, so the fill-in line for reporting unit and time
                // goes on row 2.
                rowNum += 2;

                Sheet.CreateRow(rowNum);
                // Row heights are in twentieths of a point, so 400 is 20 pt.
                Sheet.GetRow(rowNum).Height = 400;
                Sheet.GetRow(rowNum).CreateCell(0).CellStyle = style5;
                Sheet.GetRow(rowNum).GetCell(0).SetCellValue("填报单位：                                                                      填报时间：");
                CellRangeAddress region2 = new CellRangeAddress(rowNum, rowNum, 0, 10);
                Sheet.AddMergedRegion(region2); //合并指定区域单元格
                Sheet.SetEnclosedBorderOfRegion(region2, BorderStyle.None, (short)HSSFColor.Black.Index);
                rowNum += 1;

                // Row 3 holds the 11 column headings in style8. Its height of 520 is 26 pt.
                Sheet.CreateRow(rowNum);
                Sheet.GetRow(rowNum).Height = 520;
                for (int i = 0; i < 7; i++)
                {
                    Sheet.GetRow(rowNum).CreateCell(i).CellStyle = style8;
                }

                Sheet.GetRow(rowNum).CreateCell(0).CellStyle = style8;
                Sheet.GetRow(rowNum).GetCell(0).SetCellValue("序号");
                Sheet.GetRow(rowNum).CreateCell(1).CellStyle = style8;
                Sheet.GetRow(rowNum).GetCell(1).SetCellValue("养护维修类型");
                Sheet.GetRow(rowNum).CreateCell(2).CellStyle = style8;
                Sheet.GetRow(rowNum).GetCell(2).SetCellValue("项目编号");
                Sheet.GetRow(rowNum).CreateCell(3).CellStyle = style8;
                Sheet.GetRow(rowNum).GetCell(3).SetCellValue("任务名称");
                Sheet.GetRow(rowNum).CreateCell(4).CellStyle = style8;
                Sheet.GetRow(rowNum).GetCell(4).SetCellValue("任务要求");
                Sheet.GetRow(rowNum).CreateCell(5).CellStyle = style8;
                Sheet.GetRow(rowNum).GetCell(5).SetCellValue("计划开始时间");
                Sheet.GetRow(rowNum).CreateCell(6).CellStyle = style8;
                Sheet.GetRow(rowNum).GetCell(6).SetCellValue("计划结束时间");
                Sheet.GetRow(rowNum).CreateCell(7).CellStyle = style8;
                Sheet.GetRow(rowNum).GetCell(7).SetCellValue("维修人名称");
                Sheet.GetRow(rowNum).CreateCell(8).CellStyle = style8;
                Sheet.GetRow(rowNum).GetCell(8).SetCellValue("实施单位");
                Sheet.GetRow(rowNum).CreateCell(9).CellStyle = style8;
                Sheet.GetRow(rowNum).GetCell(9).SetCellValue("项目负责人");
                Sheet.GetRow(rowNum).CreateCell(10).CellStyle = style8;
                Sheet.GetRow(rowNum).GetCell(10).SetCellValue("备注");
                rowNum += 1;
                // Data starts on row 4, one sheet row per task. With two tasks they land on rows 4
                // and 5, and the signature row follows on row 6.
                for (int i = 0; i < DataList.Count; i++)
                {
                    Sheet.CreateRow(rowNum);
                    // 720 twentieths of a point gives 36 pt rows, leaving room for wrapped task
                    // text.
                    Sheet.GetRow(rowNum).Height = 720;
                    for (int j = 0; j < 11; j++)
                    {
                        Sheet.GetRow(rowNum).CreateCell(j).CellStyle = style8;
                    }
                    // The sequence number is written as a number starting at 1, independent of the
                    // event number.
                    Sheet.GetRow(rowNum).GetCell(0).SetCellValue(i + 1);
                    Sheet.GetRow(rowNum).GetCell(1).SetCellValue(DataList[i].养护维修类型);
                    Sheet.GetRow(rowNum).GetCell(2).SetCellValue(DataList[i].项目编号);
                    Sheet.GetRow(rowNum).GetCell(3).SetCellValue(DataList[i].任务名称);
                    Sheet.GetRow(rowNum).GetCell(4).SetCellValue(DataList[i].任务要求);
                    Sheet.GetRow(rowNum).GetCell(5).SetCellValue(DataList[i].计划开始时间);
                    Sheet.GetRow(rowNum).GetCell(6).SetCellValue(DataList[i].计划结束时间);
                    Sheet.GetRow(rowNum).GetCell(7).SetCellValue(DataList[i].维修人名称);
                    Sheet.GetRow(rowNum).GetCell(8).SetCellValue(DataList[i].实施单位);
                    Sheet.GetRow(rowNum).GetCell(9).SetCellValue(DataList[i].项目负责人);
                    Sheet.GetRow(rowNum).GetCell(10).SetCellValue("");
                    rowNum += 1;
                }
                // The signature line for filler and reviewer sits directly after the last data row
                // and is merged across all 11 columns. With no data it falls right after the
                // header.
                Sheet.CreateRow(rowNum);
                Sheet.GetRow(rowNum).Height = 480;
                Sheet.GetRow(rowNum).CreateCell(0).CellStyle = style5;
                Sheet.GetRow(rowNum).GetCell(0).SetCellValue("填表人：                                                                         审核人：");
                Sheet.AddMergedRegion(new CellRangeAddress(rowNum, rowNum, 0, 10)); //合并指定区域单元格
                Sheet.SetEnclosedBorderOfRegion(new CellRangeAddress(rowNum, rowNum, 0, 10), BorderStyle.None, (short)HSSFColor.Black.Index);

                SetPrintStyle(Sheet);

                // The workbook is serialized only after all rows and print settings are in place.
                // FileMode.Create replaces any existing file at that path.
                FileStream fs = new FileStream(newPath, FileMode.Create);
                workbook.Write(fs);
                fs.Close();

                // The path is added only after a successful write, so any exception leaves the
                // list empty.
                strUrlList.Add(retPath);
            }
            catch (Exception ex)
            {
                // Any exception during folder-relative file building or writing is reported as
                // 13002 with the exception message, replacing any earlier status.
                statusCode = "13002";
                errMsg = ex.Message;
            }
            // A successful export returns a single relative path. An empty list means the workbook
            // was not written.
            return strUrlList;
        }
    }
    #endregion
}
