/*
 * Builds Excel import templates for a ledger and loads filled-in workbooks back into that ledger's
 * database table. Export reads the ledger's configured field list and table name, maps each field
 * to its display alias, and writes a bold header row to an .xls file under the application's
 * download folder. It returns that file's relative path with forward slashes. Import resolves the
 * uploaded name against the solution's temp folder or the upload folder, reads every sheet into a
 * DataTable keyed by header text, and then insertTable matches those headers to field aliases and
 * inserts the rows one at a time. Failures travel through out statusCode/errMsg values, and each
 * stage stops as soon as errMsg comes back non-empty.
 */
using CityServer.Lawer;
using NPOI.HPSF;
using NPOI.HSSF.UserModel;
using NPOI.POIFS.FileSystem;
using NPOI.SS.Formula.Eval;
using NPOI.SS.UserModel;
using NPOI.XSSF.UserModel;
using System;


using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.IO;
using System.Linq;
using System.Xml;
using TelnoDex;

namespace CityServer.CaseCenter.DAL
{
    ///<summary>
    /// 台账操作类
    ///</summary>
    public class AccountOper
    {

        /// <summary>
        /// 导出台账的模板文件
        /// </summary>
        /// <returns></returns>
        public static string ExportAccontModal(string accountName, out string statusCode, out string errMsg)
        {
            // These defaults mean success; every failure branch below overwrites both outputs and
            // returns an empty path.
            statusCode = "0000";
            errMsg = "";
            string fileName = accountName + "导入模板";
            string sql = "";

            List<string> fields = new List<string>();
            // The ledger name has its single quotes doubled before concatenation; the row supplies
            // a comma-separated field list and the physical table name.
            sql = "select 台账添加字段集 as 字段集 ,台账表名 as tableName from [工单台账模型配置表] where 台账名称 = '" + EscapeSqlValue(accountName) + "'";
            DataTable dtConfig = DataBaseHelper.ExecuteDataTable(sql, out errMsg);

            // A query error, a null table and a missing config row all fail with the same code,
            // with the helper's message appended.
            if (!string.IsNullOrWhiteSpace(errMsg) || dtConfig == null || dtConfig.Rows.Count == 0)
            {
                statusCode = "EX1001";
                errMsg = "获取台账配置失败:" + errMsg;
                return "";
            }
            DataRow dr = dtConfig.Rows[0];
            // Outer commas are trimmed first, so ",a,b," yields ["a","b"] rather than empty
            // entries at either end.
            fields = dr["字段集"].ToString().Trim(',').Split(',').ToList();
            string tableName = dr["tableName"].ToString();

            try
            {
                string downLoadDir = "";
                string ebookCode = Guid.NewGuid().ToString();
                string showDownPath = @"\BufFile\OutFiles\DownLoadFiles\ExportExcel\" + accountName + "台账模板文件";
                string filePath = "";
                try
                {
                    // BaseDirectory ends with a separator, so the first GetParent only drops it;
                    // for example D:\Site\bin\ becomes D:\Site\bin and then D:\Site, the folder
                    // under which the download path hangs.
                    downLoadDir = Directory.GetParent(Directory.GetParent(AppDomain.CurrentDomain.BaseDirectory).FullName).FullName + showDownPath;
                    if (!Directory.Exists(downLoadDir))
                    {
                        Directory.CreateDirectory(downLoadDir);
                    }
                }
                catch
                {
                    // Any IO or permission error while locating or creating the folder gets its
                    // own code, distinct from later failures.
                    statusCode = "2004";
                    errMsg = "获取或创建下载目录失败";
                    return "";
                }

                // Strips characters that Windows forbids in file names, because the ledger name
                // becomes part of the file name; the sheet name still uses the unstripped ledger
                // name.
                fileName = fileName.Replace("/", "").Replace("\\", "").Replace(":", "").Replace("*", "").Replace("?", "").Replace("<", "").Replace(">", "").Replace("|", "").Replace("\"", "");
                // The extension is fixed at .xls because HSSFWorkbook writes the legacy binary
                // format.
                filePath = downLoadDir + "\\" + fileName + ".xls";

                //创建一个Excel
                HSSFWorkbook hssfworkbook = new HSSFWorkbook();

                //填写Excel的一些属性，右键excel文件查看属性即可看到
                DocumentSummaryInformation dsi1 = PropertySetFactory.CreateDocumentSummaryInformation();
                dsi1.Company = "TalsaRa";

                SummaryInformation si1 = PropertySetFactory.CreateSummaryInformation();
                si1.Author = "TalsaRa";
                si1.LastAuthor = "TalsaRa";
                si1.CreateDateTime = DateTime.Now;

                // Attaching both property sets stores them in the written file.
                hssfworkbook.DocumentSummaryInformation = dsi1;
                hssfworkbook.SummaryInformation = si1;

                List<string> fieldNameReal = new List<string>();
                foreach (var field in fields)
                {
                    // One alias lookup per field; a field without an alias aborts the export
                    // before any file is written, so no partial template is produced.
                    sql = "select 别名 from [dbo].[工单表字段配置表] where 字段名 = '" + field + "' and 表名 = '" + tableName + "'";
                    string fieldReal = DBTool.ToString(DataBaseHelper.ExecuteScalar(sql));
                    if (string.IsNullOrWhiteSpace(fieldReal))
                    {
                        statusCode = "1001";
                        errMsg = "请检查" + accountName + "台账配置";
                        return "";
                    }
                    fieldNameReal.Add(fieldReal);

                }
                // With an empty field list no sheet is created, but the workbook is still written
                // below.
                if (fieldNameReal.Count > 0)
                {
                    //创建表格
                    HSSFSheet sheet1 = hssfworkbook.CreateSheet(accountName) as HSSFSheet;

                    // A single text-format ("@") style is shared by all template columns, so
                    // values typed in later stay text instead of being converted to numbers.
                    HSSFCellStyle dateStyle2 = hssfworkbook.CreateCellStyle() as HSSFCellStyle;
                    HSSFDataFormat format = hssfworkbook.CreateDataFormat() as HSSFDataFormat;
                    //文本格式
                    dateStyle2.DataFormat = format.GetFormat("@");
                    for (int i = 0; i < fieldNameReal.Count; i++)
                    {
                        // Looks the sheet up again by name, which returns the same sheet as
                        // sheet1.
                        hssfworkbook.GetSheet(accountName).SetDefaultColumnStyle(i, dateStyle2);
                    }

                    for (int i = 0; i < fieldNameReal.Count; i++)
                    {
                        // The header row is created lazily on the first pass and reused for every
                        // later column.
                        if (sheet1.GetRow(0) == null)
                        {
                            sheet1.CreateRow(0);
                        }
                        sheet1.GetRow(0).CreateCell(i).SetCellValue(fieldNameReal[i]);
                        // Each header cell gets its own new bold style and font object.
                        HSSFCellStyle headStyle = hssfworkbook.CreateCellStyle() as HSSFCellStyle;
                        HSSFFont font = hssfworkbook.CreateFont() as HSSFFont;
                        font.Boldweight = Convert.ToInt16(FontBoldWeight.Bold);
                        headStyle.SetFont(font);
                        sheet1.GetRow(0).GetCell(i).CellStyle = headStyle;
                        // NPOI widths are in 1/256 of a character, so 16 * 400 = 6400 gives each
                        // column a width of 25 characters.
                        sheet1.SetColumnWidth(i, 16 * 400);
                    }
                }

                // FileMode.Create overwrites an existing template of the same name.
                FileStream file = new FileStream(filePath, FileMode.Create);//新建文件  
                hssfworkbook.Write(file);//将excel内容写入文件  
                file.Close();//关闭文件  
                // The returned path is relative to the folder found above, for example
                // /BufFile/OutFiles/DownLoadFiles/ExportExcel/X台账模板文件/X导入模板.xls for ledger X.
                return (showDownPath + "\\" + fileName + ".xls").Replace("\\","/");
            }
            catch (Exception ex)
            {
                // Any failure while building or writing the workbook reports only the exception
                // message.
                statusCode = "EX1001";
                errMsg = ex.Message;
                return "";
            }
        }

