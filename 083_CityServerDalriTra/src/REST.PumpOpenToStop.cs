/*
 * Computes per-pump running totals from an hourly station report and serves pump report data and
 * an Excel export through the REST service. The three comFlow helpers share one pattern: they call
 * pumpDayReportQuery once per day, drop each day's last row, prefix each row's InspectDate with
 * its date, and copy the rows into a local table in which col01–col05 hold five pumps' run values
 * and col06/col07 hold two station-wide quantities. They then sum one pump's run value (ts) and
 * its run-time share of col06 (psl) and of col07 (gl). comFlow counts every hour in the range,
 * comFlowHK counts only an unbroken run of hours from a given start, and comFlowQK looks back
 * before the range and subtracts from totals held in a row it is passed. The daily, monthly and
 * yearly queries map stored-procedure rows straight into PumpRunReportItem lists, and the export
 * fills an .xls template from PumpOpenToStopReportQuery.
 */
namespace CityServer.DalriTra
{
    using CityServer.DataTypes;
    using CityServer.DalriTra.supportClasses;
    using CityServer.DalriTra.util;
    using Newtonsoft.Json;
    using System;
    using System.Collections.Generic;
    using System.Data;
    using System.Data.Common;
    using System.Data.SqlClient;
    using System.IO;
    using System.ServiceModel;
    using System.ServiceModel.Activation;
    using System.ServiceModel.Web;
    using System.Text;
    using System.Web;
    using System.Linq;
    using NPOI.HSSF.UserModel;
    using CityServer.Lawer;
    using NPOI.SS.UserModel;
    using NPOI;

