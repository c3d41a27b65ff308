/*
 * Saves and exports the daily dispatch summary report, storing it in four SQL tables keyed by date
 * and rendering it from an .xls template. DayReportSavePost decodes a form-encoded POST body and
 * passes its fields to DayReportSave. DayReportSave deserializes a JSON grid of cell rows, builds
 * delete-then-insert statements for 水厂, 水质, 区域调水 and 汇总及说明, and runs them as one parameterized
 * batch on the SCADA connection. ExportDayReport reads the same four tables for a date, writes the
 * values into fixed cells of the template with NPOI and returns the workbook as a download. Both
 * directions depend on fixed positions, grid row indices on the save side and template row and
 * cell indices on the export side, so a layout change on one side needs a matching change on the
 * other.
 */
using System.Data.SqlClient;
using System.Text;
using CityServer.IntegratedServer.GarteRel.supportClasses;

namespace CityServer.IntegratedServer
{
    using System;
    using System.Collections.Generic;
    using System.IO;
    using System.ServiceModel.Activation;
    using System.ServiceModel.Web;
    using System.Web;
    using Newtonsoft.Json;
    using CityServer.IntegratedServer.supportClasses;
    using CityWorkFlow;
    using System.Data;
    using NPOI.HSSF.UserModel;
    using NPOI.HSSF.Util;
    using NPOI.SS.Util;
    using NPOI.XSSF.UserModel;
    using NPOI.POIFS.FileSystem;
    using NPOI.HPSF;
    using NPOI.DDF;
    using System.Web.Security;
    using TelnoDex;
    using NPOI.SS.UserModel;
    using System.Data.OleDb;
    using System.Data.OracleClient;

    /// <summary>
    /// 服务接口的实现。面向REST模式
    /// </summary>
    public partial class REST : IREST
    {
        #region 调度日报总表

