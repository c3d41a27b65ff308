/*
 * Fills an .xls template with rows of data and saves the result as a new timestamped file. The
 * data comes from a DataTable, from SQL run on the business database, or from JSON-like text that
 * JsonToDataTable turns into a DataTable. The template's first sheet is searched for cells holding
 * "%"; the text after the "%" names the DataTable column that feeds that sheet column. Data rows
 * are written downward from the marker row, and the workbook is saved under exportPath. Exceptions
 * inside the fill step go into an error out string, where the last one wins, and the file is still
 * written. ExportFromSql and ExportDataTableFromJson hand the table to ExportOper.Export2Excel
 * instead.
 */
using System;
using System.Data;
using System.IO;
using NPOI.HSSF.UserModel;
using NPOI.HSSF.Util;
using NPOI.SS.UserModel;
using Peldavia.MapGISCitySvr.Lawer.Base;
using System.Collections;
using NPOI.SS.Util;
using System.Text.RegularExpressions;
using CitySupport;

namespace MapgisCity_AltaBex.Code.Common
{
    partial class ExcelNPOI
    {
        /// <summary>
        /// Folder that generated workbooks are written to. Methods return only the file name, so
        /// callers resolve it against this folder. Names are joined by plain concatenation, so the
        /// base path is expected to end with a separator.
        /// </summary>
        public string exportPath = EnvironmentTool.BufFilePath + "OutFiles\\DownLoadFiles\\CityServer_EventManage\\";
        /// <summary>
        /// Folder of .xls templates. Callers pass the template name without extension, and ".xls"
        /// is appended.
        /// </summary>
        public string templatePath = EnvironmentTool.ConfCenterCityInterface + "Conf\\CityServer_EventManage\\ExcelTemplates\\";

        #region datatable导出模板

