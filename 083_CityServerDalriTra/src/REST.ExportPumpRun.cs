/*
 * Builds a pump-station operation report as an Excel download, and supplies two helpers that run
 * SQL text against the SCADA or patrol database. ExportPumpRunReport picks a day, month or year
 * query from reportType and loads an .xls template from the config folder. It writes a title, a
 * date label and one styled row per result item, then returns the workbook bytes as a stream. It
 * also sets the HTTP headers so the browser saves the stream as an attachment.
 */
using CityServer.DataTypes;
using NPOI.HSSF.UserModel;
using NPOI.HSSF.Util;
using NPOI.SS.UserModel;
using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using System.Linq;
using System.ServiceModel;
using System.ServiceModel.Activation;
using System.ServiceModel.Web;
using System.IO;
using Newtonsoft.Json.Linq;
using Newtonsoft.Json;
using CityServer.Lawer;
using CityServer.DalriTra.supportClasses;
using System.Text;
using System.Web;
using System.Data;

namespace CityServer.DalriTra
{
    public partial class REST : IREST
    {

        #region 泵站运行日、月、年报表方法
        /// <summary>
        /// The report type chooses both the data query and the wording of the title and date label,
        /// and the time string is passed to the query unchanged.
        /// </summary>
        public Stream ExportPumpRunReport(string pumpType,string reportType,string time) 
        {
            List<PumpRunReportItem> items;
            string time2="";
            string typename="";
            if (reportType == "day")
            {
                items = PumpRunDailyReportQuery(pumpType,time);
                time2 = "查询日期：" + time;
                typename = pumpType+"泵站日运行报表";
                
            }
            else if (reportType == "month")
            {
                items = PumpRunMonthReportQuery(pumpType,time);
                time2 = "查询月份：" + time;
                typename = pumpType+"泵站月运行报表";
            }
            else
            {
                // Any reportType other than "day" or "month", including null, falls through to the
                // yearly query.
                items = PumpRunYearReportQuery(pumpType,time);
                time2 = "查询年份：" + time;
                typename = pumpType+"泵站年运行报表";
            }
            // The template path is built with backslashes under AppHome.ConfigCenter, so the file
            // must exist there or the FileStream below throws.
            string tmp = AppHome.ConfigCenter + "\\" + AppConfigXml.SolutionName + "\\ExcelTemplet";
            HSSFWorkbook workbook = null;
            // The file stream is closed once HSSFWorkbook has read it, so every later edit works
            // on the in-memory workbook only.
            using (FileStream fileStream = new FileStream(tmp + "\\监管平台\\泵站运行报表.xls", System.IO.FileMode.Open, System.IO.FileAccess.Read))
            {
                workbook = new HSSFWorkbook(fileStream);
            }
            HSSFSheet sheet = (HSSFSheet)workbook.GetSheetAt(0);
            //下面为添加一行一列的单元格样式
            HSSFCellStyle style2 = (HSSFCellStyle)workbook.CreateCellStyle();
            // style1 (borderless) is used for the date label, and style3 (centred, 18-point font2)
            // for the title.
            HSSFCellStyle style1 = (HSSFCellStyle)workbook.CreateCellStyle();
            HSSFCellStyle style3 = (HSSFCellStyle)workbook.CreateCellStyle();

            style1.BorderBottom = BorderStyle.None;
            style1.BorderTop = BorderStyle.None;
            style1.BorderLeft = BorderStyle.None;
            style1.BorderRight = BorderStyle.None;
            style1.FillForegroundColor = NPOI.HSSF.Util.HSSFColor.White.Index; //设置填充色
            style3.BorderBottom = BorderStyle.None;
            style3.BorderTop = BorderStyle.None;
            style3.BorderLeft = BorderStyle.None;
            style3.BorderRight = BorderStyle.None;
            style3.FillForegroundColor = NPOI.HSSF.Util.HSSFColor.White.Index; 
            style3.Alignment = HorizontalAlignment.Center;

            //设置单元格数据边框粗细
            style2.BorderBottom = BorderStyle.Medium;
            style2.BorderTop = BorderStyle.Medium;
            style2.BorderLeft = BorderStyle.Medium;
            style2.BorderRight = BorderStyle.Medium;
            style2.FillForegroundColor = NPOI.HSSF.Util.HSSFColor.White.Index; //设置背景色
            // The "@" data format marks the data cells as text in Excel.
            style2.DataFormat = workbook.CreateDataFormat().GetFormat("@");

            IFont font1 = workbook.CreateFont();        // 字体格式，可以设置字体颜色、字体大小等
            font1.FontHeightInPoints = 10;              // 设置字体大小
            font1.Boldweight = 500;
            font1.FontName = "宋体";

            IFont font2 = workbook.CreateFont();
            font2.FontHeightInPoints = 18;
            font2.Boldweight = 500;
            font2.FontName = "宋体";

            style2.SetFont(font1);
            style1.SetFont(font1);
            style3.SetFont(font2);


            try
            {
                //添加标题
                sheet.CreateRow(1).CreateCell(1).SetCellValue(typename);
                sheet.GetRow(1).GetCell(1).CellStyle = style3;

                //添加时间范围
                sheet.CreateRow(3).CreateCell(1).SetCellValue(time2);
                sheet.GetRow(3).GetCell(1).CellStyle = style1;

                for (int i = 0; i < items.Count; i++)
                {
                    // Each row is created first, and every value cell is then created with
                    // CreateCell before it is styled with GetCell, because GetCell returns nothing
                    // for a cell that does not exist.
                    sheet.CreateRow(i + 7).CreateCell(1).SetCellValue(items[i].time);//新建一行后，会在excel文件中创建一行，但数据需要添加到单元格中，没有单元格的话就会报错
                    sheet.GetRow(i + 7).GetCell(1).CellStyle = style2;
                    sheet.GetRow(i + 7).CreateCell(2).SetCellValue(items[i].b1);
                    sheet.GetRow(i + 7).GetCell(2).CellStyle = style2;
                    sheet.GetRow(i + 7).CreateCell(3).SetCellValue(items[i].b2);
                    sheet.GetRow(i + 7).GetCell(3).CellStyle = style2;
                    sheet.GetRow(i + 7).CreateCell(4).SetCellValue(items[i].b3);
                    sheet.GetRow(i + 7).GetCell(4).CellStyle = style2;
                    sheet.GetRow(i + 7).CreateCell(5).SetCellValue(items[i].b4);
                    sheet.GetRow(i + 7).GetCell(5).CellStyle = style2;
                    sheet.GetRow(i + 7).CreateCell(6).SetCellValue(items[i].b5);
                    sheet.GetRow(i + 7).GetCell(6).CellStyle = style2;
                    sheet.GetRow(i + 7).CreateCell(7).SetCellValue(items[i].csl);
                    sheet.GetRow(i + 7).GetCell(7).CellStyle = style2;
                    sheet.GetRow(i + 7).CreateCell(8).SetCellValue(items[i].bgl);
                    sheet.GetRow(i + 7).GetCell(8).CellStyle = style2;
                }
            }
            catch (Exception e)
            {
                throw new Exception(e.Message);
            }
            MemoryStream stream = new MemoryStream();
            workbook.Write(stream);
            ///////////////IE下中文导致文件名出错////////
            string filename = HttpUtility.UrlEncode(Path.GetFileName(typename + "_" + time + ".xls"), Encoding.UTF8);
            // The filename*=UTF-8'' form tells the browser that the name is percent-encoded UTF-8.
            WebOperationContext.Current.OutgoingResponse.Headers.Add("Content-Disposition", "attachment;filename*=UTF-8''" + filename);
            WebOperationContext.Current.OutgoingResponse.ContentType = "application/ms-excel";
            // After workbook.Write the first stream's position is at its end, so the bytes are
            // copied into a new MemoryStream that starts at position 0 for the caller to read.
            var result = new MemoryStream(stream.ToArray());
            return result;
        }
        #endregion