        /// <summary>
        /// Returns true only after the whole batch has run; any failure surfaces as an exception
        /// instead. The table argument is a JSON array of rows, each row an array of ScheduleReport
        /// objects whose label holds the cell text.
        /// </summary>
        public bool DayReportSave(string table, string date, string person, string proofreader)
        {
            // Grid rows 0 and 1 are never read, because the loop below starts at index 2.
            List<List<ScheduleReport>> _rgxytList = JsonConvert.DeserializeObject<List<List<ScheduleReport>>>(table);

            // Collects every SqlParameter for the single batch command, so all statements built
            // below share one parameter list.
            List<SqlParameter> _parameters = new List<SqlParameter>();
            // Each call adds a new parameter named after the current list size (@p0, @p1, …) and
            // returns that name for splicing into SQL text. A null value is bound as DBNull.
            // Repeated values still get separate parameters, so a department used in both a delete
            // and an insert is bound twice.
            Func<string, string> _param = value =>
            {
                string name = "@p" + _parameters.Count;
                _parameters.Add(new SqlParameter(name, (object)value ?? DBNull.Value));
                return name;
            };
            // The date is the first call, so it is always @p0, and that one name is reused in
            // every WHERE clause and value tuple.
            string _date = _param(date);

            string sql_sc = "";//删除水厂sql
            string sql_sz = "";//删除水质sql
            string sql_d = "";//删除调度sql
            // The summary row for the date is deleted and later re-inserted, so saving twice for
            // the same date replaces the data instead of duplicating it.
            string sql_bz = string.Format("delete from 汇总及说明 where 日期={0} ;", _date);//删除备注sql

            //水厂
            string _table_sc = "";//水厂插入sql的table值
            // Each tuple string gathers comma-separated values ending in "),(", so the first tuple
            // is opened by "values(" in the final insert and every tuple closes the previous one
            // and opens the next.
            string _table_sz = "";//水质插入sql的table值
            string _table_d = "";//调度插入sql的table值
            // Collects four summary values in row order 15, 16, 25, 26, matching 总制水量, 总供水量,
            // 水厂生产及供水情况 and 备注 in the summary insert.
            string target_d = "";//汇总插入sql的target值
            // Row bands decide the target: 2–14 plant rows, 15–16 totals, 17–24 water quality plus
            // dispatch, 25–26 totals plus dispatch, 27 dispatch only. Rows past 27 are ignored,
            // and every insert needs at least one row from its band to have any tuples.
            for (int i = 2; i < _rgxytList.Count; i++)//从第二排开始是供区供水
            {
                if (i <= 14)
                {
                    // For grid row 5 the department is the fixed text 平阳浦1, which is also the name
                    // the export looks up for template row 8.
                    if (i == 5)
                    {
                        sql_sc += string.Format("delete from 水厂 where 部门='平阳浦1' and 日期={0} ;", _date);

                        // The literal opens the row-5 tuple. Because the j == 0 test below
                        // excludes row 5, that row's first cell also passes through the else
                        // branch, so the tuple holds the literal followed by every cell of the
                        // row.
                        _table_sc += "'平阳浦1',";
                    }
                    else
                    {
                        sql_sc += string.Format("delete from 水厂 where 部门={0} and 日期={1} ;", _param(_rgxytList[i][0].label), _date);
                    }
                    //组合水厂插入sql的table值
                    for (int j = 0; j < _rgxytList[i].Count; j++)
                    {
                        // The first cell is the department and is always parameterized. An empty
                        // department is bound as the text "null", while other empty cells become
                        // the SQL keyword null in the text. Example: cells "A", "", "3" with the
                        // next free parameter @p5 give "@p5,null,@p6,".
                        if (j == 0 && (i != 5))
                        {
                            _table_sc = _table_sc + _param(_rgxytList[i][j].label == "" ? "null" : _rgxytList[i][j].label) + ",";

                        }
                        else
                        {
                            _table_sc = _table_sc + (_rgxytList[i][j].label == "" ? "null" : _param(_rgxytList[i][j].label)) + ",";
                        }
                        // After the last cell the date is appended and the tuple is closed. A
                        // plant row therefore needs 14 cells so that, with the date, it fills the
                        // 15 columns of the 水厂 insert.
                        if (j == _rgxytList[i].Count - 1)
                        {
                            _table_sc = _table_sc + _date + "),(";
                        }
                    }

                }
                if (i == 15 || i == 16)
                {
                    #region 汇总
                    // Rows 15 and 16 contribute their last cell as a total. Like every summary
                    // value, an empty cell becomes an inline null.
                    target_d = target_d + (_rgxytList[i][_rgxytList[i].Count - 1].label == "" ? "null" : _param(_rgxytList[i][_rgxytList[i].Count - 1].label)) + ",";
                    #endregion

                }

                if (i >= 17 && i <= 24)
                {
                    #region 2.水质，调度
                    // Dispatch rows keep the department in the second-to-last cell and the
                    // transferred amount in the last cell, giving three-value tuples (department,
                    // amount, date).
                    sql_d += string.Format("delete from 区域调水 where 部门={0} and 日期={1} ;", _param(_rgxytList[i][_rgxytList[i].Count - 2].label), _date);
                    _table_d = _table_d + _param(_rgxytList[i][_rgxytList[i].Count - 2].label) + "," + (_rgxytList[i][_rgxytList[i].Count - 1].label == "" ? "null" : _param(_rgxytList[i][_rgxytList[i].Count - 1].label)) + "," + _date + "),(";
                    #endregion
                    #region 2.添加水质
                    // Water-quality rows use the first cell as department, and exactly the first
                    // eight cells are read, which together with the date fill the nine 水质 columns.
                    sql_sz += string.Format("delete from 水质 where 部门 = {0} and 日期 = {1} ;", _param(_rgxytList[i][0].label), _date);

                    //组合水质插入sql的table值
                    for (int j = 0; j < 8; j++)
                    {
                        if (j == 0)
                        {
                            _table_sz = _table_sz + _param(_rgxytList[i][j].label == "" ? "null" : _rgxytList[i][j].label) + ",";
                        }
                        else
                        {
                            _table_sz = _table_sz + (_rgxytList[i][j].label == "" ? "null" : _param(_rgxytList[i][j].label)) + ",";
                        }
                        if (j == 7)
                        {
                            _table_sz = _table_sz + _date + "),(";
                        }
                    }
                    #endregion


                }
                if (i == 25 || i == 26)
                {
                    // Rows 25 and 26 serve two targets: cell 1 goes to the summary, and the last
                    // two cells go to dispatch.
                    target_d = target_d + (_rgxytList[i][1].label == "" ? "null" : _param(_rgxytList[i][1].label)) + ",";
                    sql_d += string.Format("delete from 区域调水 where 部门={0} and 日期={1} ;", _param(_rgxytList[i][_rgxytList[i].Count - 2].label), _date);
                    _table_d = _table_d + _param(_rgxytList[i][_rgxytList[i].Count - 2].label) + "," + (_rgxytList[i][_rgxytList[i].Count - 1].label == "" ? "null" : _param(_rgxytList[i][_rgxytList[i].Count - 1].label)) + "," + _date + "),(";
                }
                if (i == 27)
                {
                    #region 2.水质，调度
                    sql_d += string.Format("delete from 区域调水 where 部门={0} and 日期={1} ;", _param(_rgxytList[i][_rgxytList[i].Count - 2].label), _date);
                    _table_d = _table_d + _param(_rgxytList[i][_rgxytList[i].Count - 2].label) + "," + (_rgxytList[i][_rgxytList[i].Count - 1].label == "" ? "null" : _param(_rgxytList[i][_rgxytList[i].Count - 1].label)) + "," + _date + "),(";
                    #endregion
                }
            }
            // Removes the trailing "(" and then ",", leaving ")" to close the last tuple. Example:
            // "x,@p0),(y,@p0),(" becomes "x,@p0),(y,@p0)".
            _table_sc = _table_sc.TrimEnd('(').TrimEnd(',');
            _table_sz = _table_sz.TrimEnd('(').TrimEnd(',');
            _table_d = _table_d.TrimEnd('(').TrimEnd(',');
            sql_sc += string.Format("insert into 水厂 (部门,制水量,供水量,电耗,矾耗,氯耗,氧耗,浊度竞赛标准,浊度基本标准,浊度均值,pH均值,pH合格率,余氯均值,余氯合格率,日期) values({0} ;", _table_sc);
            sql_sz += string.Format("insert into 水质 (部门,浊度均值,[浊度≤1NTU],[浊度浮动+0.4],余氯均值,余氯合格率,压力均值,压力合格率,日期) values({0};", _table_sz);
            sql_d += string.Format("insert into 区域调水 (部门,调水量,日期) values({0} ;", _table_d);
            // target_d already ends with a comma, so the date follows it directly. It is followed
            // by the editor and checker parameters, giving seven values for seven columns.
            sql_bz += string.Format("insert into 汇总及说明 (总制水量,总供水量,水厂生产及供水情况,备注,日期,编制人,校核人) values({0}{1},{2},{3}) ;", target_d, _date, _param(person), _param(proofreader));
            // Within each table the deletes come before the insert, so the rows just removed are
            // the ones re-inserted. All four tables travel in one command text.
            string sql_all = sql_sc + sql_sz + sql_d + sql_bz;
            try
            {

                using (SqlConnection conn = new SqlConnection(CityServer.Lawer.ConnectionStringManager.SCADAConnectionString))
                {
                    conn.Open();
                    using (SqlCommand comm = conn.CreateCommand())
                    {

                        comm.CommandText = sql_all;
                        // Every parameter name spliced into the text must be in this list. Because
                        // of _param, the list order matches the numbering.
                        comm.Parameters.AddRange(_parameters.ToArray());
                        int result = comm.ExecuteNonQuery();
                    }
                    conn.Close();
                    conn.Dispose();
                }
            }
            catch (Exception e)
            {
                // Callers receive a new Exception that carries only the original message.
                throw new Exception(e.Message);
            }
            return true;
        }