    public partial class REST : IREST
    {
        /// <summary>
        /// Sums one pump's figures only over the hours that follow on from pumpbegin without a gap,
        /// within the days begin to end; if no row matches pumpbegin's hour, all three outputs stay
        /// zero.
        /// </summary>
        private void comFlowHK(string begin, string end, string pump, string pumpbegin, string pumpNo, out decimal ts, out decimal psl, out decimal gl)
        {
            ts = 0M;
            psl = 0M;
            gl = 0M;
            // Local copy using the procedure's column names; the columns added without a type hold
            // strings, so the parse steps below can read a blank cell as zero.
            DataTable dtDayReport = new DataTable();
            dtDayReport.Columns.Add("orderno", typeof(int));
            dtDayReport.Columns.Add("InspectDate");
            dtDayReport.Columns.Add("col01");
            dtDayReport.Columns.Add("col02");
            dtDayReport.Columns.Add("col03");
            dtDayReport.Columns.Add("col04");
            dtDayReport.Columns.Add("col05");
            dtDayReport.Columns.Add("col06");
            dtDayReport.Columns.Add("col07");
            // Only the date parts of begin and end matter here; both must be strings
            // DateTime.Parse accepts, or the method throws before any query runs.
            DateTime dtStart = DateTime.Parse(begin + " 00:00:01");
            DateTime dtEnd = DateTime.Parse(end + " 23:59:59");
            // The loop runs diff passes, DateDiff's result plus one, each querying one day counted
            // forward from begin.
            int diff = DateDiff(dtStart, dtEnd) + 1;
            string pHour = pumpbegin;

            for(var i = 0; i < diff; i++)
            {
                DateTime dt = dtStart.AddDays(i);
                string date = dt.ToString("yyyy-MM-dd");
                DataTable dtr = this.pumpDayReportQuery(pump, date);
                if(dtr.Rows.Count > 0)
                {
                    // The last row of each day's result is removed before copying, so it never
                    // reaches the sums.
                    dtr.Rows.RemoveAt(dtr.Rows.Count - 1);
                }
                foreach(DataRow dr in dtr.Rows)
                {
                    // Prefixing the day turns each hour label into a full timestamp, which the
                    // comparison with pHour below needs.
                    dr["InspectDate"] = date + " " + dr["InspectDate"].ToString();
                }
                foreach(DataRow row in dtr.Rows)
                {
                    DataRow nrow = dtDayReport.NewRow();
                    nrow["orderno"] = row["orderno"].ToString();
                    nrow["InspectDate"] = row["InspectDate"].ToString();
                    nrow["col01"] = row["col01"].ToString();
                    nrow["col02"] = row["col02"].ToString();
                    nrow["col03"] = row["col03"].ToString();
                    nrow["col04"] = row["col04"].ToString();
                    nrow["col05"] = row["col05"].ToString();
                    nrow["col06"] = row["col06"] == null ? "0" : row["col06"].ToString();
                    nrow["col07"] = row["col07"] == null ? "0" : row["col07"].ToString();
                    dtDayReport.Rows.Add(nrow);
                }
            }
            foreach (DataRow row in dtDayReport.Rows)
            {
                string inspectDate = row["InspectDate"].ToString();
                // A row counts only if its timestamp equals pHour cut to the hour; for example,
                // pumpbegin 'D 08:15' is compared as 'D 08:00'. After a match pHour moves on one
                // hour, so the next counted row must be the following hour; since rows run forward
                // in time, once an hour is missing no later row can match and the sums stop
                // growing.
                if(inspectDate == DateTime.Parse(pHour).ToString("yyyy-MM-dd HH") + ":00")
                {
                    decimal lps = 0;
                    decimal pl = 0;
                    decimal gly = 0;
                    // pumpNo is appended to 'col0', so '2' reads col02; the five run columns are
                    // col01 to col05.
                    lps = decimal.Parse(row["col0" + pumpNo].ToString());
                    ts += lps;
                    // lsmount is the hour's total run value across all five pumps, the denominator
                    // of the share below.
                    decimal lsmount = decimal.Parse(row["col01"].ToString()) + 
                        decimal.Parse(row["col02"].ToString()) + 
                        decimal.Parse(row["col03"].ToString()) + 
                        decimal.Parse(row["col04"].ToString()) + 
                        decimal.Parse(row["col05"].ToString());
                    // A blank cell for either station quantity is read as zero.
                    decimal dlpsl = decimal.Parse(row["col06"].ToString() == "" ? "0" : row["col06"].ToString());
                    decimal dlgl = decimal.Parse(row["col07"].ToString() == "" ? "0" : row["col07"].ToString());
                    // Each pump gets the station hour's volume in proportion to its own run time.
                    // Example: pumps ran 30, 60, 0, 0, 0 and col06 is 900, so pump 1 gets
                    // 30/90*900 = 300. A zero volume, or all five run columns zero, gives a zero
                    // share.
                    pl = dlpsl == 0 || lsmount == 0 ? 0 : (lps / lsmount) * dlpsl;
                    gly = dlgl == 0 || lsmount == 0 ? 0 : (lps / lsmount) * dlgl;
                    psl += pl;
                    gl += gly;
                    // pHour is written back with ToString and parsed again on the next row, so
                    // both steps use the current culture's date format.
                    pHour = DateTime.Parse(pHour).AddHours(1).ToString();
                }
            }
        }
        //强开
        private void comFlowQK(string begin, string end, string pump, string pumpNo, DataRow drPump, out decimal ts, out decimal psl, out decimal gl)
        {
            // Works out one pump's figures for a run already under way before begin: it walks back
            // day by day from the day before begin, sums the pump's shares over the unbroken hours
            // just before begin, and subtracts those sums from totals held in drPump.
            ts = 0M;
            psl = 0M;
            gl = 0M;
            DataTable dtDayReport = new DataTable();
            dtDayReport.Columns.Add("orderno", typeof(int));
            dtDayReport.Columns.Add("InspectDate");
            dtDayReport.Columns.Add("col01");
            dtDayReport.Columns.Add("col02");
            dtDayReport.Columns.Add("col03");
            dtDayReport.Columns.Add("col04");
            dtDayReport.Columns.Add("col05");
            dtDayReport.Columns.Add("col06");
            dtDayReport.Columns.Add("col07");
            // i starts at 1, so the first day fetched is the day before begin; setting tag to 1
            // ends the walk.
            int i = 1;
            DateTime dtStart = DateTime.Parse(begin + " 00:00:01");
            int tag = 0;
            // The loop ends when some earlier day holds a zero for the pump, or when a day returns
            // no rows. Each pass runs one more database query.
            do
            {
                DateTime dt = dtStart.AddDays(-i);
                string date = dt.ToString("yyyy-MM-dd");
                DataTable dtr = this.pumpDayReportQuery(pump, date);
                if(dtr.Rows.Count > 0)
                {
                    dtr.Rows.RemoveAt(dtr.Rows.Count - 1);
                }
                foreach(DataRow dr in dtr.Rows)
                {
                    dr["InspectDate"] = date + " " + dr["InspectDate"].ToString();
                    // A zero for this pump in any row of the day ends the walk after this day, but
                    // the whole day is still copied.
                    if(decimal.Parse(dr["col0" + pumpNo].ToString()) == 0)
                    {
                        tag = 1;
                    }
                }
                foreach(DataRow row in dtr.Rows)
                {
                    DataRow nrow = dtDayReport.NewRow();
                    nrow["orderno"] = row["orderno"].ToString();
                    nrow["InspectDate"] = row["InspectDate"].ToString();
                    nrow["col01"] = row["col01"].ToString();
                    nrow["col02"] = row["col02"].ToString();
                    nrow["col03"] = row["col03"].ToString();
                    nrow["col04"] = row["col04"].ToString();
                    nrow["col05"] = row["col05"].ToString();
                    nrow["col06"] = row["col06"] == null ? "0" : row["col06"].ToString();
                    nrow["col07"] = row["col07"] == null ? "0" : row["col07"].ToString();
                    // The insert index comes from the row's place in dtr, so this day's rows take
                    // positions 0, 1, 2 and so on in dtDayReport.
                    dtDayReport.Rows.InsertAt(nrow, dtr.Rows.IndexOf(row));
                }
                // A day with no rows also ends the walk, so the loop never goes further back than
                // the first day the procedure has no data for.
                if(dtr.Rows.Count == 0)
                {
                    tag = 1;
                }
                i++;
            } while(tag == 0);
            // Each earlier day's rows are placed ahead of the later days', in procedure order.
            // Reading from the end therefore starts at the hour just before begin.
            for(int i1 = 0; i1 < dtDayReport.Rows.Count; i1++)
            {
                decimal lps = 0;
                decimal pl = 0;
                decimal gly = 0;
                // i1 counts back from the last row; the loop stops at the first hour, going
                // backwards, in which the pump's run value is zero or less.
                DataRow row = dtDayReport.Rows[dtDayReport.Rows.Count - i1 - 1];
                lps = decimal.Parse(row["col0" + pumpNo].ToString());
                if(lps <= 0)
                {
                    break;
                }
                decimal lsmount = decimal.Parse(row["col01"].ToString()) + 
                    decimal.Parse(row["col02"].ToString()) + 
                    decimal.Parse(row["col03"].ToString()) + 
                    decimal.Parse(row["col04"].ToString()) + 
                    decimal.Parse(row["col05"].ToString());
                decimal dlpsl = decimal.Parse(row["col06"].ToString() == "" ? "0" : row["col06"].ToString());
                decimal dlgl = decimal.Parse(row["col07"].ToString() == "" ? "0" : row["col07"].ToString());
                // Same proportional share as elsewhere; example: the pump ran 60 of a total of 60
                // and col06 is 600, so the hour adds 600 to psl.
                pl = (lps / lsmount) * dlpsl;
                gly = (lps / lsmount) * dlgl;
                psl += pl;
                gl += gly;
            }
            // The loop's ts is not kept: ts, psl and gl come from drPump's col06, col07 and col08,
            // with a blank read as zero, and the summed shares are subtracted. Example: drPump
            // col07 is 1000 and the hours before begin added 250, so psl is 750.
            ts = decimal.Parse(drPump["col06"].ToString() == "" ? "0" : drPump["col06"].ToString());
            psl = decimal.Parse(drPump["col07"].ToString() == "" ? "0" : drPump["col07"].ToString()) - psl;
            gl = decimal.Parse(drPump["col08"].ToString() == "" ? "0" : drPump["col08"].ToString()) - gl;
        }
        //计算开泵
        private void comFlow(string begin, string end, string pump, string pumpNo, out decimal ts, out decimal psl, out decimal gl)
        {
            // Sums one pump's run value and its run-time shares of col06 and col07 over every hour
            // from begin to end, with no start-hour filter; the outputs stay zero if no day
            // returns more than its dropped last row.
            ts = 0M;
            psl = 0M;
            gl = 0M;
            DataTable dtDayReport = new DataTable();
            dtDayReport.Columns.Add("orderno", typeof(int));
            dtDayReport.Columns.Add("InspectDate");
            dtDayReport.Columns.Add("col01");
            dtDayReport.Columns.Add("col02");
            dtDayReport.Columns.Add("col03");
            dtDayReport.Columns.Add("col04");
            dtDayReport.Columns.Add("col05");
            dtDayReport.Columns.Add("col06");
            dtDayReport.Columns.Add("col07");
            DateTime dtStart = DateTime.Parse(begin + " 00:00:01");
            DateTime dtEnd = DateTime.Parse(end + " 23:59:59");
            // One pass per day from begin, as in comFlowHK.
            int diff = DateDiff(dtStart, dtEnd) + 1;

            for(var i = 0; i < diff; i++)
            {
                DateTime dt = dtStart.AddDays(i);
                string date = dt.ToString("yyyy-MM-dd");
                DataTable dtr = this.pumpDayReportQuery(pump, date);
                if(dtr.Rows.Count > 0)
                {
                    dtr.Rows.RemoveAt(dtr.Rows.Count - 1);
                }
                foreach(DataRow dr in dtr.Rows)
                {
                    dr["InspectDate"] = date + " " + dr["InspectDate"].ToString();
                }
                foreach(DataRow row in dtr.Rows)
                {
                    DataRow nrow = dtDayReport.NewRow();
                    nrow["orderno"] = row["orderno"].ToString();
                    nrow["InspectDate"] = row["InspectDate"].ToString();
                    nrow["col01"] = row["col01"].ToString();
                    nrow["col02"] = row["col02"].ToString();
                    nrow["col03"] = row["col03"].ToString();
                    nrow["col04"] = row["col04"].ToString();
                    nrow["col05"] = row["col05"].ToString();
                    nrow["col06"] = row["col06"] == null ? "0" : row["col06"].ToString();
                    nrow["col07"] = row["col07"] == null ? "0" : row["col07"].ToString();
                    dtDayReport.Rows.Add(nrow);
                }
            }
            
            // Every copied row adds the pump's run value to ts, whatever its share.
            foreach(DataRow row in dtDayReport.Rows)
            {
                decimal lps = 0;
                decimal pl = 0;
                decimal gly = 0;
                lps = decimal.Parse(row["col0" + pumpNo].ToString());
                ts = ts + lps;
                decimal lsmount = decimal.Parse(row["col01"].ToString()) + 
                    decimal.Parse(row["col02"].ToString()) + 
                    decimal.Parse(row["col03"].ToString()) + 
                    decimal.Parse(row["col04"].ToString()) + 
                    decimal.Parse(row["col05"].ToString());
                decimal dlpsl = decimal.Parse(row["col06"].ToString() == "" ? "0" : row["col06"].ToString());
                decimal dlgl = decimal.Parse(row["col07"].ToString() == "" ? "0" : row["col07"].ToString());
                // An hour where the station quantity is zero, or where all five run columns sum to
                // zero, adds nothing; example: run values 20, 20, 20, 0, 0 and col07 of 300 give
                // pump 1 a share of 20/60*300 = 100.
                pl = dlpsl == 0 || lsmount == 0 ? 0 : (lps / lsmount) * dlpsl; 
                gly = dlgl == 0 || lsmount == 0 ? 0 : (lps / lsmount) * dlgl;
                psl = psl + pl;
                gl = gl + gly;
            }
        }
        /// <summary>
        /// Runs the Real_pumpDayReport procedure on the wsReport connection for one pump type and
        /// one date string and returns its rows; each call opens and closes its own connection, so
        /// comFlowQK pays one connection per day walked back.
        /// </summary>
        private DataTable pumpDayReportQuery(string pumpType, string date)
        {
            DataTable dtRe = new DataTable();
            var conn = ConnectionStringManager.GetConnString( "wsReport" );
            using( var con = new SqlConnection( conn ) )
            {
                con.Open();
                using( var cmd = con.CreateCommand() )
                {
                    cmd.CommandText = "Real_pumpDayReport";
                    cmd.CommandType = CommandType.StoredProcedure;
                    // The date is sent as text of up to 20 characters and the pump type as text of
                    // up to 10.
                    var paraDate = new SqlParameter( "@dt", SqlDbType.VarChar, 20 );
                    paraDate.Value = date;
                    var paraType = new SqlParameter( "@PumpType", SqlDbType.VarChar, 10 );
                    paraType.Value = pumpType;
                    cmd.Parameters.Add( paraDate );
                    cmd.Parameters.Add( paraType );

                    using( var adp = new SqlDataAdapter( cmd ) )
                    {
                        // Fill leaves the table empty when the procedure returns no rows, which
                        // the callers treat as a day without data.
                        adp.Fill( dtRe );
                    }
                    cmd.Dispose();
                }
                con.Close();
                con.Dispose();
            }
            return dtRe;
        }