        /// <summary>
        /// 将服务器内存中的datatable保存为EXCEL文件----0527
        /// </summary>
        /// <param name="dt"></param>
        /// <returns></returns>
        public string TransferDt2Xls(DataTable dt, string templateName, out string error)
        {
            // Marks the first template row whose column 0 holds "%", maps markers to DataTable
            // columns, writes every data row from the first marker cell found in rows 0–1, and
            // saves a copy. It returns the file name, or "" when there is nothing to export.
            int count = dt.Rows.Count;
            object missing = Type.Missing;

            string fileURL = templatePath + templateName + ".xls";
            error = "";
            // The template is read fully into memory and closed before editing. Output always goes
            // to a new file, so the template itself is never modified.
            FileStream file = File.OpenRead(fileURL);
            HSSFWorkbook workbook = new HSSFWorkbook(file);
            file.Close();
            ISheet sheet = workbook.GetSheetAt(0);
            int allColumn = dt.Columns.Count;
            // An empty table or a table with no columns skips the file write entirely and returns
            // "".
            if (count > 0 && allColumn > 0)
            {
                // Only allColumn-1 sheet columns are scanned and filled. For example, a 5-column
                // DataTable makes the template columns 0–3 the only ones examined.
                allColumn--;//实际字段数
                #region 表格内容
                try
                {
                    //定位要插入的起首单元格，"%"为模板要插入的地方 0-2，规定为只查0-10行
                    int startRow = 0;
                    // Takes the first row among rows 0–99 whose column-0 cell is a string
                    // containing "%". If none is found, startRow stays 0. A missing row or cell
                    // before that point throws, the outer catch records it, and the workbook is
                    // saved unfilled.
                    for (int i = 0; i < 100; i++)
                    {
                        if (sheet.GetRow(i).GetCell(0).CellType.Equals(CellType.String))
                        {
                            var text = sheet.GetRow(i).GetCell(0).ToString(); //如果为公式，获取公式名
                            if (!string.IsNullOrEmpty(text) && text.IndexOf("%") >= 0)
                            {
                                startRow = i;
                                break;
                            }
                        }
                    }
                    //主要读取第一行面的模板字段,以%开头的 
                    System.Collections.ArrayList nameArr = new System.Collections.ArrayList();
                    // Marker names are added in column order, and cells without "%" are skipped.
                    // After a skipped cell, nameArr positions no longer equal sheet column
                    // positions.
                    for (int i = 0; i < allColumn; i++)
                    {
                        try
                        {
                            // A missing cell throws here. Only the message is kept, and the scan
                            // moves on to the next column.
                            string pppp = sheet.GetRow(startRow).GetCell(i).ToString();
                            if (!string.IsNullOrEmpty(pppp) && pppp.IndexOf("%") >= 0)
                            {
                                nameArr.Add(pppp.Replace("%", ""));
                            }
                        }
                        catch (Exception ex)
                        {
                            error = ex.Message.ToString();
                        }
                    }
                    #region 找出开始添加数据的行列，%开头为数据插入列，行为向后移动一行
                    //模板中只支持出现一排能绘制成复杂报表
                    int row = 0;
                    int columnStart = 0;
                    // Looks for the exact text "%"+first marker name in rows 0–1. The last match
                    // sets row and columnStart, so a marker row below row 1 leaves row at 0. An
                    // empty nameArr throws here and skips the whole fill.
                    for (int i = 0; i < 2; i++)
                    {
                        for (int j = 0; j < allColumn; j++)
                        {
                            if (sheet.GetRow(i) != null && sheet.GetRow(i).GetCell(j) != null && sheet.GetRow(i).GetCell(j).StringCellValue == "%" + nameArr[0])
                            {
                                row = i;
                                columnStart = j;
                            }
                        }
                    }
                    #endregion
                    // One font object is shared by every data cell rather than one per cell.
                    IFont font = workbook.CreateFont();
                    font.FontHeightInPoints = 10;
                    font.FontName = "宋体";
                    // Data row j = k - row goes to sheet row k, so the first data row replaces the
                    // marker row itself. With row = 1 and count = 3, sheet rows 1, 2 and 3 receive
                    // data rows 0, 1 and 2.
                    for (int k = row; k < row + count; k++)
                    {
                        IRow rows = sheet.CreateRow(k);
                        for (int i = columnStart; i < allColumn; i++)
                        {
                            try
                            {
                                // The sheet column index i selects the marker name. A column past
                                // the end of nameArr, or a name that is not a DataTable column,
                                // throws and is caught per cell, so that cell is left empty.
                                string columnName = (string)nameArr[i];
                                string text = "";
                                int j = k - row;
                                text = dt.Rows[j][columnName].ToString();
                                ICell cell = rows.CreateCell(i);
                                cell.SetCellValue(text);
                                cell.CellStyle.SetFont(font);
                                cell.CellStyle.BorderBottom = BorderStyle.Thin;
                                cell.CellStyle.BorderTop = BorderStyle.Thin;
                                cell.CellStyle.BorderLeft = BorderStyle.Thin;
                                cell.CellStyle.BorderRight = BorderStyle.Thin;
                                cell.CellStyle.Alignment = HorizontalAlignment.Center;//水平居中
                                cell.CellStyle.VerticalAlignment = VerticalAlignment.Center;//垂直居中
                            }
                            catch (Exception ex)
                            {
                                error = ex.Message.ToString();
                            }
                        }
                    }
                }
                catch (Exception ex)
                {
                    error = ex.Message.ToString();
                }
                // The timestamp has one-second resolution, so two exports of the same template
                // within one second get the same name, and File.Create overwrites the earlier
                // file.
                string tt = DateTime.Now.ToString("yyyyMMddHHmmss");
                string name = templateName + "_" + tt + ".xls";

                var fileW = File.Create(exportPath + name);
                workbook.Write(fileW);
                fileW.Close();
                // Only the file name is returned. error may still carry a message from a cell that
                // failed.
                return name;
                #endregion
            }
            return "";
        }