        #region 系统内部方法
        /// <summary>
        /// 直接执行于本系统SCADA数据库的sql语句，并将查询结果以DataTable的方式返回
        /// </summary>
        /// <param name="sql"></param>
        /// <returns></returns>
        private DataTable GetScadaTable(string sql)
        {
            // The SQL is run exactly as given, with no parameters. Fill adds the result columns,
            // so a query that matches nothing returns a DataTable with columns but no rows.
            DataTable dt = new DataTable();
            // The using blocks already close and dispose the connection and command, so the
            // explicit Close and Dispose calls below repeat that work without harm.
            using (SqlConnection cn = new SqlConnection(ConnectionStringManager.SCADAConnectionString))
            {
                cn.Open();
                using (SqlCommand cmd = cn.CreateCommand())
                {
                    cmd.CommandText = sql;
                    using (SqlDataAdapter sda = new SqlDataAdapter(cmd))
                    {
                        sda.Fill(dt);
                    }
                    cmd.Dispose();
                }
                cn.Close();
                cn.Dispose();
            }
            return dt;
        }
        /// <summary>
        /// 直接执行于巡查数据库的sql语句，并将查询结果以DataTable的方式返回
        /// </summary>
        /// <param name="sql"></param>
        /// <returns></returns>
        private DataTable GetPatrolTable(string sql)
        {
            // Works exactly like GetScadaTable but reads
            // ConnectionStringManager.PatrolConnectionString, so the same SQL text reaches the
            // patrol database.
            DataTable dt = new DataTable();
            using (SqlConnection cn = new SqlConnection(ConnectionStringManager.PatrolConnectionString))
            {
                cn.Open();
                using (SqlCommand cmd = cn.CreateCommand())
                {
                    cmd.CommandText = sql;
                    using (SqlDataAdapter sda = new SqlDataAdapter(cmd))
                    {
                        sda.Fill(dt);
                    }
                    cmd.Dispose();
                }
                cn.Close();
                cn.Dispose();
            }
            return dt;
        }
        #endregion
    }
}