        // 泵站开停泵状态一览
        public Stream ExportPumpOpenToStopReport( string pumpType, string begin, string end )
        {
            // Builds the open/stop status sheet for a pump type and date range: it gets the rows
            // from PumpOpenToStopReportQuery, reads the .xls template into memory, writes the
            // title, the range and one sheet row per item, and returns the workbook as a download.
            var list = PumpOpenToStopReportQuery( pumpType, begin, end );

            string dateRange = begin + "到" + end;
            string title = pumpType + "泵站开停泵状态一览";

            // The template path is built from AppHome.ConfigCenter and AppConfigXml.SolutionName;
            // if the file is absent, the FileStream constructor throws before any sheet work.
            var excelTemplet = AppHome.ConfigCenter + "\\" + AppConfigXml.SolutionName + "\\ExcelTemplet";
            HSSFWorkbook workbook = null;
            using( var fs = new FileStream( excelTemplet + "\\监管平台\\泵站开停泵状态一览.xls", FileMode.Open, FileAccess.Read ) )
            {
                // The template file is closed as soon as the workbook has been read into memory.
                workbook = new HSSFWorkbook( fs );
            }

            var sheet = ( HSSFSheet )workbook.GetSheetAt( 0 );

            HSSFCellStyle textStyle = ( HSSFCellStyle )workbook.CreateCellStyle();
            HSSFCellStyle textStyleLeft = ( HSSFCellStyle )workbook.CreateCellStyle();
            HSSFCellStyle titleStyle = ( HSSFCellStyle )workbook.CreateCellStyle();

            //设置样式
            textStyleLeft.BorderBottom = NPOI.SS.UserModel.BorderStyle.None;
            textStyleLeft.BorderTop = NPOI.SS.UserModel.BorderStyle.None;
            textStyleLeft.BorderLeft = NPOI.SS.UserModel.BorderStyle.None;
            textStyleLeft.BorderRight = NPOI.SS.UserModel.BorderStyle.None;
            textStyleLeft.FillForegroundColor = IndexedColors.White.Index;
            textStyleLeft.Alignment = NPOI.SS.UserModel.HorizontalAlignment.Center;

            textStyle.BorderBottom = NPOI.SS.UserModel.BorderStyle.None;
            textStyle.BorderTop = NPOI.SS.UserModel.BorderStyle.None;
            textStyle.BorderLeft = NPOI.SS.UserModel.BorderStyle.None;
            textStyle.BorderRight = NPOI.SS.UserModel.BorderStyle.None;
            textStyle.FillForegroundColor = IndexedColors.White.Index;
            textStyle.Alignment = NPOI.SS.UserModel.HorizontalAlignment.Center;

            titleStyle.BorderBottom = NPOI.SS.UserModel.BorderStyle.Medium;
            titleStyle.BorderTop = NPOI.SS.UserModel.BorderStyle.Medium;
            titleStyle.BorderLeft = NPOI.SS.UserModel.BorderStyle.Medium;
            titleStyle.BorderRight = NPOI.SS.UserModel.BorderStyle.Medium;
            titleStyle.FillForegroundColor = IndexedColors.White.Index;
            // Format '@' marks the data cells as text.
            titleStyle.DataFormat = workbook.CreateDataFormat().GetFormat( "@" );

            var commonFont = workbook.CreateFont();
            commonFont.FontHeightInPoints = 10;
            commonFont.Boldweight = 500;
            commonFont.FontName = "宋体";

            var titleFont = workbook.CreateFont();
            titleFont.FontHeightInPoints = 18;
            titleFont.Boldweight = 500;
            titleFont.FontName = "宋体";

            titleStyle.SetFont( commonFont );
            textStyle.SetFont( commonFont );
            // The 18-point font goes to textStyleLeft, which is used on the title cell; the data
            // cells get the 10-point font through titleStyle.
            textStyleLeft.SetFont( titleFont );

            try
            {
                // Row and column indices are zero-based, so the title and date range land in
                // column B of the second and third sheet rows.
                sheet.CreateRow( 1 ).CreateCell( 1 ).SetCellValue( title );
                sheet.GetRow( 1 ).GetCell( 1 ).CellStyle = textStyleLeft;
                sheet.CreateRow( 2 ).CreateCell( 1 ).SetCellValue( dateRange );
                sheet.GetRow( 2 ).GetCell( 1 ).CellStyle = textStyle;

                for( int i = 0 ; i < list.Count ; i++ )
                {
                    // Items start at index 6, the seventh sheet row, one row per item, with eight
                    // fields in columns 1 to 8 in list order.
                    sheet.CreateRow( i + 6 ).CreateCell( 1 ).SetCellValue( list[ i ].bh );
                    sheet.GetRow( i + 6 ).GetCell( 1 ).CellStyle = titleStyle;
                    sheet.GetRow( i + 6 ).CreateCell( 2 ).SetCellValue( list[ i ].kbsj );
                    sheet.GetRow( i + 6 ).GetCell( 2 ).CellStyle = titleStyle;
                    sheet.GetRow( i + 6 ).CreateCell( 3 ).SetCellValue( list[ i ].kbyw );
                    sheet.GetRow( i + 6 ).GetCell( 3 ).CellStyle = titleStyle;
                    sheet.GetRow( i + 6 ).CreateCell( 4 ).SetCellValue( list[ i ].tbsj );
                    sheet.GetRow( i + 6 ).GetCell( 4 ).CellStyle = titleStyle;
                    sheet.GetRow( i + 6 ).CreateCell( 5 ).SetCellValue( list[ i ].tbyw );
                    sheet.GetRow( i + 6 ).GetCell( 5 ).CellStyle = titleStyle;
                    sheet.GetRow( i + 6 ).CreateCell( 6 ).SetCellValue( list[ i ].bcts );
                    sheet.GetRow( i + 6 ).GetCell( 6 ).CellStyle = titleStyle;
                    sheet.GetRow( i + 6 ).CreateCell( 7 ).SetCellValue( list[ i ].bcpsl );
                    sheet.GetRow( i + 6 ).GetCell( 7 ).CellStyle = titleStyle;
                    sheet.GetRow( i + 6 ).CreateCell( 8 ).SetCellValue( list[ i ].bcgl );
                    sheet.GetRow( i + 6 ).GetCell( 8 ).CellStyle = titleStyle;
                }
            }
            catch( Exception ex )
            {
                // Any failure while filling cells is rethrown as a plain Exception carrying only
                // the message.
                throw new Exception( ex.Message );
            }
            var ms = new MemoryStream();
            workbook.Write(ms);
            // The file name is URL-encoded and sent in the filename*=UTF-8'' form so that
            // non-ASCII characters in the title survive in the header.
            var fileName = HttpUtility.UrlEncode(Path.GetFileName(title+".xls"), System.Text.Encoding.UTF8);
            WebOperationContext.Current.OutgoingResponse.Headers.Add( "Content-Disposition", "attachment;filename*=UTF-8''" + fileName );
            WebOperationContext.Current.OutgoingResponse.ContentType = "application/ms-excel";
            // Copying the bytes into a new MemoryStream hands the caller a stream positioned at
            // its start, ready to be read.
            return new MemoryStream(ms.ToArray());
        }