        /// <summary>
        /// filePath is a name relative to the upload or temp folder, not a full path.
        /// </summary>
        public static void AccountImport(string accountName, string filePath, out string statusCode, out string errMsg)
        {
            statusCode = "0000";
            errMsg = "";

            string path = "";
            string dir = Directory.GetParent(Directory.GetParent(AppDomain.CurrentDomain.BaseDirectory).FullName).FullName;
            //获得导入的excel文档保存路径
            string uploadDir = dir + "\\BufFile\\OutFiles\\UpLoadFiles\\";
            string uploadfilePath = uploadDir + filePath;
            //获得核心模块路径
            string xmlPath = dir + "\\ConfCenter\\app.xml";
            // The solution name from configuration/solutionname in ConfCenter\app.xml selects the
            // temp subfolder.
            string solutionName = GetXmlValue(xmlPath, "/configuration/solutionname");
            string tpDir = dir + "\\CityTemp\\" + solutionName + "\\";
            string tempfilePath = tpDir + filePath;

            path = uploadfilePath;

            // The temp copy wins when it exists and resolves inside the temp folder. Otherwise the
            // upload path is used, provided it stays inside the upload folder. Its existence is
            // not checked here; opening it later throws, and that error ends up in errMsg.
            if (IsPathUnderDirectory(tpDir, tempfilePath) && File.Exists(tempfilePath))
            {
                path = tempfilePath;
            }
            else if (!IsPathUnderDirectory(uploadDir, uploadfilePath))
            {
                statusCode = "EX1001";
                errMsg = "文件路径无效";
                return;
            }

            // Only errMsg signals failure, so the status is switched to EX1001 when it is
            // non-empty.
            ExcelToDataTableNPOI(path, accountName, out errMsg);
            if (!string.IsNullOrWhiteSpace(errMsg))
            {
                statusCode = "EX1001";
            }
        }