        /// <summary>
        /// Works like TransferDt2Xls but accepts a null table and uses every DataTable column. Data
        /// starts directly at the marker row found in column 0. The output name comes from
        /// exportFileName, and the cell type is set per value with no borders drawn.
        /// </summary>
        public string TransferDynamicDt2Xls(DataTable dt, StatisticParameter statisticParameter, out string error)
        {
            // A null table counts as zero rows, so the method returns "" without writing a file.
            int count = dt == null ? 0 : dt.Rows.Count;
            object missing = Type.Missing;
            string templateName = statisticParameter.templateName;
            string fileURL = templatePath + templateName + ".xls";
            error = "";
            FileStream file = File.OpenRead(fileURL);
            HSSFWorkbook workbook = new HSSFWorkbook(file);
            file.Close();
            ISheet sheet = workbook.GetSheetAt(0);

            int allColumn = dt == null ? 0 : dt.Columns.Count;
            if (count > 0 && allColumn > 0)
            {
                #region 表格内容
                try
                {
                    //定位要插入的起首单元格，"%"为模板要插入的地方 0-2，规定为只查0-10行
                    int startRow = 0;
                    //获取插入位置
                    for (int i = 0; i < 100; i++)
                    {
                        if (sheet.GetRow(i).GetCell(0).CellType.Equals(CellType.String))
                        {
                            var text = sheet.GetRow(i).GetCell(0).ToString(); //如果为公式，获取公式名
                            if (!string.IsNullOrEmpty(text) && text.IndexOf("%") >= 0)
                            {
                                startRow = i;
                                break;
                            }
                        }
                    }
                    //主要读取第一行面的模板字段,以%开头的 
                    System.Collections.ArrayList nameArr = new System.Collections.ArrayList();
                    //读取字段数
                    for (int i = 0; i < allColumn; i++)
                    {
                        try
                        {
                            string pppp = sheet.GetRow(startRow).GetCell(i).ToString();
                            if (!string.IsNullOrEmpty(pppp) && pppp.IndexOf("%") >= 0)
                            {
                                nameArr.Add(pppp.Replace("%", ""));
                            }
                        }
                        catch (Exception ex)
                        {
                            // The message is tagged with the exception source and a fixed label so
                            // the failing stage can be told apart in the returned error text.
                            error = ex.Message.ToString() + ex.Source.ToString() + " L231";
                        }
                    }
                    #region 找出开始添加数据的行列，%开头为数据插入列，行为向后移动一行
                    //模板中只支持出现一排能绘制成复杂报表
                    int row = startRow;
                    int columnStart = 0;
                    #endregion
                    IFont font = workbook.CreateFont();
                    font.FontHeightInPoints = 10;
                    font.FontName = "宋体";
                    //实体导出
                    for (int k = row; k < row + count; k++)
                    {
                        string text = "";
                        IRow rows = sheet.CreateRow(k);
                        for (int i = columnStart; i < allColumn; i++)
                        {
                            try
                            {
                                string columnName = (string)nameArr[i];
                                int j = k - row;
                                // Database nulls arrive as DBNull, whose ToString gives "", so
                                // both branches yield empty text for missing values.
                                if (dt.Rows[j][columnName] == null)
                                {
                                    text = "";
                                }
                                else
                                {
                                    text = dt.Rows[j][columnName].ToString();
                                }

                                ICell cell = rows.CreateCell(i);
                                cell.SetCellValue(text);
                                cell.CellStyle.SetFont(font);
                                if (Regex.IsMatch(text, "/[0-9]+/g"))
                                    //不是文本格式
                                    cell.SetCellType(CellType.Numeric);
                                else
                                {
                                    cell.SetCellType(CellType.String);
                                }
                                cell.CellStyle.Alignment = HorizontalAlignment.Center;//水平居中
                                cell.CellStyle.VerticalAlignment = VerticalAlignment.Center;//垂直居中                                                                
                            }
                            catch (Exception ex)
                            {
                                // Adds the sheet column, sheet row, column count and marker count
                                // to the error, so a failing cell can be located from the message
                                // alone.
                                string ccc = string.Format("Column:{0},Row:{1},AllColumn:{2},nameArr:{3}", i, k, allColumn, nameArr.Count);
                                error = ex.Message.ToString() + ex.Source.ToString() + ccc;
                            }
                        }
                    }
                }
                catch (Exception ex)
                {
                    error = ex.Message.ToString() + ex.Source.ToString() + " L300";
                }
                string ctime = DateTime.Now.ToString("yyyyMMddHHmmss");
                // The file name comes from exportFileName rather than the template name, with the
                // same one-second timestamp suffix.
                string name = statisticParameter.exportFileName + "_" + ctime + ".xls";

                var fileW = File.Create(exportPath + name);
                workbook.Write(fileW);
                fileW.Close();
                return name;
                #endregion
            }
            return "";
        }