        /// <summary>
        /// Reads the POST body as a URL-encoded form. The keys table, date, person and proofreader
        /// map onto DayReportSave's parameters, and a missing key arrives as null.
        /// </summary>
        public bool DayReportSavePost(Stream stream)
        {
            // Decodes the body with the platform default encoding before form parsing.
            using (StreamReader _sr = new StreamReader(stream, System.Text.Encoding.Default))
            {
                var _strOperator = _sr.ReadToEnd();

                System.Collections.Specialized.NameValueCollection _postInfo = HttpUtility.ParseQueryString(_strOperator);
                return DayReportSave(_postInfo["table"], _postInfo["date"], _postInfo["person"], _postInfo["proofreader"]);
            }
        }
        /// <summary>
        /// 试水日报导出表
        /// </summary>
        /// <returns></returns>
        public Stream ExportDayReport(string date)
        {
            string biaoti = "舟山自来水有限公司生产调度情况汇总日报表";
            // The date string is parsed three times to build the heading; month and day are not
            // zero-padded.
            string riqi = Convert.ToDateTime(date).Year.ToString() + "年" + Convert.ToDateTime(date).Month.ToString() + "月" + Convert.ToDateTime(date).Day.ToString() + "日";

            string ExcelTempletPath = Lawer.AppHome.ConfigCenter + @"\" + Lawer.AppConfigXml.SolutionName + @"\ExcelTemplet";

            HSSFWorkbook hssfworkbook = null;
            // The template is opened read-only and closed once loaded, so all edits stay in memory
            // and the file on disk is never changed.
            using (FileStream file = new FileStream(ExcelTempletPath + "\\调度汇总\\舟山调度汇总日报表.xls", FileMode.Open, FileAccess.Read))
            {
                hssfworkbook = new HSSFWorkbook(file);
            }
            //给Excel添加表头
            HSSFSheet sheet = (HSSFSheet)hssfworkbook.GetSheetAt(0);

            // Three styles are used: data cells, the borderless date line and the larger
            // borderless title.
            HSSFCellStyle cellStyle = (HSSFCellStyle)hssfworkbook.CreateCellStyle(); //创建样式
            HSSFCellStyle mergedRegCellStyle = (HSSFCellStyle)hssfworkbook.CreateCellStyle();
            HSSFCellStyle titleCellStyle = (HSSFCellStyle)hssfworkbook.CreateCellStyle();

            mergedRegCellStyle.BorderBottom = NPOI.SS.UserModel.BorderStyle.None;
            mergedRegCellStyle.BorderTop = NPOI.SS.UserModel.BorderStyle.None;
            mergedRegCellStyle.BorderLeft = NPOI.SS.UserModel.BorderStyle.None;
            mergedRegCellStyle.BorderRight = NPOI.SS.UserModel.BorderStyle.None;
            mergedRegCellStyle.FillForegroundColor = HSSFColor.White.Index;
            mergedRegCellStyle.Alignment = NPOI.SS.UserModel.HorizontalAlignment.Center;
            titleCellStyle.BorderBottom = NPOI.SS.UserModel.BorderStyle.None;
            titleCellStyle.BorderTop = NPOI.SS.UserModel.BorderStyle.None;
            titleCellStyle.BorderLeft = NPOI.SS.UserModel.BorderStyle.None;
            titleCellStyle.BorderRight = NPOI.SS.UserModel.BorderStyle.None;
            titleCellStyle.FillForegroundColor = HSSFColor.White.Index;
            titleCellStyle.Alignment = NPOI.SS.UserModel.HorizontalAlignment.Center;
            // Data cells copy the borders of template cell row 9, column 1, so filled cells match
            // the template grid.
            cellStyle.BorderBottom = sheet.GetRow(9).GetCell(1).CellStyle.BorderBottom;
            cellStyle.BorderTop = sheet.GetRow(9).GetCell(1).CellStyle.BorderTop;
            cellStyle.BorderLeft = sheet.GetRow(9).GetCell(1).CellStyle.BorderLeft;
            cellStyle.BorderRight = sheet.GetRow(9).GetCell(1).CellStyle.BorderRight;
            cellStyle.FillForegroundColor = HSSFColor.White.Index;
            cellStyle.Alignment = NPOI.SS.UserModel.HorizontalAlignment.Center;
            cellStyle.VerticalAlignment = NPOI.SS.UserModel.VerticalAlignment.Center;
            // The "@" format marks cells as text, which fits the values written below since they
            // are mostly ToString() results.
            cellStyle.DataFormat = hssfworkbook.CreateDataFormat().GetFormat("@");//文本样式

            HSSFFont font = (HSSFFont)hssfworkbook.CreateFont();
            font.FontHeightInPoints = 10;
            font.Boldweight = 500;
            font.FontName = "宋体";

            HSSFFont titleFont = (HSSFFont)hssfworkbook.CreateFont();
            titleFont.FontHeightInPoints = 18;
            titleFont.Boldweight = 500;
            titleFont.FontName = "宋体";
            cellStyle.SetFont(font);
            mergedRegCellStyle.SetFont(font);
            titleCellStyle.SetFont(titleFont);

            try
            {
                // Four SELECTs in one batch. The code below assumes GetData returns them as
                // Tables[0..3] in this order: plants, water quality, dispatch, summary.
                string sql = string.Format("select * from 水厂 where 日期 ='{0}';select * from 水质 where 日期='{0}';select * from 区域调水 where 日期='{0}';select * from 汇总及说明 where 日期='{0}'", date);
                DataSet ds = GetData(sql);
                DataTable dt = ds.Tables[0];

                //给Excel添加数据
                //标题及时间
                sheet.GetRow(1).GetCell(1).SetCellValue(biaoti);
                sheet.GetRow(1).GetCell(1).CellStyle = titleCellStyle;
                sheet.GetRow(2).GetCell(1).SetCellValue(riqi);
                sheet.GetRow(2).GetCell(1).CellStyle = mergedRegCellStyle;
                //供区
                for (int i = 5; i <= 17; i++)
                {
                    string _rgstrOfArea2 = "";
                    // Rows or name cells missing from the template are skipped without error.
                    if (sheet.GetRow(i) != null)
                    {
                        if (sheet.GetRow(i).GetCell(1) != null)
                        {
                            _rgstrOfArea2 = sheet.GetRow(i).GetCell(1).StringCellValue;

                            DataRow[] rows = null;
                            if (i == 5)
                            {
                                // Row 5 writes its supply into column 5, not 4, because column 4
                                // of row 5 is overwritten after the loop with the combined 城北 plus
                                // 虹桥 supply.
                                rows = dt.Select("部门='虹桥'");//虹桥的总电耗为（虹桥部+羊角部的电耗），但是供水量为虹桥水厂供水量，故单独列出虹桥的电耗，其余部门都不变
                            }
                            else if (i == 6)
                            {
                                rows = dt.Select("部门='城北'");
                                if (rows.Length != 0)
                                {
                                    sheet.GetRow(i).GetCell(5).SetCellValue(rows[0]["供水量"].ToString());
                                    sheet.GetRow(i).GetCell(5).CellStyle = cellStyle;
                                }
                                // Row 6 fills only the supply in column 5, and continue skips the
                                // shared column writes below.
                                continue;//城北水厂没有总供水量
                            }
                            else if (i == 8)
                            {
                                rows = dt.Select("部门='平阳浦1'");
                            }
                            else
                            {
                                rows = dt.Select("部门='" + _rgstrOfArea2 + "'");
                            }
                            // Only the first matching row is used if a department appears more
                            // than once for the date.
                            if (rows.Length != 0)
                            {
                                sheet.GetRow(i).GetCell(2).SetCellValue(rows[0]["制水量"].ToString());
                                sheet.GetRow(i).GetCell(2).CellStyle = cellStyle;

                                if (i == 5)
                                {
                                    sheet.GetRow(i).GetCell(5).SetCellValue(rows[0]["供水量"].ToString());
                                    sheet.GetRow(i).GetCell(5).CellStyle = cellStyle;
                                }
                                else
                                {
                                    sheet.GetRow(i).GetCell(4).SetCellValue(rows[0]["供水量"].ToString());
                                    sheet.GetRow(i).GetCell(4).CellStyle = cellStyle;
                                }
                                sheet.GetRow(i).GetCell(6).SetCellValue(rows[0]["电耗"].ToString());
                                sheet.GetRow(i).GetCell(6).CellStyle = cellStyle;
                                sheet.GetRow(i).GetCell(8).SetCellValue(rows[0]["矾耗"].ToString());
                                sheet.GetRow(i).GetCell(8).CellStyle = cellStyle;
                                sheet.GetRow(i).GetCell(10).SetCellValue(rows[0]["氯耗"].ToString());
                                sheet.GetRow(i).GetCell(10).CellStyle = cellStyle;
                                sheet.GetRow(i).GetCell(12).SetCellValue(rows[0]["氧耗"].ToString());
                                sheet.GetRow(i).GetCell(12).CellStyle = cellStyle;
                                sheet.GetRow(i).GetCell(14).SetCellValue(rows[0]["浊度竞赛标准"].ToString());
                                sheet.GetRow(i).GetCell(14).CellStyle = cellStyle;
                                sheet.GetRow(i).GetCell(15).SetCellValue(rows[0]["浊度基本标准"].ToString());
                                sheet.GetRow(i).GetCell(15).CellStyle = cellStyle;
                                sheet.GetRow(i).GetCell(16).SetCellValue(rows[0]["浊度均值"].ToString());
                                sheet.GetRow(i).GetCell(16).CellStyle = cellStyle;
                                sheet.GetRow(i).GetCell(17).SetCellValue(rows[0]["pH均值"].ToString());
                                sheet.GetRow(i).GetCell(17).CellStyle = cellStyle;
                                sheet.GetRow(i).GetCell(18).SetCellValue(rows[0]["pH合格率"].ToString());
                                sheet.GetRow(i).GetCell(18).CellStyle = cellStyle;
                                sheet.GetRow(i).GetCell(19).SetCellValue(rows[0]["余氯均值"].ToString());
                                sheet.GetRow(i).GetCell(19).CellStyle = cellStyle;
                                sheet.GetRow(i).GetCell(20).SetCellValue(rows[0]["余氯合格率"].ToString());
                                sheet.GetRow(i).GetCell(20).CellStyle = cellStyle;
                            }
                        }

                    }
                }
                int _gqAllScount = 0;
                DataRow[] _cbRows = dt.Select("部门='城北'");
                DataRow[] _hqRows = dt.Select("部门='虹桥'");
                // A department with no row for the date contributes 0. Example: 城北 100 and 虹桥 250
                // give 350, which is written as a number, unlike the other text cells.
                _gqAllScount = (_cbRows.Length != 0 ? QuickConvert.ToInt32(_cbRows[0]["供水量"], 0) : 0) + (_hqRows.Length != 0 ? QuickConvert.ToInt32(_hqRows[0]["供水量"], 0) : 0);
                sheet.GetRow(5).GetCell(4).SetCellValue(_gqAllScount);
                sheet.GetRow(5).GetCell(4).CellStyle = cellStyle;
                //水质填值
                dt = ds.Tables[1];
                // Template rows 20–27 hold water-quality data, matched by the column-1 name and
                // written into every second column from 2 to 14.
                for (int i = 20; i < 28; i++)
                {
                    string _rgstrOfArea = "";
                    if (sheet.GetRow(i) != null)
                    {
                        if (sheet.GetRow(i).GetCell(1) != null)
                        {
                            _rgstrOfArea = sheet.GetRow(i).GetCell(1).StringCellValue;
                            DataRow[] rows = null;

                            rows = dt.Select("部门='" + _rgstrOfArea + "'");

                            if (rows.Length != 0)
                            {
                                sheet.GetRow(i).GetCell(2).SetCellValue(rows[0]["浊度均值"].ToString());
                                sheet.GetRow(i).GetCell(2).CellStyle = cellStyle;
                                sheet.GetRow(i).GetCell(4).SetCellValue(rows[0]["浊度≤1NTU"].ToString());
                                sheet.GetRow(i).GetCell(4).CellStyle = cellStyle;
                                sheet.GetRow(i).GetCell(6).SetCellValue(rows[0]["浊度浮动+0.4"].ToString());
                                sheet.GetRow(i).GetCell(6).CellStyle = cellStyle;
                                sheet.GetRow(i).GetCell(8).SetCellValue(rows[0]["余氯均值"].ToString());
                                sheet.GetRow(i).GetCell(8).CellStyle = cellStyle;
                                sheet.GetRow(i).GetCell(10).SetCellValue(rows[0]["余氯合格率"].ToString());
                                sheet.GetRow(i).GetCell(10).CellStyle = cellStyle;
                                sheet.GetRow(i).GetCell(12).SetCellValue(rows[0]["压力均值"].ToString());
                                sheet.GetRow(i).GetCell(12).CellStyle = cellStyle;
                                sheet.GetRow(i).GetCell(14).SetCellValue(rows[0]["压力合格率"].ToString());
                                sheet.GetRow(i).GetCell(14).CellStyle = cellStyle;
                            }
                        }

                    }
                }
                //调度汇总
                for (int i = 18; i < 32; i++)
                {
                    string _rgrowDetialy = "";
                    if (sheet.GetRow(i) != null)
                    {
                        HSSFCell _cl = null;
                        if (i == 18 || i == 19)
                        {
                            _cl = (HSSFCell)sheet.GetRow(i).GetCell(15);

                        }
                        else if (i >= 20 && i <= 30)
                        {
                            _cl = (HSSFCell)sheet.GetRow(i).GetCell(16);

                        }
                        if (_cl != null)
                        {
                            DataRow[] rows = null;
                            string _strOfArea = "";
                            #region 从数据库取值
                            dt = ds.Tables[3];
                            // Rows 18 and 19 take the overall production and supply totals from
                            // the summary table into column 19.
                            if (i == 18)
                            {
                                if (dt.Rows.Count > 0)
                                {
                                    sheet.GetRow(i).GetCell(19).SetCellValue(dt.Rows[0]["总制水量"].ToString());
                                    sheet.GetRow(i).GetCell(19).CellStyle = cellStyle;
                                }
                            }
                            else if (i == 19)
                            {
                                if (dt.Rows.Count > 0)
                                {
                                    sheet.GetRow(i).GetCell(19).SetCellValue(dt.Rows[0]["总供水量"].ToString());
                                    sheet.GetRow(i).GetCell(19).CellStyle = cellStyle;
                                }

                            }
                            else if (i == 28)
                            {
                                dt = ds.Tables[3];
                                if (dt.Rows.Count > 0)
                                {

                                    sheet.GetRow(i).GetCell(2).SetCellValue(dt.Rows[0]["水厂生产及供水情况"].ToString());
                                    sheet.GetRow(i).GetCell(2).CellStyle = cellStyle;

                                }
                                dt = ds.Tables[2];
                                _strOfArea = sheet.GetRow(i).GetCell(17).StringCellValue;
                                rows = dt.Select("部门='" + _strOfArea + "'");
                                if (rows.Length != 0)
                                {
                                    sheet.GetRow(i).GetCell(19).SetCellValue(rows[0]["调水量"].ToString());
                                    sheet.GetRow(i).GetCell(19).CellStyle = cellStyle;
                                }

                            }
                            else if (i == 30)
                            {
                                dt = ds.Tables[3];
                                if (dt.Rows.Count > 0)
                                {
                                    // The remark is written without cellStyle, so it keeps the
                                    // template's own formatting.
                                    sheet.GetRow(i).GetCell(2).SetCellValue(dt.Rows[0]["备注"].ToString());
                                }
                                dt = ds.Tables[2];
                                _strOfArea = sheet.GetRow(i).GetCell(17).StringCellValue;
                                rows = dt.Select("部门='" + _strOfArea + "'");
                                if (rows.Length != 0)
                                {
                                    sheet.GetRow(i).GetCell(19).SetCellValue(rows[0]["调水量"].ToString());
                                    sheet.GetRow(i).GetCell(19).CellStyle = cellStyle;
                                }
                            }
                            else
                            {
                                // Ordinary dispatch rows read the department from column 17 and
                                // write its transferred amount into column 19.
                                dt = ds.Tables[2];

                                _strOfArea = sheet.GetRow(i).GetCell(17).StringCellValue;
                                rows = dt.Select("部门='" + _strOfArea + "'");
                                if (rows.Length != 0)
                                {
                                    sheet.GetRow(i).GetCell(19).SetCellValue(rows[0]["调水量"].ToString());
                                    sheet.GetRow(i).GetCell(19).CellStyle = cellStyle;
                                }
                            }
                            #endregion
                        }
                    }
                }

                // Editor and checker names go into row 32 (editor at column 20, checker at column
                // 2), but only when a summary row exists for the date.
                if (ds.Tables[3].Rows.Count > 0)
                {
                    sheet.GetRow(32).CreateCell(20);
                    sheet.GetRow(32).GetCell(20).SetCellValue(ds.Tables[3].Rows[0]["编制人"].ToString());
                    sheet.GetRow(32).CreateCell(2);
                    sheet.GetRow(32).GetCell(2).SetCellValue(ds.Tables[3].Rows[0]["校核人"].ToString());
                }
            }
            catch (Exception ex)
            {
                throw new Exception(ex.Message);
            }
            using (MemoryStream ms2 = new MemoryStream())
            {
                // The workbook is serialized into a buffer and copied into a fresh MemoryStream,
                // because ms2 is disposed when the using block ends while the returned stream must
                // stay readable.
                hssfworkbook.Write(ms2);
                string fileName = HttpUtility.UrlEncode(Path.GetFileName("" + biaoti + "_" + date + ".xls"), Encoding.UTF8);
                // The file name is URL-encoded as UTF-8 and sent in the filename* form, so the
                // Chinese title survives in the download name.
                WebOperationContext.Current.OutgoingResponse.Headers.Add("Content-Disposition", "attachment;filename*=UTF-8''" + @fileName);
                WebOperationContext.Current.OutgoingResponse.ContentType = "application/ms-excel";
                return new MemoryStream(ms2.ToArray());
            }

        }
        #endregion
    }
}