        /// <summary>
        /// 判断文件路径是否位于指定目录之下
        /// </summary>
        private static bool IsPathUnderDirectory(string baseDir, string fullPath)
        {
            try
            {
                string root = Path.GetFullPath(baseDir);
                if (!root.EndsWith(Path.DirectorySeparatorChar.ToString()))
                {
                    root += Path.DirectorySeparatorChar;
                }
                // The comparison ignores case, as Windows paths do.
                return Path.GetFullPath(fullPath).StartsWith(root, StringComparison.OrdinalIgnoreCase);
            }
            catch
            {
                // Invalid path characters or other resolution errors count as outside the
                // directory.
                return false;
            }
        }

        /// <summary>
        /// 转义SQL字符串值中的单引号
        /// </summary>
        private static string EscapeSqlValue(string value)
        {
            // Null becomes an empty string, and only single quotes are doubled; the result is
            // meant to sit inside a single-quoted SQL literal.
            return value == null ? "" : value.Replace("'", "''");
        }

        #region==============配置文件操作================
        /// <summary>
        /// 获取xml配置文件节点值
        /// </summary>
        /// <param name="path"></param>
        /// <param name="name"></param>
        /// <returns></returns>
        public static string GetXmlValue(string path, string name)
        {
            XmlDocument doc = new XmlDocument();
            XmlReaderSettings settings = new XmlReaderSettings();
            settings.IgnoreComments = true;//忽略文档里面的注释
            // The name parameter is an XPath expression evaluated against the loaded document.
            XmlReader reader = XmlReader.Create(path, settings);
            doc.Load(reader);

            //根据节点路径查询单个节点  OuterXml InnerXml InnerText
            XmlNode xn = doc.SelectSingleNode(name);
            // InnerXml returns any child markup verbatim; a path matching no node leaves xn null,
            // and this access then throws.
            return xn.InnerXml;
        }
        #endregion

        #region=============Excel到DataTable===============