        /// <summary>
        /// json to datatable
        /// </summary>
        /// <param name="strJson"></param>
        /// <returns></returns>
        public DataTable JsonToDataTable(string strJson)
        {
            string pattern = "/\\“/g";
            string replacement = "";
            strJson = Regex.Replace(strJson, pattern, replacement);
            DataTable dtReturn = null;
            // Lookbehind and lookahead capture the text between a "{" and the next "}" without the
            // braces. A block that contains nested braces is cut at its first "}".
            Regex re = new Regex(@"(?<={)[^}]+(?=})");
            MatchCollection mc = re.Matches(strJson);
            for (int oo = 0; oo < mc.Count; oo++)
            {
                // A comma inside a value splits it into an extra field.
                string[] strRow = mc[oo].Value.Split(',');
                // Columns come only from the first block. Later blocks are matched to columns by
                // position, not by name, so a later block with more fields than the first throws.
                if (dtReturn == null)
                {
                    dtReturn = new DataTable();
                    dtReturn.TableName = "Export";
                    foreach (string str in strRow)
                    {
                        DataColumn dc = new DataColumn();
                        string[] strCell = str.Split(':');
                        var mm = strCell[0].ToString();
                        // Single quotes are stripped, so 'name' becomes the column name name.
                        dc.ColumnName = mm.Replace("'","").Replace("'\\","");
                        dtReturn.Columns.Add(dc);
                    }
                    // AcceptChanges marks the schema as committed before rows are added.
                    dtReturn.AcceptChanges();
                }
                DataRow dr = dtReturn.NewRow();
                for (int i = 0; i < strRow.Length; i++)
                {
                    // The value is the text after the first colon, trimmed. Full-width comma and
                    // colon are then turned into ASCII, and "/" and single quotes are removed. For
                    // example, 'title':'A，B' gives A,B, so a full-width comma can stand in a value
                    // without breaking the earlier split.
                    dr[i] = strRow[i].Split(':')[1].Trim().Replace("，",",").Replace("：",":").Replace("/","").Replace("'", "").Trim();
                }
                dtReturn.Rows.Add(dr);
                dtReturn.AcceptChanges();
            }
            // Returns null when no brace block matched. TransferDynamicDt2Xls treats a null table
            // as empty and returns "".
            return dtReturn;
        }

        /// <summary>
        /// Runs sqlStr on the business database and fills the template like TransferDt2Xls. The
        /// differences are that markers are collected from both rows 0 and 1, and every DataTable
        /// column is used.
        /// </summary>
        public string ExportDataGrid(string sqlStr, string templateName, out string error)
        {
            DataTable dt = DatabaseDAL.DatabaseHelper.BusinessDBInstance.ExcuteDataTable(sqlStr);
            error = "";
            int count = dt.Rows.Count;
            object missing = Type.Missing;
            string fileURL = templatePath + templateName + ".xls";
            FileStream file = File.OpenRead(fileURL);
            HSSFWorkbook workbook = new HSSFWorkbook(file);
            file.Close();
            ISheet sheet = workbook.GetSheetAt(0);
            int allColumn = dt.Columns.Count;
            if (count > 0 && allColumn > 0)
            {
                #region 表格内容
                try
                {
                    //自动搜索表格标头
                    //将模板中的前2行数据 先获取，“%”开头的 作为插入列名
                    ArrayList nameArr = new ArrayList();
                    // Markers from row 0 and then row 1 are appended to one list. If both rows
                    // hold markers, list positions stop lining up with sheet columns.
                    for (int i = 0; i < 2; i++)
                    {
                        for (int k = 0; k < allColumn; k++)
                        {
                            try
                            {
                                string pppp = sheet.GetRow(i).GetCell(k).ToString();
                                if (!string.IsNullOrEmpty(pppp) && pppp.IndexOf("%") >= 0)
                                {
                                    nameArr.Add(pppp.Replace("%", ""));
                                }
                            }
                            catch (Exception ex)
                            {
                                error = ex.Message.ToString();
                            }
                        }
                    }
                    #region 找出开始添加数据的行列，%开头为数据插入列，行为向后移动一行
                    //模板中只支持出现一排能绘制成复杂报表
                    int row = 0;
                    int columnStart = 0;
                    // Same search as in TransferDt2Xls, but a missing row or cell is caught per
                    // cell instead of being skipped by null checks.
                    for (int i = 0; i < 2; i++)
                    {
                        for (int j = 0; j < allColumn; j++)
                        {
                            try
                            {
                                if (sheet.GetRow(i).GetCell(j).StringCellValue == "%" + nameArr[0])
                                {
                                    row = i;
                                    columnStart = j;
                                }
                            }
                            catch (Exception ex)
                            {
                                error = ex.Message.ToString();
                            }
                        }
                    }
                    #endregion
                    IFont font = workbook.CreateFont();
                    font.FontHeightInPoints = 10;
                    font.FontName = "宋体";
                    for (int k = row; k < row + count; k++)
                    {
                        IRow rows = sheet.CreateRow(k);
                        for (int i = columnStart; i < allColumn; i++)
                        {
                            try
                            {
                                string columnName = (string)nameArr[i];
                                string text = "";
                                int j = k - row;
                                text = dt.Rows[j][columnName].ToString();
                                ICell cell = rows.CreateCell(i);
                                cell.SetCellValue(text);
                                cell.CellStyle.SetFont(font);
                                cell.CellStyle.BorderBottom = BorderStyle.Thin;
                                cell.CellStyle.BorderTop = BorderStyle.Thin;
                                cell.CellStyle.BorderLeft = BorderStyle.Thin;
                                cell.CellStyle.BorderRight = BorderStyle.Thin;
                                cell.CellStyle.Alignment = HorizontalAlignment.Center;//水平居中
                                cell.CellStyle.VerticalAlignment = VerticalAlignment.Center;//垂直居中
                            }
                            catch (Exception ex)
                            {
                                error = ex.Message.ToString();
                            }
                        }
                    }
                }
                catch (Exception ex)
                {
                    error = ex.Message.ToString();
                }
                string ctime = DateTime.Now.ToString("yyyyMMddHHmmss");
                string name = templateName + "_" + ctime + ".xls";

                var fileW = File.Create(exportPath + name);
                workbook.Write(fileW);
                fileW.Close();
                return name;
                #endregion
            }
            return "";
        }