        // 日报
        public List<PumpRunReportItem> PumpRunDailyReportQuery( string pumpType, string queryDate )
        {
            // Returns every row Real_pumpDayReport gives for the date as a PumpRunReportItem, with
            // nothing removed or summed, whereas the comFlow helpers drop each day's last row.
            List<PumpRunReportItem> re = new List<PumpRunReportItem>();
            try
            {
                // A blank or whitespace date returns an empty list without touching the database.
                if( string.IsNullOrWhiteSpace( queryDate ) )
                {
                    return re;
                }
                DataTable dtRe = new DataTable();
                var conn = ConnectionStringManager.GetConnString( "wsReport" );
                using( var con = new SqlConnection( conn ) )
                {
                    con.Open();
                    using( var cmd = con.CreateCommand() )
                    {
                        cmd.CommandText = "Real_pumpDayReport";
                        cmd.CommandType = CommandType.StoredProcedure;
                        var paraDate = new SqlParameter( "@dt", SqlDbType.VarChar, 20 );
                        paraDate.Value = queryDate;
                        var paraType = new SqlParameter( "@PumpType", SqlDbType.VarChar, 10 );
                        paraType.Value = pumpType;
                        cmd.Parameters.Add( paraDate );
                        cmd.Parameters.Add( paraType );

                        using( var adp = new SqlDataAdapter( cmd ) )
                        {
                            adp.Fill( dtRe );
                        }
                        cmd.Dispose();
                    }
                    con.Close();
                    con.Dispose();
                }
                if( dtRe != null && dtRe.Rows.Count > 0 )
                {
                    for( int i = 0 ; i < dtRe.Rows.Count ; i++ )
                    {
                        PumpRunReportItem prrd = new PumpRunReportItem();
                        // Fixed mapping: InspectDate to time, col01–col05 to b1–b5, col06 to csl
                        // and col07 to bgl, each through ToStringSafe with '' as the default.
                        prrd.time = QuickConvert.ToStringSafe( dtRe.Rows[ i ][ "InspectDate" ], "" );
                        prrd.b1 = QuickConvert.ToStringSafe( dtRe.Rows[ i ][ "col01" ], "" );
                        prrd.b2 = QuickConvert.ToStringSafe( dtRe.Rows[ i ][ "col02" ], "" );
                        prrd.b3 = QuickConvert.ToStringSafe( dtRe.Rows[ i ][ "col03" ], "" );
                        prrd.b4 = QuickConvert.ToStringSafe( dtRe.Rows[ i ][ "col04" ], "" );
                        prrd.b5 = QuickConvert.ToStringSafe( dtRe.Rows[ i ][ "col05" ], "" );
                        prrd.csl = QuickConvert.ToStringSafe( dtRe.Rows[ i ][ "col06" ], "" );
                        prrd.bgl = QuickConvert.ToStringSafe( dtRe.Rows[ i ][ "col07" ], "" );
                        re.Add( prrd );
                    }
                }

            }
            catch( Exception ex )
            {
                // Any failure, including a connection or procedure error, reaches the caller as a
                // plain Exception with the same message.
                throw new Exception( ex.Message );
            }

            return re;
        }

