/*
 * Generates Excel templates for equipment ledger tables and imports filled-in workbooks back into
 * those tables, using NPOI for both .xls and .xlsx. ExportTemplate turns the business list into
 * one sheet spec per business name, looks up each ledger table and its configured fields, and
 * writes an aliased header row. When IDs are given it also writes the existing rows, so they carry
 * an ID column. ImportTemplateData resolves the uploaded file and hands it to
 * ExcelToDataTableNPOI, which reads every sheet (sheet name = business name), validates all rows,
 * then calls insertTable. insertTable updates rows that have an ID, inserts the rest, records
 * stock-in history through updateStation, and deletes inserted IDs if an insert fails. Callers
 * learn the outcome only from the out statusCode/errMsg strings, not from exceptions.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Data;
using NPOI.HSSF.UserModel;
using System.IO;
using NPOI.HPSF;
using NPOI.HSSF.Util;
using NPOI.SS.UserModel;
using CityServer.Lawer;
using NPOI.XSSF.UserModel;
using CityServer.Maintenance.Model;
using System.Xml;
using CityWorkFlow.Module;
using CityWorkFlow.Entity;
using CityServer.LogManager;

namespace CityServer.Maintenance
{
    /// <summary>
    /// 后台表级导入导出功能
    /// </summary>
    public class ImpAndExpOper
    {
         /// <summary>
         /// 导出模板
         /// </summary>
         /// <param name="exportName">导出模板名称</param>
         /// <param name="bizInfo">业务类型信息，格式为 业务名称 或 ID-业务名称</param>
         /// <param name="statusCode">状态码</param>
         /// <param name="errMsg">错误信息</param>
         /// <returns>文件路径</returns>
        public string ExportTemplate(string exportName,List<string> bizInfo,out string statusCode,out string errMsg)
        {
            // "0000" is the success code; every early return below overwrites it with a specific
            // failure code before leaving.
            statusCode = "0000";
            errMsg = "";

            string sql = "";
            string data = "";
            List<string> deviceTypes = new List<string>();
            // Field names listed here are never offered as template columns: both field-selection
            // branches below filter them out of the ledger's field list.
            string[] deal = new string[] { "GIS图层", "养护类型", "区域名称", "所属站点", "坐标位置", "养护人", "计划养护开始时间", "计划养护结束时间", "养护周期", "上次养护时间", "GIS编号", "业务名称", "设备类别", "是否删除" };
            // The whole list is joined before testing, so a single entry containing '-' switches
            // every entry to the ID-name parsing path. Example: ["12-A","15-A","7-B"] ends up as
            // data "A:12,15;B:7".
            if (string.Join(",", bizInfo).IndexOf('-') > -1)
            {
                foreach (var item in bizInfo)
                {
                    // Collects distinct business names in first-seen order; each one becomes one
                    // sheet.
                    if (deviceTypes.IndexOf(item.Split('-')[1]) <= -1)
                    {
                        deviceTypes.Add(item.Split('-')[1]);
                    }
                }

                for (int i = 0; i < deviceTypes.Count; i++)
                {
                    string bizs = "";
                    foreach (var item in bizInfo)
                    {
                        if (deviceTypes[i] == item.Split('-')[1])
                        {
                            bizs = bizs + item.Split('-')[0] + ",";
                        }
                    }
                    // Rewrites each name as "name:id1,id2", the form the sheet loop splits on ':'
                    // and ',' later.
                    deviceTypes[i] = deviceTypes[i] + ":" + bizs.Trim(',');
                }
                data = string.Join(";", deviceTypes);
            }
            else
            {
                // Plain names carry no ':' part, so these sheets get a header row only and no
                // existing rows.
                data = string.Join(";", bizInfo.Distinct().ToList());
            }
            try
            {
                string filePath = "";
                string savePath = "";

                //web上的临时目录
               Guid id = System.Guid.NewGuid();//惟一的目录
               // A fresh GUID folder per export keeps two exports with the same file name from
               // overwriting each other; the same relative segment is returned to the caller at
               // the end.
               savePath = @"\BufFile\OutFiles\DownLoadFiles\ExportExcel\" + id.ToString();
                try
                {
                    // The root is two directory levels above the application base directory;
                    // ImportTemplateData derives its root the same way.
                    filePath = Directory.GetParent(Directory.GetParent(
                        AppDomain.CurrentDomain.BaseDirectory).FullName).FullName + savePath;

                    
                    if (!Directory.Exists(filePath))
                    {
                        Directory.CreateDirectory(filePath);
                    }
                }
                catch
                {
                    // Code 2004 is reserved for failing to resolve or create the export folder;
                    // nothing has been written at this point.
                    statusCode = "2004";
                    errMsg = "获取或创建下载目录失败";
                    return "";
                }

                // Strips characters that Windows forbids in file names, so exportName stays a
                // single file name inside the GUID folder.
                exportName = exportName.Replace("/", "").Replace("\\", "").Replace(":", "").Replace("*", "")
                    .Replace("?", "").Replace("<", "").Replace(">", "").Replace("|", "").Replace("\"", "");

                //文件路径
                string path = filePath + @"\" + exportName + ".xls";

                // The template is always written in the legacy .xls (HSSF) format, whatever format
                // the user later uploads.
                HSSFWorkbook workbook = new HSSFWorkbook();
                //建立自定义属性  
                DocumentSummaryInformation dsi = PropertySetFactory.CreateDocumentSummaryInformation();
                //Company是System.String类型，为自定义属性值  
                dsi.Company = "TalsaRa";

                //添加SummaryInformation中的基本属性  
                SummaryInformation si = PropertySetFactory.CreateSummaryInformation();
                // These summary properties only fill the document metadata shown in file
                // properties; they do not affect the sheet content.
                si.Author = "TalsaRa";
                si.LastAuthor = "TalsaRa";
                si.CreateDateTime = DateTime.Now;

                //添加DocumentSummaryInformation到文档中  
                workbook.DocumentSummaryInformation = dsi;

                //添加SummaryInformation到文档中，值类型的使用，否则值不显示
                workbook.SummaryInformation = si;
                // statusKey names the column that identifies the device category. It is reset to
                // "设备类别" for each sheet and switched to "所在水站" when the ledger has that field.
                string statusKey = "设备类别";
                string sheetName = "";
                foreach (var item1 in data.Split(';'))
                {
                    string type = "";//明细sheet的名称
                    string gisIDs = "";//指定的gisID
                    statusKey = "设备类别";
                    // The text before ':' is the business name. It is used both to look up the
                    // ledger table and as the sheet name, which the import later maps back to the
                    // same table.
                    type = item1.Split(':')[0];
                    if (item1.IndexOf(':') > -1)
                    {
                        gisIDs = item1.Split(':')[1];
                    }
                    // The maintenance configuration table maps a business name to its ledger
                    // table. A missing mapping aborts with 1001 before any file is written.
                    sql = "select 设备台账表 from 设备养护配置表 where 业务名称 = '" + EscapeSql(type) + "'";
                    string table = DBTool.ToString(DataBaseHelper.ExecuteScalar(sql));
                    if(string.IsNullOrWhiteSpace(table))
                    {
                        statusCode = "1001";
                        errMsg = "请检查"+ type + "台账配置";
                        return "";
                    }
                    
                    // 台账字段集 holds an optional comma-separated field list for the business. When it
                    // is empty, every field configured for the ledger table is used instead.
                    sql = "select 台账字段集 from 设备养护配置表 where 业务名称 = '" + EscapeSql(type) + "'";
                    string field0 = DBTool.ToString(DataBaseHelper.ExecuteScalar(sql));
                    List<string> alias = new List<string>();
                    List<string> fieldList = new List<string>();
                    if (string.IsNullOrWhiteSpace(field0))
                    {
                        // The FOR XML PATH('') subquery concatenates ",字段名" for each row into one
                        // string, and STUFF(...,1,1,'') drops the leading comma, so the scalar
                        // returns "a,b,c".
                        sql = @"select stuff((select ',' + 字段名 from 工单表字段配置表 
                                        where 表名 = '" + table + @"' and 字段名 not in (";
                        foreach (var item in deal)
                        {
                            sql = sql + "'" + item + "',";
                        }
                        sql = sql.Trim(',') + ") for xml path('')),1,1,'') as names";
                        field0 = DBTool.ToString(DataBaseHelper.ExecuteScalar(sql));
                        fieldList.AddRange(field0.Split(',').ToList());
                        // A ledger that has a 所在水站 field is keyed by station rather than by device
                        // category, for both export and import.
                        if(fieldList.Contains("所在水站"))
                        {
                            statusKey = "所在水站";
                        }
                        // The key columns are removed from the field list because the key is
                        // written as its own column just after ID.
                        fieldList.Remove("所在水站");
                        fieldList.Remove("设备类别");
                        field0 = string.Join(",", fieldList);
                        foreach (var item in fieldList)
                        {
                            // One alias query per field, appended in fieldList order, so the
                            // header aliases and the data cells written further down line up
                            // column for column.
                            sql = "select 别名 from 工单表字段配置表 where 表名 = '" + table + "' and 字段名 = '" + item + "'";
                            alias.Add(DBTool.ToString(DataBaseHelper.ExecuteScalar(sql)));
                        }

                    }
                    else
                    {
                        string field = "";
                        foreach (var item in field0.Split(','))
                        {
                            // Drops any configured field that appears in deal; the order of the
                            // remaining fields is kept.
                            if (deal.ToList().IndexOf(item) <= -1)
                            {
                                field = field + item + ",";
                            }
                        }
                        field0 = field.Trim(',');
                        fieldList.AddRange(field0.Split(',').ToList());
                        if (fieldList.Contains("所在水站"))
                        {
                            statusKey = "所在水站";
                        }
                        fieldList.Remove("所在水站");
                        fieldList.Remove("设备类别");
                        fieldList.Remove("ID");
                        field0 = string.Join(",", fieldList);
                        foreach (var item in fieldList)
                        {
                            sql = "select 别名 from 工单表字段配置表 where 表名 = '" + table + "' and 字段名 = '" + item + "'";
                            alias.Add(DBTool.ToString(DataBaseHelper.ExecuteScalar(sql)));
                        }
                    }

                    // The header holds the raw key name first and then the field aliases; import
                    // reads these header texts as column names.
                    string type2 = statusKey + "," + string.Join(",", alias);
                    // Existing rows are exported only when there are fields and explicit IDs.
                    // Their ID column is what later makes import update those rows instead of
                    // inserting them.
                    bool flag = !string.IsNullOrWhiteSpace(field0) && !string.IsNullOrWhiteSpace(gisIDs);
                    if (flag) //说明指定了gisIDs
                    {
                        type2 = "ID," + type2;
                    }
                    // Business names were already de-duplicated, so each sheet name is unique
                    // within the workbook.
                    sheetName = type;
                    HSSFSheet sheet1 = workbook.CreateSheet(sheetName) as HSSFSheet;
                    HSSFCellStyle style = workbook.CreateCellStyle() as HSSFCellStyle;
                    HSSFDataFormat current = workbook.CreateDataFormat() as HSSFDataFormat;
                    // Format "@" is Excel's text format. Every header column defaults to text, so
                    // values such as codes with leading zeros are typed in as text.
                    style.DataFormat = current.GetFormat("@");
                    for (int i = 0; i < type2.Split(',').Length; i++)
                    {
                        workbook.GetSheet(sheetName).SetDefaultColumnStyle(i, style);

                    }
                    for (int j = 0; j < type2.Split(',').Length; j++)
                    {
                        //创建一行数据表示:第一行数据表示，数据的名称
                        if (sheet1.GetRow(0) == null)
                        {
                            sheet1.CreateRow(0);
                        }
                        sheet1.GetRow(0).CreateCell(j).SetCellValue(type2.Split(',')[j]);
                        // Each header cell gets its own bold style and font object.
                        HSSFCellStyle styleHeader = workbook.CreateCellStyle() as HSSFCellStyle;

                        HSSFFont headerFont = workbook.CreateFont() as HSSFFont;
                        headerFont.Boldweight = Convert.ToInt16(FontBoldWeight.Bold);
                        styleHeader.SetFont(headerFont);
                        sheet1.GetRow(0).GetCell(j).CellStyle = styleHeader;
                        // Column width is in 1/256 of a character: 100 * 64 = 6400, which is 25
                        // characters wide.
                        sheet1.SetColumnWidth(j, 100 * 64);
                    }

                    if (flag)
                    {
                        // Each ID passes through DBTool.ToInt before it is joined into the IN
                        // list. Example: " 5, 9" becomes "5,9".
                        string ids = string.Join(",", gisIDs.Split(',').Select(n => DBTool.ToInt(n.Trim())));
                        sql = "select ID," + statusKey + "," + field0 + " from " + table + " t  where t.ID in (" + ids + ")";
                        DataTable dtTmp = DataBaseHelper.ExecuteDataTable(sql);
                        for (int firstrow = 0; firstrow < dtTmp.Rows.Count; firstrow++)
                        {
                            // Row 0 holds the header, so data starts at row 1. Column 0 is ID,
                            // column 1 is the key, and columns from 2 follow fieldList, matching
                            // the header built above.
                            int rowNumber = firstrow + 1;
                            DataRow dt_row = dtTmp.Rows[firstrow];
                            if (sheet1.GetRow(rowNumber) == null)
                            {
                                sheet1.CreateRow(rowNumber);
                            }
                            sheet1.GetRow(rowNumber).CreateCell(0).SetCellValue(DBTool.ToString(dt_row["ID"]));
                            sheet1.GetRow(rowNumber).CreateCell(1).SetCellValue(DBTool.ToString(dt_row[statusKey]));
                            for (int i = 0; i < fieldList.Count; i++)
                            {
                                sheet1.GetRow(rowNumber).CreateCell(i + 2).SetCellValue(DBTool.ToString(dt_row[fieldList[i]]));
                            }


                        }
                    }
                }
                // The file is written once, after every sheet is built. Any lookup failure above
                // returns before this point, so no partial file is produced.
                FileStream file = new FileStream(path, System.IO.FileMode.Create);//产生文件  
                workbook.Write(file);
                file.Close();
                // Returns a forward-slash path relative to the root, for example
                // "/BufFile/OutFiles/DownLoadFiles/ExportExcel/<guid>/name.xls".
                return (savePath + @"\" + exportName + ".xls").Replace("\\", "/");
            }
            catch (Exception ex)
            {
                // Any other exception, including database or NPOI errors, is reported as EX1001
                // with the exception message.
                statusCode = "EX1001";
                errMsg = ex.Message;
                return "";
            }
            
        }
        /// <summary>
        /// 导入设备台账哦
        /// </summary>
        /// <param name="filePath">文件路径</param>
        /// <param name="userName">操作员</param>
        /// <param name="statusCode">状态码</param>
        /// <param name="errMsg">错误信息</param>
        public void ImportTemplateData(string filePath, string userName, out string statusCode, out string errMsg)
        {
            statusCode = "0000";
            errMsg = "";
            string sql = "";
            string rootPath = Directory.GetParent(Directory.GetParent(
            AppDomain.CurrentDomain.BaseDirectory).FullName).FullName;
            //文件路径,从BufFile目录下找
            string uploadDir = rootPath + @"\BufFile\OutFiles\UpLoadFiles\";
            // filePath is relative to the upload folder; the same relative name is also tried
            // under the solution's temp folder.
            string path = uploadDir + filePath;
            string xmlPath = rootPath + @"\ConfCenter\app.xml";
            // The solution name read from app.xml selects the per-solution folder under CityTemp.
            string solutionname = GetXmlValue(xmlPath, "/configuration/solutionname");
            string tempDir = rootPath + @"\CityTemp\" + solutionname + @"\";
            string tempPath = tempDir + filePath;
            // Both candidate paths must resolve inside their base folders. A name such as
            // "..\x.xls" that climbs out of either one is rejected before any file is opened.
            if (!IsInFolder(uploadDir, path) || !IsInFolder(tempDir, tempPath))
            {
                statusCode = "EX1001";
                errMsg = "文件路径无效";
                return;
            }
            //专项的临时目录中存在此文件时，优先使用
            sql = path;
            if (File.Exists(tempPath))
            {
                sql = tempPath;
            }
            // All reading, validation and database writes happen inside this call, and errMsg is
            // its only failure signal.
            ExcelToDataTableNPOI(sql, userName, out errMsg);
            if (!string.IsNullOrWhiteSpace(errMsg))
            {
                statusCode = "EX1001";
                return;
            }
        }

        /// <summary>
        /// Loads the XML file with comments skipped and returns the InnerXml of the first node
        /// matching the XPath, so any markup inside that node comes back as text.
        /// </summary>
        public string GetXmlValue(string path, string xmlStr)
        {
            XmlDocument xmlDoc = new XmlDocument();
            XmlReaderSettings settings = new XmlReaderSettings();
            settings.IgnoreComments = true;//忽略xml注释文档的读取
            XmlReader reader = XmlReader.Create(path, settings);
            xmlDoc.Load(reader);
            return xmlDoc.SelectSingleNode(xmlStr).InnerXml;
        }

        /// <summary>
        /// npoi方式导入excel
        /// </summary>
        /// <param name="fileName">文件路径</param>
        /// <param name="userName">操作员</param>
        /// <param name="errMsg">错误信息</param>
        public static void ExcelToDataTableNPOI(string fileName, string userName, out string errMsg)
        {
            // Every sheet is fully read and every row validated before anything is written to the
            // database; the first problem found stops the import with errMsg set.
            errMsg = "";
            string sql = "";
            List<string> sheetNames = new List<string>();
            List<DataTable> dataTables = new List<DataTable>();
            try
            {
                using (FileStream fs = new FileStream(fileName, FileMode.Open, FileAccess.Read))
                {
                    //读取excel中的所有sheet
                    if (Path.GetExtension(fileName).ToLower() == ".xls")
                    {
                        HSSFWorkbook instanceXls = new HSSFWorkbook(fs);
                        for (int i = 0; i < instanceXls.NumberOfSheets; i++)
                        {
                            HSSFSheet hssfSheet = (HSSFSheet)instanceXls.GetSheetAt(i);
                            string sheetName = hssfSheet.SheetName;
                            // A sheet that cannot be read aborts the whole import before any
                            // validation or write.
                            DataTable dt = GetXlsSheetData(hssfSheet, i, out errMsg);
                            if (!string.IsNullOrWhiteSpace(errMsg))
                            {
                                return;
                            }
                            sheetNames.Add(sheetName);
                            dataTables.Add(dt);
                        }
                    }
                    else if (Path.GetExtension(fileName).ToLower() == ".xlsx")
                    {
                        XSSFWorkbook instanceXlsx = new XSSFWorkbook(fs);
                        for (int i = 0; i < instanceXlsx.NumberOfSheets; i++)
                        {
                            
                            XSSFSheet hssfSheet = (XSSFSheet)instanceXlsx.GetSheetAt(i); ;
                            string sheetName = hssfSheet.SheetName;
                            DataTable dt = GetXlsxSheetData(hssfSheet, i, out errMsg);
                            if (!string.IsNullOrWhiteSpace(errMsg))
                            {
                                return;
                            }
                            sheetNames.Add(sheetName);
                            dataTables.Add(dt);
                        }
                    }
                    else
                    {
                        errMsg = "请上传Excel文件！";
                        return;
                    }
                }

                // Both lists are filled together, so they always have equal length; a workbook
                // with no sheets falls through to the template error.
                if (sheetNames.Count>0 && dataTables.Count > 0 && sheetNames.Count == dataTables.Count)
                {
                    // Maps "category@business" keys to TYPEID values; insertTable looks up every
                    // new row's TYPEID here.
                    Dictionary<string, int> dataTypeIdDic = CreateDataTypeIdDic();
                    // The same 所属站点 dictionary entries serve both to validate 使用部门 here and to map
                    // 所属部门 in updateStation.
                    List<DataDict> statusOption = WorkFlowSupport.getDataDict("所属站点");
                    // The relation table is loaded once and filtered in memory for each row with
                    // DataTable.Select.
                    DataTable dt_relation = DataBaseHelper.ExecuteDataTable("select * from [设备关系配置表]");
                    List<AccountImportDBModal> ImportDBModals = new List<AccountImportDBModal>();

                    for (int i = 0; i < sheetNames.Count; i++)
                    {
                        // When a sheet has both columns, 设备类别 is used as the key.
                        bool hasType = dataTables[i].Columns.Contains("设备类别");
                        bool hasStation = dataTables[i].Columns.Contains("所在水站");
                        string statusKey = hasType ? "设备类别" : "所在水站";
                        // Reached only when neither column exists; statusKey is then "所在水站", so
                        // that is the name shown in the message.
                        if (!hasType && !hasStation)
                        {
                            errMsg = sheetNames[i] + "中【" + statusKey + "】列不存在，请补充完整";
                            return;
                        }
                        bool hasFaultyCol = dataTables[i].Columns.Contains("故障");
                        bool hasDepart = dataTables[i].Columns.Contains("使用部门");
                        // Validation covers every row of this sheet before any table lookup. Rows
                        // with an ID, which become updates, are checked the same way.
                        foreach (DataRow item in dataTables[i].Rows)
                        {
                            if (hasFaultyCol)
                            {
                                string faulty = DBTool.ToString(item["故障"]);
                                // 故障, when that column is present, must be exactly "正常" or "故障";
                                // blank values fail.
                                if (!(faulty.Equals("正常") || faulty.Equals("故障")) || string.IsNullOrWhiteSpace(faulty))
                                {
                                    errMsg = sheetNames[i] + "中【故障】中应输入“正常”或“故障”";
                                    return;
                                }
                            }
                            // Every sheet must have a 状态 column. Without it the indexer throws,
                            // and the outer catch reports that exception as errMsg.
                            string statusCol = DBTool.ToString(item["状态"]);
                            // && binds tighter than ||, so the condition fails a row whose value
                            // is none of the four allowed words, or is blank.
                            if (!(statusCol.Equals("启用")) && !statusCol.Equals("报废") && !statusCol.Equals("报废留用") && !(statusCol.Equals("未启用")) || string.IsNullOrWhiteSpace(statusCol))
                            {
                                errMsg = sheetNames[i] + "中【状态】中应输入“启用”或“报废”或“报废留用”或“未启用”";
                                return;
                            }
                            if(hasDepart)
                            {
                                string dept = DBTool.ToString(item["使用部门"]);
                                // A 使用部门 value must equal the NODENAME of some 所属站点 entry.
                                if(statusOption.FindIndex(n => n.NODENAME == dept) < 0||string.IsNullOrWhiteSpace(dept))
                                {
                                    errMsg = sheetNames[i] + "中【使用部门】中应输入运维配置对应的部门，请联系管理员";
                                    return;
                                }
                            }
                            string statusValue = DBTool.ToString(item[statusKey]);
                            if (string.IsNullOrWhiteSpace(statusValue))
                            {
                                errMsg = sheetNames[i] + "中【" + statusKey + "】不能为空，请补充完整";
                                return;
                            }
                            // The pair (parent = key value, device = sheet name) must exist in
                            // 设备关系配置表. Quotes are doubled because DataTable.Select filter literals
                            // quote the same way as SQL.
                            DataRow[] dr_relation = dt_relation.Select("父设备名称='" + EscapeSql(statusValue) + "' and 设备名称='" + EscapeSql(sheetNames[i]) + "'");
                            if (dr_relation == null || dr_relation.Length == 0)
                            {
                                errMsg = "系统暂不支持" + sheetNames[i] + "中【" + statusKey + "】为" + statusValue + "的设备";
                                return;
                            }

                        }

                        sql = "select 设备台账表 from 设备养护配置表 where 业务名称 = '" + EscapeSql(sheetNames[i]) + "'";
                        string table = DBTool.ToString(DataBaseHelper.ExecuteScalar(sql));
                        if (string.IsNullOrWhiteSpace(table))
                        {
                            errMsg = "无法找到业务类型：" + sheetNames[i] + "对应的台账信息！";
                            return;
                        }
                        // The alias of the 设备编号 field is the header text that the sheet uses for
                        // the device number.
                        sql = "select 别名 from 工单表字段配置表 where 表名 = '" + table + "' and 字段名 = '设备编号'";
                        string snCol = DBTool.ToString(DataBaseHelper.ExecuteScalar(sql));
                        // The duplicate-number check runs only for sheets keyed by 设备类别 that
                        // contain the device-number column.
                        if (!string.IsNullOrWhiteSpace(snCol)&&dataTables[i].Columns.Contains(snCol) && !hasStation)
                        {
                            DataRow[] drs = dataTables[i].Select(" " + snCol + " is not null");
                            if (drs != null && drs.Length > 0)
                            {
                                List<string> sns = new List<string>();
                                for (int j = 0; j < drs.Length; j++)
                                {
                                    // Only new rows are checked: those with no ID column or a
                                    // blank ID. Rows with an ID update an existing record and keep
                                    // their number.
                                    if(!dataTables[i].Columns.Contains("ID")|| string.IsNullOrWhiteSpace(DBTool.ToString(drs[j]["ID"])))
                                    {
                                        if(!string.IsNullOrWhiteSpace(DBTool.ToString(drs[j][snCol])))
                                        {
                                            sns.Add(DBTool.ToString(drs[j][snCol]));
                                        }
                                    }
                                }
                                if (sns.Count > 0)
                                {
                                    // Any non-deleted ledger row that has one of the new numbers
                                    // blocks the whole import. Example: sns ["A1","B2"] gives
                                    // "...and (设备编号='A1' or 设备编号='B2')".
                                    sql = "select count(*) from " + table + " where (是否删除 is null or 是否删除 <> 1)";
                                    List<string> whereIn = new List<string>();
                                    for (int j = 0; j < sns.Count; j++)
                                    {
                                        whereIn.Add("设备编号='" + EscapeSql(sns[j]) + "'");
                                    }
                                    sql = sql + " and (" + string.Join(" or ", whereIn) + ")";
                                    if(DBTool.ToInt(DataBaseHelper.ExecuteScalar(sql)) > 0)
                                    {
                                        errMsg = $" 导入失败，业务类型:{sheetNames[i]} 有重复{snCol}！";
                                        return;
                                    }
                                }
                            }

                        }

                        // Carries the sheet name, its DataTable and the chosen key column;
                        // insertTable reads these as bizName, dt and typeKey.
                        ImportDBModals.Add(new AccountImportDBModal(sheetNames[i], dataTables[i], statusKey));
                    }

                    // Writes happen only after every sheet has passed validation; insertTable's
                    // errMsg becomes this method's result.
                    insertTable(ImportDBModals, dataTypeIdDic, userName, out errMsg);
                }
                else
                {
                    errMsg = "导入模板有误，请检查！";
                }
            }
            catch (Exception ex)
            {
                // The stack trace is appended to the message, so errMsg can be long.
                errMsg = ex.Message + ex.StackTrace;
            }

        }
        /// <summary>
        /// 将excel中的数据导入到DataTable中(HSSFSheet)
        /// </summary>
        /// <param name="sheet">excel工作薄sheet</param>
        /// <param name="k">工作表序号</param>
        /// <returns>返回的DataTable</returns>
        public static DataTable GetXlsSheetData(HSSFSheet sheet, int k,out string errMsg)
        {
            // Returns null with errMsg set only when reading fails outside the per-column and
            // per-row handlers, for example when the sheet has no header row.
            errMsg = "";
            DataTable data = new DataTable();
            try
            {

                //***********以第一行作为列头***********************
                HSSFRow headerRow = (HSSFRow)sheet.GetRow(0);
                // LastCellNum is one past the last cell index, so the loops below use it as an
                // exclusive bound.
                int cellCount = headerRow.LastCellNum;

                for (int j = headerRow.FirstCellNum; j < cellCount; j++)
                {
                    try
                    {
                        HSSFCell cell = (HSSFCell)headerRow.GetCell(j);
                        // A header cell that is missing or not text gets the placeholder "列{j}". A
                        // failed Columns.Add, for example on a duplicate name, is swallowed and
                        // that column is not added.
                        string cellValue = string.Format("列{0}", j);
                        if (cell != null && cell.CellType == CellType.String)
                        {
                            cellValue = cell.StringCellValue;
                        }
                        DataColumn column = new DataColumn(cellValue);
                        data.Columns.Add(column);
                    }
                    catch
                    {

                    }
                }
                int lastRow = sheet.LastRowNum;
                //读取每行(必须从firstrow+1开始，第一行表头已被作为表头使用)
                for (int i = sheet.FirstRowNum + 1; i <= sheet.LastRowNum; i++)
                {
                    try
                    {
                        // A row missing from the sheet comes back as null. The exception from
                        // reading its FirstCellNum is caught and the row is skipped.
                        HSSFRow row = (HSSFRow)sheet.GetRow(i);
                        DataRow dataRow = data.NewRow();
                        int emptyCount = 0;
                        //循环每行中元格
                        for (int j = row.FirstCellNum; j < cellCount; j++)
                        {

                            HSSFCell cell = (HSSFCell)row.GetCell(j);
                            if (cell == null)
                            {
                                emptyCount++;
                                continue;
                            }
                            //此处判断被读取的单元格的数据格式----以值字符串的方式读取
                            if (cell.CellType == CellType.Numeric)
                            {
                                try
                                {
                                    // Date-formatted numeric cells become "yyyy-MM-dd HH:mm:ss"
                                    // text; other numbers use double.ToString, so 12 becomes "12"
                                    // and 3.5 becomes "3.5".
                                    if (DateUtil.IsCellDateFormatted(cell))
                                    {
                                        dataRow[j] = cell.DateCellValue.ToString("yyyy-MM-dd HH:mm:ss");
                                    }
                                    else
                                    {
                                        dataRow[j] = cell.NumericCellValue.ToString();
                                    }
                                    //日期格式判断
                                    //20 时:分  21 时:分:秒   22 月/日/年 时:分 
                                    //179	h:mm AM/PM    180	h:mm:ss AM/PM   181	h:mm	 182	h:mm:ss	  183	m/d/yy h:mm	
                                }
                                catch (Exception )
                                {

                                }

                            }
                            else
                            {
                                // Text, boolean and other non-numeric cells are stored as NPOI's
                                // string form of the cell.
                                dataRow[j] = cell.ToString();

                            }
                            // Whitespace-only cells count as empty, just like cells that do not
                            // exist.
                            if (string.IsNullOrWhiteSpace(dataRow[j].ToString()))
                            {
                                emptyCount++;
                            }
                        }
                        // A row is dropped when every cell from FirstCellNum to cellCount is
                        // empty. Example: FirstCellNum 0 and cellCount 5 need 5 empty cells.
                        if (emptyCount == (cellCount - row.FirstCellNum))
                        {
                            continue;
                        }
                        data.Rows.Add(dataRow);
                    }
                    catch (Exception )
                    {
                    }
                }



                return data;
            }
            catch (Exception ex)
            {
                errMsg = ex.Message + ex.StackTrace;
                return null;
            }
        }

        /// <summary>
        /// 将excel中的数据导入到DataTable中(XSSFSheet)
        /// </summary>
        /// <param name="sheet">excel工作薄sheet</param>
        /// <param name="k">工作表序号</param>
        /// <returns>返回的DataTable</returns>
        public static DataTable GetXlsxSheetData(XSSFSheet sheet, int k, out string errMsg)
        {
            // Same flow as GetXlsSheetData, with the XSSF types used for .xlsx files.
            errMsg = "";
            DataTable data = new DataTable();
            try
            {
                XSSFRow headerRow = (XSSFRow)sheet.GetRow(0);
                int cellCount = headerRow.LastCellNum;

                for (int j = headerRow.FirstCellNum; j < cellCount; j++)
                {
                    try
                    {
                        XSSFCell cell = (XSSFCell)headerRow.GetCell(j);
                        string cellValue = string.Format("列{0}", j);
                        if (cell != null && cell.CellType == CellType.String)
                        {
                            // Unlike the .xls reader, this one strips line breaks and spaces from
                            // headers, so a wrapped header "设备\n编号" matches the column name
                            // "设备编号".
                            cellValue = cell.StringCellValue.Replace("\n", "").Replace(" ", "");
                        }
                        DataColumn column = new DataColumn(cellValue);
                        data.Columns.Add(column);
                    }
                    catch
                    {

                    }
                }
                int lastRow = sheet.LastRowNum;
                //读取每行(必须从firstrow+1开始，第一行表头已被作为表头使用)
                for (int i = sheet.FirstRowNum + 1; i <= sheet.LastRowNum; i++)
                {
                    try
                    {
                        // A missing row is null here too; the exception it triggers is swallowed,
                        // so the row is skipped.
                        XSSFRow row = (XSSFRow)sheet.GetRow(i);
                        DataRow dataRow = data.NewRow();
                        int emptyCount = 0;
                        //循环每行中元格
                        for (int j = row.FirstCellNum; j < cellCount; j++)
                        {

                            XSSFCell cell = (XSSFCell)row.GetCell(j);
                            if (cell == null)
                            {
                                emptyCount++;
                                continue;
                            }
                            //此处判断被读取的单元格的数据格式----以值字符串的方式读取
                            if (cell.CellType == CellType.Numeric)
                            {
                                //日期格式判断
                                //20 时:分  21 时:分:秒   22 月/日/年 时:分 
                                //179	h:mm AM/PM    180	h:mm:ss AM/PM   181	h:mm	 182	h:mm:ss	  183	m/d/yy h:mm	
                                if (DateUtil.IsCellDateFormatted(cell))
                                {
                                    dataRow[j] = cell.DateCellValue.ToString("yyyy-MM-dd HH:mm:ss");
                                }
                                else
                                {
                                    dataRow[j] = cell.NumericCellValue.ToString();
                                }
                            }
                            else
                            {
                                dataRow[j] = cell.ToString();

                            }
                            if (string.IsNullOrWhiteSpace(dataRow[j].ToString()))
                            {
                                emptyCount++;
                            }
                        }
                        // Unlike the .xls reader, this compares emptyCount against cellCount
                        // itself. Example: cellCount 5 needs 5 empty cells for the row to be
                        // dropped.
                        if (emptyCount == cellCount)
                        {
                            continue;
                        }
                        data.Rows.Add(dataRow);
                    }
                    catch
                    {
                    }
                }


                return data;
            }
            catch (Exception ex)
            {
                errMsg = ex.Message + ex.StackTrace;
                return null;
            }
        }

        /// <summary>
        /// Builds the TYPEID lookup from the full account group tree returned by
        /// AccountOper.GetAccountGroupInfo; its status outputs are discarded.
        /// </summary>
        private static Dictionary<string, int> CreateDataTypeIdDic()
        {
            Dictionary<string, int> dic = new Dictionary<string, int>();
            var groups = new AccountOper().GetAccountGroupInfo("", out _, out _);
            FilterLeafGroupItem(dic, groups);
            return dic;
        }

        private static void FilterLeafGroupItem(Dictionary<string, int> dic, List<Model.maintenanceInfo.GroupItem> groups)
        {
            foreach (var item in groups)
            {
                // Only items whose id contains '-' contribute. The key is the last two '@' parts
                // of value, and the ID is the number before '-'. Example: value "a@b@c" with id
                // "12-3" gives "b@c" → 12.
                if (item.id.Contains('-'))
                {
                    var varr = item.value.Split('@');
                    string typeKey = varr[varr.Length - 2] + "@" + varr[varr.Length - 1];
                    int id = DBTool.ToInt(item.id.Split('-')[0]);
                    // When two items give the same key, the first one reached in depth-first order
                    // keeps its ID.
                    if (!dic.ContainsKey(typeKey))
                    {
                        dic.Add(typeKey, id);
                    }
                }
                // Recurses into the children of every item, whether or not the item itself
                // contributed a key.
                FilterLeafGroupItem(dic, item.items);
            }
        }

        /// <summary>
        /// Builds the SET list from the field configuration rows whose alias is a sheet column,
        /// then updates the row with the given ID.
        /// </summary>
        private static void UpdateTable(DataTable field, DataTable dt, DataRow dr, int ID,string tableName)
        {
            List<string> updateSql = new List<string>();
            foreach (DataRow item3 in field.Rows)
            {
                string name = DBTool.ToString(item3["字段名"]);
                // 设备编号 is never updated, so an existing device keeps its number.
                if ("设备编号" == name)
                    continue;
                if (dt.Columns.Contains(DBTool.ToString(item3["别名"])))
                {
                    string ss = "";
                    // A blank cell, or the literal text "NULL", becomes SQL NULL.
                    if (DBTool.ToString(dr[DBTool.ToString(item3["别名"])].ToString()) == "NULL"
                                    || string.IsNullOrWhiteSpace(dr[DBTool.ToString(item3["别名"])].ToString()))
                    {
                        ss = "NULL";
                    }
                    else if (item3["类型"].ToString().Contains("时间") || item3["类型"].ToString().Contains("日期"))
                    {
                        // For time or date field types, dots and slashes become dashes, so "a/b/c"
                        // and "a.b.c" both become "a-b-c".
                        ss = dr[DBTool.ToString(item3["别名"])].ToString().Replace('.', '-').Replace('/', '-');
                    }
                    else
                    {
                        ss = dr[DBTool.ToString(item3["别名"])].ToString();
                    }
                    if (ss == "NULL")
                    {
                        updateSql.Add(name + "=NULL");
                    }
                    else
                    {
                        updateSql.Add(name + "='" + EscapeSql(ss) + "'");
                    }
                }
            }
            DataBaseHelper.ExecuteNonQuery(string.Format(@"update {0} set {1}
                                              where ID={2}", tableName, string.Join(",", updateSql), ID));
        }

        /// <summary>
        /// Handles the sheets in order. For each one it resolves the ledger table, updates rows
        /// that have an ID, and inserts the others one row at a time.
        /// </summary>
        public static void insertTable(List<AccountImportDBModal> ImportDBModals, Dictionary<string, int> dataTypeIdDic, string userID, out string errMsg)
        {
            errMsg = "";
            //用于保存业务名称以及添加的ID
            List<ImportModal> importModals = new List<ImportModal>();

            for (int i = 0; i < ImportDBModals.Count; i++)
            {
                DataTable dt = ImportDBModals[i].dt;
                string statusKey = ImportDBModals[i].typeKey;
                string typeName = ImportDBModals[i].bizName;
                // Sheets with no data rows produce no statements and no rollback entry.
                if (ImportDBModals[i].dt.Rows.Count > 0)
                {
                    ImportModal importModal = new ImportModal();
                    importModal.bizName = typeName;
                    //1、先根据文件名称获取到台账表名称
                    string sql = "select 设备台账表 from 设备养护配置表 where 业务名称 = '" + EscapeSql(typeName) + "'";
                    string tableName = DBTool.ToString(DataBaseHelper.ExecuteScalar(sql));
                    if(string.IsNullOrWhiteSpace(tableName))
                    {
                        errMsg = "无法找到业务类型："+typeName+"对应的台账信息！";
                        return;
                    }
                    //2、根据台账表名称查询出所有的字段列表
                    DataTable dt_field = DataBaseHelper.ExecuteDataTable("select 字段名,别名,类型 from 工单表字段配置表 where 表名 = '" + tableName + "'", out errMsg);
                    if (!string.IsNullOrWhiteSpace(errMsg))
                    {
                        return;
                    }
                    // Columns are 业务名称, then every configured field whose alias is a sheet header
                    // (in field configuration order), then 设备类别 for station-keyed sheets, then
                    // TYPEID. The value list below is built in the same order.
                    string insertSql = "insert into " + tableName + " (业务名称,";
                    foreach (DataRow item in dt_field.Rows)
                    {
                        if (dt.Columns.Contains(DBTool.ToString(item["别名"]))) 
                        {
                            insertSql = insertSql + DBTool.ToString(item["字段名"]) + ",";
                        }
                    }
                    if (statusKey != "设备类别")
                    {
                        insertSql += "设备类别,";
                    }
                    insertSql += "TYPEID) values";
                    //insertSql需要拼接设备类型以及typeId。
                    //3、循环遍历每一个数据，去比对生成insert sql
                    for (int j = 0; j < dt.Rows.Count; j++)
                    {
                        DataRow dr = dt.Rows[j];

                        //更新已存在的设备数据
                        int upID = 0;
                        // A positive ID turns the row into an update of that ledger row. That ID
                        // column comes from templates exported with explicit IDs.
                        if (dt.Columns.Contains("ID"))
                        {
                            upID = DBTool.ToInt(dr["ID"]);
                        }
                        if (upID > 0)
                        {
                            UpdateTable(dt_field, dt, dr, upID,tableName);
                            continue;
                        }

                        //批量插入台账数据
                        string sql_field = "('" + EscapeSql(typeName) + "',";
                        foreach (DataRow item in dt_field.Rows)
                        {
                            if (dt.Columns.Contains(DBTool.ToString(item["别名"])))
                            {
                                if (DBTool.ToString(dr[DBTool.ToString(item["别名"])].ToString()) == "NULL"
                                    || string.IsNullOrWhiteSpace(dr[DBTool.ToString(item["别名"])].ToString()))
                                {
                                    sql_field += "NULL,";
                                }
                                else if (item["类型"].ToString().Contains("时间") || item["类型"].ToString().Contains("日期"))
                                {
                                    sql_field = sql_field + "'" + EscapeSql(dr[DBTool.ToString(item["别名"])].ToString().Replace('.', '-').Replace('/', '-')) + "',";
                                }
                                else
                                {
                                    sql_field = sql_field + "'" + EscapeSql(dr[DBTool.ToString(item["别名"])].ToString()) + "',";
                                }
                            }
                        }
                        if (statusKey != "设备类别")
                        {
                            // For station-keyed sheets, the station value is also stored in 设备类别,
                            // matching the extra column added to insertSql.
                            sql_field = sql_field + "'" + EscapeSql(DBTool.ToString(dr[statusKey])) + "',";
                        }
             
                        string type = DBTool.ToString(dr[statusKey]);
                        // The key is "<key value>@<business name>". A key missing from
                        // dataTypeIdDic throws KeyNotFoundException, which ExcelToDataTableNPOI's
                        // catch turns into errMsg.
                        int typeid = dataTypeIdDic[type + "@" + typeName];
                        sql_field += typeid;
                        // Each row is inserted with its own statement, and "select @@identity"
                        // returns the new row's ID.
                        int ID = DBTool.ToInt(DataBaseHelper.ExecuteScalar(insertSql + sql_field + ") select @@identity;", out errMsg));
                        // A database error, or an ID below 1, stops the import and deletes every
                        // row inserted so far. Only inserted IDs are tracked, so rows changed
                        // through UpdateTable stay changed.
                        if (!string.IsNullOrWhiteSpace(errMsg)|| ID<1)
                        {
                            try
                            {
                                // The current business's IDs are added here because its entry is
                                // normally appended only after its loop finishes.
                                importModals.Add(importModal);
                                DeleteHasInserted(importModals);
                            }
                            catch (Exception ex)
                            {
                                CityServer.LogManager.Logger.Append("insertTable", "CityServer.Maintenance", 0, "error", ex.Message, DBTool.GetClientIP());
                            }
                            errMsg = "数据导入中断，业务类型："+ typeName + "第 "+ (j+1) + "条数据，失败原因:"+ errMsg;
                            return;
                        }
                        // IDs accumulate with a trailing comma, for example "5,6,";
                        // DeleteHasInserted trims it off.
                        importModal.ids = importModal.ids + ID + ",";

                        try
                        {
                            // Station mapping and history failures are only logged, and the
                            // inserted row is kept.
                            updateStation(typeName,tableName,ID,userID);
                        }
                        catch (Exception ex)
                        {
                            CityServer.LogManager.Logger.Append("insertTable", "CityServer.Maintenance", 0, "error", ex.Message, DBTool.GetClientIP());
                        }

                    }

                    importModals.Add(importModal);

                }


            }
        }
        
        /// <summary>
        /// Reloads the new row, copies 所属部门 into 所属站点 using the 所属站点 dictionary, then records a
        /// "入库" history entry for the device.
        /// </summary>
        public static void updateStation(string bizName,string tableName ,int ID,string userName)
        {
            List<DataDict> statusOption = WorkFlowSupport.getDataDict("所属站点");
            //手动资产入库
            string code = "0000";
            string error = "";
            string sql = string.Format(@"select * from {0} where ID = {1}",
                        tableName, ID);
            AccountOper accountOper = new AccountOper();
            DataTable dt2 = DataBaseHelper.ExecuteDataTable(sql);
            // Expects the row just inserted; ID is the value returned by @@identity in
            // insertTable.
            string beFromUnit = DBTool.ToString(dt2.Rows[0]["所属部门"]);
            if (!string.IsNullOrWhiteSpace(beFromUnit))
            {
                string full = "";
                // The last entry whose NODENAME matches wins. With no match, full stays empty and
                // 所属站点 is set to an empty string.
                foreach (var item in statusOption)
                {
                    if (item.NODENAME == beFromUnit)
                    {
                        full = item.NODEVALUE;
                    }
                }
                DataBaseHelper.ExecuteNonQuery(string.Format("update {0} set 所属站点 = '{1}' where ID = {2}"
                    , tableName, full, ID));
            }
            accountOper.InsertEquipHistory(
                 bizName,
                ID,
                DBTool.ToString(dt2.Rows[0]["设备名称"]),
                "入库",
                userName,
             "设备导入",
                 tableName,
                  ID.ToString(),
                "",
                 "",
                "",
                "",
                out code,
                out error);
            // A history failure is only logged with the device details; it does not change the
            // import result.
            if (!string.IsNullOrWhiteSpace(error))
            {
                error = "添加入库记录失败，设备信息："+ bizName + "-" + ID+ "-" + DBTool.ToString(dt2.Rows[0]["设备名称"]) + ";错误原因：" + error;
                Logger.Append(DateTime.Now,"添加入库记录失败！","addRepairRecord",1,"添加失败",error,DBTool.GetClientIP());
            }
        }

        /// <summary>
        /// For each business, looks up its ledger table again and deletes the IDs recorded for it
        /// in a single IN statement.
        /// </summary>
        public static void DeleteHasInserted(List<ImportModal> deleteArr)
        {
            for (int i = 0; i < deleteArr.Count; i++)
            {
                string tableName = DBTool.ToString(DataBaseHelper.ExecuteScalar("select 设备台账表 from 设备养护配置表 where 业务名称 = '" + EscapeSql(deleteArr[i].bizName) + "'"));
                string ids = deleteArr[i].ids.Trim(',');
                DataBaseHelper.ExecuteNonQuery("delete "+tableName+" where ID in (" + ids+ ")");
            }
        }

        /// <summary>
        /// Doubles single quotes so a value stays inside its quoted SQL or filter literal, for
        /// example "a'b" becomes "a''b". A null value is returned unchanged.
        /// </summary>
        private static string EscapeSql(string value)
        {
            return value == null ? value : value.Replace("'", "''");
        }

        private static bool IsInFolder(string baseDir, string fullPath)
        {
            try
            {
                // Appending a separator keeps a sibling folder from passing the prefix test, for
                // example base "C:\Up" against "C:\Upload\x.xls".
                string baseFull = Path.GetFullPath(baseDir).TrimEnd('\\', '/') + Path.DirectorySeparatorChar;
                // The comparison ignores case, as Windows paths do; both paths are normalized
                // first, so ".." segments are resolved before the test.
                return Path.GetFullPath(fullPath).StartsWith(baseFull, StringComparison.OrdinalIgnoreCase);
            }
            catch
            {
                // A path that cannot be normalized, such as one with invalid characters, counts as
                // outside the folder.
                return false;
            }
        }
    }
}