        /// <summary>
        /// Excel导入台账
        /// </summary>
        /// <param name="fileName">全路径</param>
        /// <param name="accountName">台账名称</param>
        /// <returns></returns>
        public static void ExcelToDataTableNPOI(string fileName, string accountName,out string errMsg)
        {
            errMsg = "";
            string sql = "";
            // Sheet names and tables are kept in parallel lists, where index i of each describes
            // the same sheet.
            List<string> bizNames = new List<string>();
            List<DataTable> dts = new List<DataTable>();
            try
            {
                // FileShare.ReadWrite allows opening even while another process holds the file
                // open for writing.
                using (FileStream file = new FileStream(fileName, System.IO.FileMode.Open, System.IO.FileAccess.Read, System.IO.FileShare.ReadWrite))
                {
                    
                    // The format is chosen by extension alone, case-insensitively; any other
                    // extension is rejected.
                    if (Path.GetExtension(fileName).ToLower() == ".xls")
                    {
                        HSSFWorkbook hssfworkbook = new HSSFWorkbook(file);
                        for (int i = 0; i < hssfworkbook.NumberOfSheets; i++)
                        {
                            HSSFSheet sheet = (HSSFSheet)hssfworkbook.GetSheetAt(i);
                            string bizName = sheet.SheetName;
                            DataTable dt = GetXlsSheetData(sheet, i,out errMsg);
                            // A failing sheet stops the import before any insert, so nothing
                            // reaches the database.
                            if (!string.IsNullOrWhiteSpace(errMsg))
                                return;
                            bizNames.Add(bizName);
                            dts.Add(dt);
                        }
                    }
                    else if (Path.GetExtension(fileName).ToLower() == ".xlsx")
                    {
                        XSSFWorkbook xssfworkbook = new XSSFWorkbook(file);
                        for (int i = 0; i < xssfworkbook.NumberOfSheets; i++)
                        {
                            XSSFSheet sheet = (XSSFSheet)xssfworkbook.GetSheetAt(i);
                            string bizName = sheet.SheetName;
                            DataTable dt = GetXlsxSheetData(sheet, i,out errMsg);
                            if (!string.IsNullOrWhiteSpace(errMsg))
                                return;
                            bizNames.Add(bizName);
                            dts.Add(dt);
                        }
                    }
                    else { errMsg = "请上传Excel文件！"; return; }
                }
                // A workbook with no sheets fails here; sheets whose tables are empty still count
                // and are skipped later by insertTable.
                if (bizNames.Count > 0 && dts.Count > 0 && bizNames.Count == dts.Count)
                {
                    insertTable(bizNames, dts, accountName, out errMsg);
                }
                else
                {
                    errMsg = "导入模板有误，请检查！";
                    return;
                }

            }
            catch (Exception ex)
            {
                // The stack trace is appended to the message returned to the caller.
                errMsg = ex.Message + ex.StackTrace;
            }
        }

        /// <summary>  
        /// 读取Excel 2003 (一个工作薄中的一个Sheet工作表))  
        /// </summary>  
        /// <param name="sheet">excel 2003工作表</param>  
        /// <param name="k">Excel工作表空间(请从0开始)</param>  
        public static DataTable GetXlsSheetData(HSSFSheet sheet, int k, out string errMsg)
        {
            errMsg = "";
            DataTable dtb = new DataTable();
            try
            {
                //创建Datatable表头  
                HSSFRow headerRow = (HSSFRow)sheet.GetRow(0);
                // LastCellNum is one past the last cell index, so j < colCount covers every header
                // cell.
                int colCount = headerRow.LastCellNum;
                int rowCount = 0;
                //循环创建Datatable列  
                for (int j = headerRow.FirstCellNum; j < colCount; j++)
                {
                    try
                    {
                        HSSFCell cell = (HSSFCell)headerRow.GetCell(j);
                        // Missing or non-string header cells get a placeholder name, for example
                        // "列3" for a numeric header in column 3. A duplicate header name makes
                        // Columns.Add throw, and the empty catch skips that column.
                        string value = string.Format("列{0}", j);
                        if (cell != null && cell.CellType == CellType.String)
                            value = cell.StringCellValue;
                        DataColumn dc = new DataColumn(value);
                        dtb.Columns.Add(dc);
                    }
                    catch { }
                }
                rowCount = sheet.LastRowNum;
                // Data starts right after the first physical row, and LastRowNum is inclusive.
                for (int i = (sheet.FirstRowNum + 1); i <= sheet.LastRowNum; i++)
                {
                    try
                    {
                        // A missing row is null, so FirstCellNum throws and the inner catch skips
                        // that row.
                        HSSFRow row = (HSSFRow)sheet.GetRow(i);
                        DataRow dataRoe = dtb.NewRow();
                        int nullrownum = 0;
                        // Cells are read from the row's own first cell up to the header width;
                        // cells beyond the header are ignored.
                        for (int j = row.FirstCellNum; j < colCount; j++)
                        {
                            HSSFCell cell = (HSSFCell)row.GetCell(j);
                            //判断某格是否为空
                            if (cell == null)
                            {
                                // nullrownum counts blank cells, meaning both missing cells and
                                // cells whose text is whitespace.
                                nullrownum++;
                                continue;
                            }
                            else
                            {
                                if (cell.CellType == CellType.Numeric)
                                {
                                    try
                                    {
                                        // Numeric cells whose style format id is 14–22 or 170 and
                                        // above are written as "yyyy-MM-dd HH:mm:ss" dates; other
                                        // numbers use double.ToString, so 12.5 becomes "12.5". If
                                        // the conversion throws, the value stays DBNull, whose
                                        // text is empty, so the cell counts as blank.
                                        if ((cell.CellStyle.DataFormat >= 14 && cell.CellStyle.DataFormat <= 22) || cell.CellStyle.DataFormat>=170)
                                        {
                                            dataRoe[j] = cell.DateCellValue.ToString("yyyy-MM-dd HH:mm:ss");
                                        }
                                        else
                                        {
                                            dataRoe[j] = cell.NumericCellValue.ToString();
                                        }
                                    }
                                    catch (Exception)
                                    {}
                                }
                                else
                                {
                                    dataRoe[j] = cell.ToString();
                                }
                                if (string.IsNullOrWhiteSpace(dataRoe[j].ToString()))
                                    nullrownum++;
                            }

                        }
                        // A row is skipped when every cell from FirstCellNum to the header width
                        // is blank; for example, 5 header cells and a row starting at column 0
                        // with 5 blanks gives 5 == 5 - 0.
                        if (nullrownum == colCount - row.FirstCellNum)
                            continue;
                        dtb.Rows.Add(dataRoe);
                    }
                    catch (Exception)
                    {}
                }
                return dtb;

            }
            catch (Exception ex)
            {
                // Failures outside the row loop, such as a missing header row, return null
                // together with the message.
                errMsg = ex.Message + ex.StackTrace;
                return null;
            }
        }