        /// <summary>
        /// Has MaterialMiscOp fill a DataTable from obj, then hands the table and obj.inXlsName to
        /// ExportOper.Export2Excel and returns the resulting url.
        /// </summary>
        public string ExportFromSql(RalveNia.DAL.IxroVex.MiscObj obj)
        {
            RalveNia.DAL.IxroVex.MiscSqlOperate msm = new RalveNia.DAL.IxroVex.MiscSqlOperate();
            //导出数据列明
            string excelName = obj.inXlsName; //0520更改
            DataTable dt;
            //获取DATATABLE
            msm.MaterialMiscOp(obj, out dt);
            string url = "";
            string isError = "";
            string isWarning = "";
            url = ExportOper.Export2Excel(dt, excelName, out isError, out isWarning);
            // Only a non-empty warning replaces the url, with the error and warning text joined.
            // An error with no warning still returns the url.
            if (!string.IsNullOrEmpty(isWarning))
            {
                url = isError + isWarning;
            }
            return url;
        }
        #endregion

        /// <summary>
        /// 加载图片
        /// </summary>
        /// <param name="path">图片路径</param>
        /// <param name="wb">当前的工作区</param>
        /// <returns></returns>
        public int LoadImage(string path, HSSFWorkbook wb)
        {
            FileStream file = new FileStream(path, FileMode.Open, FileAccess.Read);
            byte[] bytes = new byte[file.Length];
            file.Read(bytes, 0, (int)file.Length);
            int pictureIdx = wb.AddPicture(bytes, PictureType.PNG);
            return pictureIdx;
        }

        /// <summary>
        /// Parses exportJson into a table and runs TransferDynamicDt2Xls on it. If any error text
        /// was produced, that text is returned instead of the file name, even when the file was
        /// written.
        /// </summary>
        public string TransferJson2Xls(StatisticParameter statisticParameter)
        {
            string error = "";
            string url = TransferDynamicDt2Xls(JsonToDataTable(statisticParameter.exportJson), statisticParameter, out error);
            if (string.IsNullOrEmpty(error))
            {
                return url;
            }
            else
            {
                return error;
            }
        }

        //导出
        public string ExportDataTableFromJson(string strJson, string xlsName)
        {
            string url = "";
            string isError = "";
            string isWarning = "";
            url = ExportOper.Export2Excel(JsonToDataTable(strJson), xlsName, out isError, out isWarning);
            if (!string.IsNullOrEmpty(isWarning))
            {
                url = isError + isWarning;
            }
            return url;
        }
    }
}