        // 月报
        public List<PumpRunReportItem> PumpRunMonthReportQuery( string pumpType, string queryMonth )
        {
            // Same shape as the daily query, but calls Real_EXECPumpMonthReport with the year and
            // month as integers.
            List<PumpRunReportItem> re = new List<PumpRunReportItem>();
            try
            {
                if( string.IsNullOrWhiteSpace( queryMonth ) )
                {
                    return re;
                }
                DataTable dtRe = new DataTable();
                var conn = ConnectionStringManager.GetConnString( "wsReport" );
                using( var con = new SqlConnection( conn ) )
                {
                    con.Open();
                    using( var cmd = con.CreateCommand() )
                    {
                        cmd.CommandText = "Real_EXECPumpMonthReport";
                        cmd.CommandType = CommandType.StoredProcedure;
                        // '/' is turned into '-' before splitting, so 'yyyy-MM' and 'yyyy/MM' both
                        // give year then month; a value with neither separator leaves one part,
                        // reading dateParts[1] throws, and the catch rethrows it.
                        string[] dateParts = queryMonth.Replace( "/", "-" ).Split( '-' );
                        var paraYear = new SqlParameter( "@y", SqlDbType.Int );
                        // Each part goes through QuickConvert.ToInt32 with 0 given as the default.
                        paraYear.Value = QuickConvert.ToInt32( dateParts[ 0 ], 0 );
                        var paraMonth = new SqlParameter( "@m", SqlDbType.Int );
                        paraMonth.Value = QuickConvert.ToInt32( dateParts[ 1 ], 0 );
                        var paraType = new SqlParameter( "@PumpType", SqlDbType.VarChar, 10 );
                        paraType.Value = pumpType;
                        cmd.Parameters.Add( paraYear );
                        cmd.Parameters.Add( paraMonth );
                        cmd.Parameters.Add( paraType );

                        using( var adp = new SqlDataAdapter( cmd ) )
                        {
                            adp.Fill( dtRe );
                        }
                        cmd.Dispose();
                    }
                    con.Close();
                    con.Dispose();
                }
                if( dtRe != null && dtRe.Rows.Count > 0 )
                {
                    for( int i = 0 ; i < dtRe.Rows.Count ; i++ )
                    {
                        PumpRunReportItem prrd = new PumpRunReportItem();
                        prrd.time = QuickConvert.ToStringSafe( dtRe.Rows[ i ][ "InspectDate" ], "" );
                        prrd.b1 = QuickConvert.ToStringSafe( dtRe.Rows[ i ][ "col01" ], "" );
                        prrd.b2 = QuickConvert.ToStringSafe( dtRe.Rows[ i ][ "col02" ], "" );
                        prrd.b3 = QuickConvert.ToStringSafe( dtRe.Rows[ i ][ "col03" ], "" );
                        prrd.b4 = QuickConvert.ToStringSafe( dtRe.Rows[ i ][ "col04" ], "" );
                        prrd.b5 = QuickConvert.ToStringSafe( dtRe.Rows[ i ][ "col05" ], "" );
                        prrd.csl = QuickConvert.ToStringSafe( dtRe.Rows[ i ][ "col06" ], "" );
                        prrd.bgl = QuickConvert.ToStringSafe( dtRe.Rows[ i ][ "col07" ], "" );
                        re.Add( prrd );
                    }
                }

            }
            catch( Exception ex )
            {
                throw new Exception( ex.Message );
            }

            return re;
        }