        /// <summary>  
        /// 读取Excel 2007 (一个工作薄中的一个Sheet工作表))  
        /// </summary>  
        /// <param name="sheet">excel 2007工作表</param>  
        /// <param name="k">Excel工作表空间(请从0开始)</param>  
        public static DataTable GetXlsxSheetData(XSSFSheet sheet, int k, out string errMsg)
        {
            errMsg = "";
            DataTable dtb = new DataTable();
            try
            {
                //创建Datatable表头  
                XSSFRow headerRow = (XSSFRow)sheet.GetRow(0);
                int colCount = headerRow.LastCellNum;
                int rowCount = 0;
                //循环创建Datatable列  
                for (int j = headerRow.FirstCellNum; j < colCount; j++)
                {
                    try
                    {
                        XSSFCell cell = (XSSFCell)headerRow.GetCell(j);
                        string value = string.Format("列{0}", j);
                        if (cell != null && cell.CellType == CellType.String)
                            value = cell.StringCellValue.Replace("\n", "").Replace(" ", "");
                        DataColumn dc = new DataColumn(value);
                        dtb.Columns.Add(dc);
                    }
                    catch { }
                }
                rowCount = sheet.LastRowNum;
                for (int i = (sheet.FirstRowNum + 1); i <= sheet.LastRowNum; i++)
                {
                    try
                    {
                        XSSFRow row = (XSSFRow)sheet.GetRow(i);
                        DataRow dataRoe = dtb.NewRow();
                        int nullrownum = 0;
                        for (int j = row.FirstCellNum; j < colCount; j++)
                        {
                            XSSFCell cell = (XSSFCell)row.GetCell(j);
                            //判断某格是否为空
                            if (cell == null)
                            {
                                nullrownum++;
                                continue;
                            }
                            else
                            {
                                if (cell.CellType == CellType.Numeric)
                                {
                                    // No try wraps the date conversion here, so a failure drops
                                    // the whole row through the outer catch instead of blanking
                                    // one cell.
                                    if ((cell.CellStyle.DataFormat >= 14 && cell.CellStyle.DataFormat <= 22) || cell.CellStyle.DataFormat>=170)
                                    {
                                        dataRoe[j] = cell.DateCellValue.ToString("yyyy-MM-dd HH:mm:ss");
                                    }
                                    else
                                    {
                                        dataRoe[j] = cell.NumericCellValue.ToString();
                                    }
                                }
                                else
                                {
                                    dataRoe[j] = cell.ToString();
                                }
                                if (string.IsNullOrWhiteSpace(dataRoe[j].ToString()))
                                    nullrownum++;
                            }

                        }
                        // The blank test compares against colCount alone. A row starting at column
                        // 1 under a 5-cell header counts at most 4 blanks, so it is kept with
                        // empty values.
                        if (nullrownum == colCount)
                            continue;
                        dtb.Rows.Add(dataRoe);
                    }
                    catch {  }
                }
                return dtb;

            }
            catch (Exception ex)
            {
                errMsg = ex.Message + ex.StackTrace;
                return null;
            }
        }

