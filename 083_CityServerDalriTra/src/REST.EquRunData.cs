/*
 * Builds equipment-run reports for a REST service. ExportEquRunReport5 fetches day, month or year
 * entries from EquRunDayReport5, EquRunMonthReport5 or EquRunYearReport5, writes them into an
 * in-memory copy of an .xls template with NPOI, and returns the workbook as a download stream.
 * GetDayData, GetMonthData and GetYearData each open a connection from the "wsReport" connection
 * string and fill a DataTable from a stored procedure, picking the report by a number. AddData
 * reads sensor history through GetScadaTable and expands it into hourly rows. It then records, for
 * each row whose value is 1, the seconds until that sensor's next row.
 */
using System;
using System.Collections.Generic;
using System.ServiceModel;
using System.Text;
using CityServer.DataTypes;
using System.Data;
using System.ServiceModel.Web;
using System.IO;
using CityServer.DalriTra.supportClasses;
using System.Text.RegularExpressions;
using CityServer.Lawer;
using System.Data.Common;
using System.Data.SqlClient;
using System.Web;
using NPOI.HSSF.UserModel;
using NPOI.SS.UserModel;

namespace CityServer.DalriTra
{

    public partial class REST : IREST
    {
        #region supportClasses
        /// <summary>
        /// Returns an .xls download whose title, label and rows depend on reportType, and sets the
        /// response headers as a side effect, so it only works inside a web operation where
        /// WebOperationContext.Current is set.
        /// </summary>
        public Stream ExportEquRunReport5(string reportType,string time)
        {
            List<EquRunReportData5> reportData=null;
            string tempStr="";
            string reportName="";
            #region 获得导出EXCEL所需要的数据
            // Any reportType other than "day" or "month", null included, falls through to the year
            // report, with time passed unchanged to the chosen method.
            if (reportType == "day")
            {
                reportData = EquRunDayReport5(time);
                tempStr = "查询日期：" + time;
                reportName = "天津生态城污水处理厂设备运行日报表-5";
            }
            else if (reportType == "month")
            {
                reportData = EquRunMonthReport5(time);
                tempStr = "查询月份：" + time;
                reportName = "天津生态城污水处理厂设备运行月报表-5";
            }
            else
            {
                reportData = EquRunYearReport5(time);
                tempStr = "查询年份：" + time;
                reportName = "天津生态城污水处理厂设备运行年报表-5";
            }
            #endregion
            #region 生成导出的EXCEL文档
            // The template folder is built from AppHome.ConfigCenter and
            // AppConfigXml.SolutionName, and the template itself sits in a subfolder below it.
            string path = AppHome.ConfigCenter + @"\" + AppConfigXml.SolutionName + @"\ExcelTemplet";
            HSSFWorkbook wb = null;
            HSSFSheet sheet;
            HSSFCellStyle cellStyle, cellStyleTable, cellStyleTop;
            IFont font, font2;
            #region   EXCEL格式，字体大小，样式
            // The template is opened read-only and loaded fully into memory before the file is
            // closed, so each export starts from the same file on disk and output goes only to the
            // memory stream below.
            using (FileStream fs = new FileStream(path + @"\监管平台\设备运行报表5.xls", FileMode.Open, FileAccess.Read))
            {
                wb = new HSSFWorkbook(fs);
            }
            // Only the first sheet of the template is filled.
            sheet = (HSSFSheet)wb.GetSheetAt(0);
            cellStyle = (HSSFCellStyle)wb.CreateCellStyle();
            cellStyleTable = (HSSFCellStyle)wb.CreateCellStyle();
            cellStyleTop = (HSSFCellStyle)wb.CreateCellStyle();
            // Three styles are built: cellStyleTop for the centred 18-point title, cellStyleTable
            // for the borderless query label, and cellStyle for data cells, which have medium
            // borders on all sides and the text format "@" so Excel shows values as text.
            cellStyleTable.BorderBottom = BorderStyle.None;
            cellStyleTable.BorderTop = BorderStyle.None;
            cellStyleTable.BorderLeft = BorderStyle.None;
            cellStyleTable.BorderRight = BorderStyle.None;
            cellStyleTable.FillForegroundColor = 9;
            cellStyleTop.BorderBottom = BorderStyle.None;
            cellStyleTop.BorderTop = BorderStyle.None;
            cellStyleTop.BorderLeft = BorderStyle.None;
            cellStyleTop.BorderRight = BorderStyle.None;
            cellStyleTop.FillForegroundColor = 9;
            cellStyleTop.Alignment = HorizontalAlignment.Center;
            cellStyle.BorderBottom = BorderStyle.Medium;
            cellStyle.BorderTop = BorderStyle.Medium;
            cellStyle.BorderLeft = BorderStyle.Medium;
            cellStyle.BorderRight = BorderStyle.Medium;
            cellStyle.FillForegroundColor = 9;
            cellStyle.DataFormat = wb.CreateDataFormat().GetFormat("@");
            font = wb.CreateFont();
            font.FontHeightInPoints = 10;
            font.Boldweight = 500;
            font.FontName = "宋体";
            font2 = wb.CreateFont();
            font2.FontHeightInPoints = 18;
            font2.Boldweight = 500;
            font2.FontName = "宋体";
            cellStyle.SetFont(font);
            cellStyleTable.SetFont(font);
            cellStyleTop.SetFont(font2);
            #endregion
            try
            {
                //TE段表头
                sheet.CreateRow(1).CreateCell(1).SetCellValue(reportName);
                // Row and column indexes are zero-based, so the title lands in B2 and the query
                // label in B4. Each GetRow call reaches the row created on the line before it
                // instead of creating it again.
                sheet.GetRow(1).GetCell(1).CellStyle = cellStyleTop;
                sheet.CreateRow(3).CreateCell(1).SetCellValue(tempStr);
                sheet.GetRow(3).GetCell(1).CellStyle = cellStyleTable;
                //表格填充数据
                for (int i = 0; i < reportData.Count; i++)
                {
                    #region 表格固定列的内容
                    // Entry n of reportData goes to row index n+9, Excel row n+10, with its time
                    // in column B and the seventeen values after it in columns C to S in the order
                    // written here.
                    sheet.CreateRow(i + 5+4).CreateCell(1).SetCellValue(reportData[i].time);
                    sheet.GetRow(i + 5+4).GetCell(1).CellStyle = cellStyle;
                    sheet.GetRow(i + 5+4).CreateCell(2).SetCellValue(reportData[i].yuShuiBengBig1);
                    sheet.GetRow(i + 5+4).GetCell(2).CellStyle = cellStyle;
                    sheet.GetRow(i + 5+4).CreateCell(3).SetCellValue(reportData[i].yuShuiBengBig2);
                    sheet.GetRow(i + 5+4).GetCell(3).CellStyle = cellStyle;
                    sheet.GetRow(i + 5+4).CreateCell(4).SetCellValue(reportData[i].yuShuiBengSmart);
                    sheet.GetRow(i + 5+4).GetCell(4).CellStyle = cellStyle;
                    sheet.GetRow(i + 5+4).CreateCell(5).SetCellValue(reportData[i].dGuFengJi1);
                    sheet.GetRow(i + 5+4).GetCell(5).CellStyle = cellStyle;
                    sheet.GetRow(i + 5+4).CreateCell(6).SetCellValue(reportData[i].dGuFengJi2);
                    sheet.GetRow(i + 5+4).GetCell(6).CellStyle = cellStyle;
                    sheet.GetRow(i + 5+4).CreateCell(7).SetCellValue(reportData[i].dGuFengJi3);
                    sheet.GetRow(i + 5+4).GetCell(7).CellStyle = cellStyle;
                    sheet.GetRow(i + 5+4).CreateCell(8).SetCellValue(reportData[i].dGuFengJi4);
                    sheet.GetRow(i + 5+4).GetCell(8).CellStyle = cellStyle;
                    sheet.GetRow(i + 5+4).CreateCell(9).SetCellValue(reportData[i].xGuFengJi1);
                    sheet.GetRow(i + 5+4).GetCell(9).CellStyle = cellStyle;
                    sheet.GetRow(i + 5+4).CreateCell(10).SetCellValue(reportData[i].xGuFengJi2);
                    sheet.GetRow(i + 5+4).GetCell(10).CellStyle = cellStyle;
                    sheet.GetRow(i + 5+4).CreateCell(11).SetCellValue(reportData[i].penLinShuiBeng);
                    sheet.GetRow(i + 5+4).GetCell(11).CellStyle = cellStyle;
                    sheet.GetRow(i + 5+4).CreateCell(12).SetCellValue(reportData[i].xunHuanShuiBeng1);
                    sheet.GetRow(i + 5+4).GetCell(12).CellStyle = cellStyle;
                    sheet.GetRow(i + 5+4).CreateCell(13).SetCellValue(reportData[i].xunHuanShuiBeng2);
                    sheet.GetRow(i + 5+4).GetCell(13).CellStyle = cellStyle;
                    sheet.GetRow(i + 5+4).CreateCell(14).SetCellValue(reportData[i].chongXiBeng1);
                    sheet.GetRow(i + 5+4).GetCell(14).CellStyle = cellStyle;
                    sheet.GetRow(i + 5+4).CreateCell(15).SetCellValue(reportData[i].chongXiBeng2);
                    sheet.GetRow(i + 5+4).GetCell(15).CellStyle = cellStyle;
                    sheet.GetRow(i + 5+4).CreateCell(16).SetCellValue(reportData[i].chongXiBeng3);
                    sheet.GetRow(i + 5+4).GetCell(16).CellStyle = cellStyle;
                    sheet.GetRow(i + 5+4).CreateCell(17).SetCellValue(reportData[i].chongXiBeng4);
                    sheet.GetRow(i + 5+4).GetCell(17).CellStyle = cellStyle;
                    sheet.GetRow(i + 5+4).CreateCell(18).SetCellValue(reportData[i].chongXiBeng5);
                    sheet.GetRow(i + 5+4).GetCell(18).CellStyle = cellStyle;
                    #endregion
                }
            }
            catch (Exception ex)
            {
                // Any failure while filling cells reaches the caller as a plain Exception carrying
                // only the original message.
                throw new Exception(ex.Message);
            }
            // The whole workbook is serialized into memory before any header is set.
            MemoryStream ms = new MemoryStream();
            wb.Write(ms);
            //导出EXCEL文件
            string reportUrl = HttpUtility.UrlEncode(Path.GetFileName(reportName + "_" + time + ".xls"), Encoding.UTF8);
            //文件转换成功，可以发送到客户端，让浏览器打开。
            WebOperationContext.Current.OutgoingResponse.Headers.Add("Content-Disposition", "attachment;filename*=UTF-8''" + reportUrl);
            // The download name is the title, an underscore, time and ".xls", passed through
            // Path.GetFileName and URL-encoded as UTF-8 for the filename*=UTF-8'' header form so
            // the non-ASCII title survives. If time contains a slash or backslash, GetFileName
            // keeps only the text after the last one.
            WebOperationContext.Current.OutgoingResponse.ContentType = "application/ms-excel";
            // After Write, ms is positioned at its end. ToArray copies every byte anyway, and the
            // new stream starts at position 0, so the service streams the file from its beginning.
            return new MemoryStream(ms.ToArray());
            #endregion
        }
        /// <summary>
        /// Runs the day report procedure for one date and returns whatever columns the procedure
        /// produces.
        /// </summary>
        public DataTable GetDayData(string date,int num)
        {
            DataTable dt = new DataTable();
            // The date is parsed with the current culture, so an unparsable string throws
            // FormatException before any connection is opened.
            DateTime time = Convert.ToDateTime(date);
            using (SqlConnection conn = new SqlConnection(ConnectionStringManager.GetConnString("wsReport")))
            {
                conn.Open();//打开数据库连接   
                using (SqlCommand cmd = conn.CreateCommand())
                {
                    // The report number becomes part of the procedure name, so num 5 calls
                    // Real_EquRunDayReport5. The month and year methods instead pass num as the
                    // @no parameter to a single procedure.
                    cmd.CommandText = "Real_EquRunDayReport"+num;//存储过程名称
                    cmd.CommandType = CommandType.StoredProcedure;//设置命令类型
                    DbParameter par1 = new SqlParameter("@rundate", (DateTime)time);//需要传入的参数
                    cmd.Parameters.Add(par1);
                    //执行存储过程
                    using (SqlDataAdapter sda = new SqlDataAdapter(cmd))
                    {
                        // Fill uses the connection opened above and leaves it open, and the
                        // enclosing using blocks release it afterwards.
                        sda.Fill(dt);
                    }
                    cmd.Dispose();
                }
                conn.Close();
                conn.Dispose();
            }
            return dt;
        }
        public DataTable GetMonthData(string date, int num)
        {
            DataTable dt = new DataTable();
            using (SqlConnection conn = new SqlConnection(ConnectionStringManager.GetConnString("wsReport")))
            {
                conn.Open();//打开数据库连接   
                using (SqlCommand cmd = conn.CreateCommand())
                {
                    cmd.CommandText = "Real_EXECEquRunMonthReport";//存储过程名称
                    cmd.CommandType = CommandType.StoredProcedure;//设置命令类型
                    // "/" is first turned into "-", so both separators work: a year/month value
                    // splits into two parts, sent as @y and @m. A string with no separator has no
                    // time[1] and throws IndexOutOfRangeException, and non-numeric parts make
                    // Convert.ToInt32 throw FormatException.
                    string[] time = date.Replace("/", "-").Split('-');
                    DbParameter par1 = new SqlParameter("@y", Convert.ToInt32(time[0]));//需要传入的参数
                    DbParameter par2 = new SqlParameter("@m", Convert.ToInt32(time[1]));//需要传入的参数
                    DbParameter par3 = new SqlParameter("@no", Convert.ToInt32(num));//需要传入的参数
                    cmd.Parameters.Add(par1);
                    cmd.Parameters.Add(par2);
                    cmd.Parameters.Add(par3);
                    //执行存储过程
                    using (SqlDataAdapter sda = new SqlDataAdapter(cmd))
                    {
                        sda.Fill(dt);
                    }
                    cmd.Dispose();
                }
                conn.Close();
                conn.Dispose();
            }
            return dt;
        }
        public DataTable GetYearData(string date, int num)
        {
            DataTable dt = new DataTable();
            using (SqlConnection conn = new SqlConnection(ConnectionStringManager.GetConnString("wsReport")))
            {
                conn.Open();//打开数据库连接   
                using (SqlCommand cmd = conn.CreateCommand())
                {
                    cmd.CommandText = "Real_EXECEquRunYearReport";//存储过程名称
                    cmd.CommandType = CommandType.StoredProcedure;//设置命令类型
                    // date must be a bare integer such as a four-digit year; anything else, a
                    // year/month value included, makes Convert.ToInt32 throw FormatException.
                    DbParameter par1 = new SqlParameter("@y", Convert.ToInt32(date));//需要传入的参数
                    DbParameter par3 = new SqlParameter("@no", Convert.ToInt32(num));//需要传入的参数
                    cmd.Parameters.Add(par1);
                    cmd.Parameters.Add(par3);
                    //执行存储过程
                    using (SqlDataAdapter sda = new SqlDataAdapter(cmd))
                    {
                        sda.Fill(dt);
                    }
                    cmd.Dispose();
                }
                conn.Close();
                conn.Dispose();
            }
            return dt;
        }
        #endregion
        //2016/08/25新增
        public DataTable AddData(string id,string date)
        {
            // Every character except digits and commas is removed, so "12, 15;x" becomes "12,15"
            // and a null id becomes empty. The result is pasted into each IN (...) list of the
            // query, so an id with no digits leaves those lists empty.
            id = Regex.Replace(id ?? "", @"[^0-9,]", "");
            // The date is normalized to yyyy-MM-dd, dropping any time of day. The next-day bound
            // used in the query is this value plus one day.
            date = Convert.ToDateTime(date).ToString("yyyy-MM-dd");
            //昨天最后一个值
            string Sql = "SELECT CONVERT(VARCHAR(11),ValueTime,120) dateTime,[SensorID] ID,Value,convert(varchar(2),DATEPART(HH,ValueTime))+':00' hourPart,ValueTime FROM [dbo].[HIS] where SensorID in (" + id + ") " +
                "and ValueTime>='" + date + "' and ValueTime<'" + Convert.ToDateTime(date).AddDays(1).ToString("yyyy-MM-dd") + "' union all " +
                "select CONVERT(VARCHAR(11),cast('" + Convert.ToDateTime(date).AddDays(1).ToString("yyyy-MM-dd") + "'as datetime),120) dateTime,ID,0,convert(varchar(2),DATEPART(HH,'" + Convert.ToDateTime(date).AddDays(1).ToString("yyyy-MM-dd") + "'))+':00' hourPart,cast('" + Convert.ToDateTime(date).AddDays(1).ToString("yyyy-MM-dd") + "'as datetime) FROM [dbo].Sensor where ID in (" + id + ") " +
                "union all  select  CONVERT(VARCHAR(11),cast('" + date + "'as datetime),120),a.SensorID, Value,'0:00' hourPart,cast('" + date + "'as datetime) from [dbo].HIS a " +
                "inner join (select  max(cast(ValueTime as datetime)) maxdate,SensorID from [dbo].HIS where ValueTime<'" + date + "'+' 00:00:00' and SensorID in (" + id + ")" +
                "group by SensorID ) b on a.SensorID=b.SensorID and a.ValueTime=b.maxdate order by ID,ValueTime";
            // The query returns three sets of rows. First, the day's own history. Second, a Value
            // 0 row for every sensor, stamped at next midnight, which closes the day's last
            // interval. Third, each sensor's last value before the day, stamped at the day's own
            // midnight. Everything is sorted by ID and then time, and the loops below depend on
            // that order.
            DataTable dt= GetScadaTable(Sql);
            #region 添加1:00到23:00
            // Same columns as the query result plus hourNum, which the second loop fills.
            // DataTable column lookup ignores case, so the "valueTime" used below reaches the
            // ValueTime column.
            DataTable newDt = new DataTable();
            newDt.Columns.Add("dateTime", Type.GetType("System.String"));
            newDt.Columns.Add("ID", Type.GetType("System.Int32"));
            newDt.Columns.Add("Value", Type.GetType("System.Double"));
            newDt.Columns.Add("hourPart", Type.GetType("System.String"));
            newDt.Columns.Add("ValueTime", Type.GetType("System.DateTime"));
            newDt.Columns.Add("hourNum", Type.GetType("System.Double"));
            DateTime time;
            // Each source row is copied with hourNum 0. If the next row belongs to the same
            // sensor, filler rows carry its value forward hour by hour until that next row's time.
            // This relies on the ID-then-time order of the query.
            for (int i = 0; i < dt.Rows.Count - 1; i++)
            {
                time = Convert.ToDateTime(dt.Rows[i]["ValueTime"]);
                newDt.Rows.Add(dt.Rows[i]["dateTime"], dt.Rows[i]["ID"], dt.Rows[i]["Value"], dt.Rows[i]["hourPart"], dt.Rows[i]["ValueTime"],0);
                if (dt.Rows[i]["ID"].ToString() == dt.Rows[i + 1]["ID"].ToString())
                {
                    // The first filler has the row's own time, so every row followed by one for
                    // the same sensor appears twice. For rows at 08:17 and 10:05, fillers are
                    // added at 08:17, 09:00 and 10:00, and 11:00 stops the loop. Filler dateTime
                    // is written without zero padding and their hourNum stays unset.
                    while (time < Convert.ToDateTime(dt.Rows[i + 1]["valueTime"]))//直到时间变为下一个对象的起始时间为止
                    {
                        DataRow newRow = newDt.NewRow();
                        newRow["dateTime"] = time.Year+"-"+ time.Month + "-" + time.Day;
                        newRow["ID"] = dt.Rows[i]["ID"];
                        newRow["Value"] = dt.Rows[i]["Value"];
                        newRow["hourPart"] = time.Hour+":00";
                        newRow["valueTime"] = time;
                        newDt.Rows.Add(newRow);
                        // The next time is rebuilt as a string and parsed again, which truncates
                        // it to the whole hour, so 08:17 advances to 09:00 rather than 09:17.
                        time = Convert.ToDateTime(time.AddHours(1).Year + "-" + time.AddHours(1).Month + "-" + time.AddHours(1).Day + " " + time.AddHours(1).Hour + ":00:00");
                    }
                }
            }
            //最后一个值单独加上
            newDt.Rows.Add(dt.Rows[dt.Rows.Count - 1]["dateTime"], dt.Rows[dt.Rows.Count - 1]["ID"], dt.Rows[dt.Rows.Count - 1]["Value"], dt.Rows[dt.Rows.Count - 1]["hourPart"], dt.Rows[dt.Rows.Count - 1]["ValueTime"],0);
            // The last source row is added once before this loop because the first loop stops one
            // row short, and with no rows at all that indexing throws. This loop sets hourNum only
            // where the next row has the same sensor, so each sensor's final row, the
            // next-midnight row from the query, keeps its 0.
            for (int i = 0; i < newDt.Rows.Count - 1; i++)
            {
                if (newDt.Rows[i]["ID"].ToString() == newDt.Rows[i + 1]["ID"].ToString())
                {
                    // Value is compared as text, so only a double printing exactly as "0" or "1"
                    // is handled. Any other value leaves hourNum at 0 for a copied row and unset
                    // for a filler.
                    if (newDt.Rows[i]["Value"].ToString() == "0")
                        newDt.Rows[i]["hourNum"] = 0;
                    else if (newDt.Rows[i]["Value"].ToString() == "1")
                    {
                        TimeSpan ts = Convert.ToDateTime(newDt.Rows[i + 1]["valueTime"]) - Convert.ToDateTime(newDt.Rows[i]["valueTime"]);
                        // hourNum holds seconds, not hours. With the 08:17 example, the copied row
                        // gets 0 because its filler twin has the same time, and the 08:17 filler
                        // gets 2580, which is 43 minutes to 09:00. Days in the span are ignored,
                        // which cannot matter here because fillers keep same-sensor gaps under an
                        // hour.
                        newDt.Rows[i]["hourNum"] = (Convert.ToInt32(ts.Hours) * 3600 + Convert.ToInt32(ts.Minutes) * 60 + Convert.ToInt32(ts.Seconds)).ToString();
                    }
                }
            }
            #endregion
            return newDt;
        }
    }
}