        // 年报
        public List<PumpRunReportItem> PumpRunYearReportQuery( string pumpType, string queryYear )
        {
            // Same shape again, calling Real_EXECPumpYearReport with the year alone as an integer.
            List<PumpRunReportItem> re = new List<PumpRunReportItem>();
            try
            {
                if( string.IsNullOrWhiteSpace( queryYear ) )
                {
                    return re;
                }
                DataTable dtRe = new DataTable();
                var conn = ConnectionStringManager.GetConnString( "wsReport" );
                using( var con = new SqlConnection( conn ) )
                {
                    con.Open();
                    using( var cmd = con.CreateCommand() )
                    {
                        cmd.CommandText = "Real_EXECPumpYearReport";
                        cmd.CommandType = CommandType.StoredProcedure;
                        var paraDate = new SqlParameter( "@y", SqlDbType.Int );
                        // queryYear goes through QuickConvert.ToInt32 with 0 given as the default,
                        // as the month parts do.
                        paraDate.Value = QuickConvert.ToInt32( queryYear, 0 );
                        var paraType = new SqlParameter( "@PumpType", SqlDbType.VarChar, 10 );
                        paraType.Value = pumpType;
                        cmd.Parameters.Add( paraDate );
                        cmd.Parameters.Add( paraType );

                        using( var adp = new SqlDataAdapter( cmd ) )
                        {
                            adp.Fill( dtRe );
                        }
                        cmd.Dispose();
                    }
                    con.Close();
                    con.Dispose();
                }
                // Rows map to the same PumpRunReportItem fields as in the daily and monthly
                // queries.
                if( dtRe != null && dtRe.Rows.Count > 0 )
                {
                    for( int i = 0 ; i < dtRe.Rows.Count ; i++ )
                    {
                        PumpRunReportItem prrd = new PumpRunReportItem();
                        prrd.time = QuickConvert.ToStringSafe( dtRe.Rows[ i ][ "InspectDate" ], "" );
                        prrd.b1 = QuickConvert.ToStringSafe( dtRe.Rows[ i ][ "col01" ], "" );
                        prrd.b2 = QuickConvert.ToStringSafe( dtRe.Rows[ i ][ "col02" ], "" );
                        prrd.b3 = QuickConvert.ToStringSafe( dtRe.Rows[ i ][ "col03" ], "" );
                        prrd.b4 = QuickConvert.ToStringSafe( dtRe.Rows[ i ][ "col04" ], "" );
                        prrd.b5 = QuickConvert.ToStringSafe( dtRe.Rows[ i ][ "col05" ], "" );
                        prrd.csl = QuickConvert.ToStringSafe( dtRe.Rows[ i ][ "col06" ], "" );
                        prrd.bgl = QuickConvert.ToStringSafe( dtRe.Rows[ i ][ "col07" ], "" );
                        re.Add( prrd );
                    }
                }

            }
            catch( Exception ex )
            {
                throw new Exception( ex.Message );
            }

            return re;
        }
    }
}