        /// <summary>
        /// 构建insert语句
        /// </summary>
        /// <param name="bizNames"></param>
        /// <param name="dts"></param>
        public static void insertTable(List<string> bizNames, List<DataTable> dts,string accountName ,out string errMsg)
        {
            errMsg = "";
            string sql = "";
            for (int i = 0; i < bizNames.Count; i++)
            {
                // Sheets with no data rows are skipped.
                if (dts[i].Rows.Count <= 0)
                    continue;
                //表名要从台账配置表中查询

                string statusCode = "";
                FlowConfigOper flowConfigOper = new FlowConfigOper();
                // Configuration is looked up for every sheet and only the first entry is used; an
                // empty result list makes the indexer throw into ExcelToDataTableNPOI's catch.
                AccountConfig accountConfig = flowConfigOper.GetAccountConfigInfo(accountName,out statusCode, out errMsg)[0];
                string tableName = accountConfig.TableName;
                // Inserts go to the workflow connection unless the ledger config names its own
                // data source.
                string dataSource = ConnectionStringManager.WorkflowConnectionString;
                if (string.IsNullOrWhiteSpace(tableName))
                {
                    errMsg = "无法找到：" + accountName + "对应的台账信息！";
                    return;
                }
                if (!string.IsNullOrWhiteSpace(accountConfig.DataSource))
                {
                    dataSource = accountConfig.DataSource;
                }
                
                sql = "select 字段名,别名 from 工单表字段配置表 where 表名 = '" + tableName + "'";
                // Field metadata comes through the default connection, while the inserts below go
                // through dataSource.
                DataTable tableFields = DataBaseHelper.ExecuteDataTable(sql, out errMsg);
                if (!string.IsNullOrWhiteSpace(errMsg))
                    return;
                string insertSql = "insert into " + tableName + " (";
                // The column list and each value list walk tableFields in the same order, so they
                // line up. For example, fields A (alias 姓名) and B (alias 电话) with sheet headers
                // 电话,姓名 give "insert into T (A,B) values('x','y')".
                foreach (DataRow fieldRow in tableFields.Rows)
                {
                    if (dts[i].Columns.Contains(DBTool.ToString(fieldRow["别名"])))
                    {
                        insertSql += DBTool.ToString(fieldRow["字段名"]) + ",";
                    }
                }
                insertSql = insertSql.TrimEnd(',') + ") values";

                for (int j = 0; j < dts[i].Rows.Count; j++)
                {
                    DataRow dr = dts[i].Rows[j];
                    string values = "(";
                    foreach (DataRow fieldRow in tableFields.Rows)
                    {
                        if (dts[i].Columns.Contains(DBTool.ToString(fieldRow["别名"])))
                        {
                            // Every value is sent as a quoted string literal, and blank cells
                            // become ''.
                            values += "'" + EscapeSqlValue(dr[DBTool.ToString(fieldRow["别名"])].ToString()) + "',";
                        }
                    }
                    // select @@identity returns the new row's identity value, which serves as the
                    // success check.
                    sql = insertSql + values.TrimEnd(',') + ") select @@identity;";
                    int docId = DBTool.ToInt(DataBaseHelper.ExecuteScalar(sql,dataSource,out errMsg));
                    // No transaction wraps the loop, so rows inserted before a failure remain. The
                    // reported row number is 1-based among kept data rows, because blank rows were
                    // dropped earlier, so it can differ from the sheet row number.
                    if (!string.IsNullOrWhiteSpace(errMsg) || docId < 1)
                    {
                        errMsg = "数据导入中断，sheet页为：" + bizNames[i] + "的第 " + (j + 1) + "条数据，失败原因:" + errMsg;
                        return;
                    }
                }

            }

        }

        #endregion

    }
}
