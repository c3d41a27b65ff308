/*
 * Builds downloadable exports of a patrol project's collected GIS data, keyed by the project's
 * 事件编号, as Excel workbooks, CSV files, or SHP/DWG/DXF files produced by a remote GIS server.
 * Project rows from ProjectQueryOper are grouped by layer. For the Excel and CSV paths,
 * CreateExportData turns them into a header list plus string rows, and Export2Excel or Export2CSV
 * then writes them out. For the GIS-server path, CreatePWOutPutOpr serialises the rows into one
 * request, and DownShpOrCAD or CreateShpOrCAD parse the reply into a file. When a
 * conversion-parameter name is supplied, CreateCoorTransConfig loads it from the parameter ledger
 * table and GetLocalGeomStr projects GPS coordinates into local coordinates. Results go out
 * through WCF WebOperationContext headers, or as zips under GUID folders in AppHome.CityTemp.
 */
using System;
using System.Collections.Generic;
using System.ServiceModel.Channels;
using System.Text;
using CityServer.Lawer;
using TelnoDex;
using CityServer.Lawer.CivCoorTrans.supportClasses;
using CityWorkFlow.Module;

using System.Data;
using Newtonsoft.Json;
using System.IO;
using System.Linq;
using System.ServiceModel.Web;
using NPOI.HSSF.UserModel;
using NPOI.SS.UserModel;
using NPOI.HPSF;
namespace CityServer.GISProject
{
    /// <summary>
    /// Stateless static helpers: every method works only from its arguments, the database and files
    /// it creates, so calls can be made in any order.
    /// </summary>
    public class ProjectExportOper
    {
        /// <summary>
        /// Entry point for single-project download; exportParams is the name of a
        /// conversion-parameter row, and type picks the format ("shp", "dwg", "dxf" or "excel"),
        /// with any other value giving null.
        /// </summary>
        public static Stream DownProject(string pojNo, string exportParams, string type, string userId = "", bool noFile = false)
        {
            // A blank project number yields null before any database access.
            if (string.IsNullOrWhiteSpace(pojNo))
            {
                return null;
            }

            CoorTransConfig config = null;
            // Coordinate transformation is optional: an empty parameter name leaves config null so
            // raw stored geometry is exported, but a non-empty name that does not resolve to
            // exactly one row aborts the whole download with null.
            if (!string.IsNullOrWhiteSpace(exportParams))
            {
                config = CreateCoorTransConfig(exportParams);
                if (config == null)
                {
                    return null;
                }
            }

            // Single quotes are doubled so a project number such as O'1 stays inside the SQL
            // string literal.
            string sqlProjectName =
                @"select [工程名称] from [CIV_PATROL_ATT_PROJECT]
                                  where  [事件编号] = '" + pojNo.Replace("'", "''") + "'";
            string pojName = DBTool.ToString(DataBaseHelper.ExecuteScalar(sqlProjectName));
            // Falls back to the project number when the project table has no name for it, so the
            // download file name is never empty.
            pojName = string.IsNullOrWhiteSpace(pojName) ? pojNo : pojName;
            // The short codes passed on (5, 3, 4) become serialOper.nType in CreatePWOutPutOpr and
            // choose the extension in DownShpOrCAD: 5 gives .zip, the others .dwg.
            switch (type)
            {
                case "shp":
                    return DownShpOrCAD(pojNo, config, (short) 5, pojName);
                case "dwg":
                    return DownShpOrCAD(pojNo, config, (short) 3, pojName);
                case "dxf":
                    return DownShpOrCAD(pojNo, config, (short) 4, pojName);
                case "excel":
                    return DownExcel(pojNo, config, pojName, userId, noFile);
            }
            return null;
        }

        /// <summary>
        /// Writes one comma-separated file: header line, then data rows joined by "\n" with no
        /// trailing newline; returns false if any step throws, including directory creation.
        /// </summary>
        public static bool CreateCsvFile(List<string> head, List<List<string>> data, string filePath)
        {
            try
            {
                // The parent of the target path is created first because StreamWriter cannot
                // create missing directories.
                string strFilePath = new DirectoryInfo(filePath).Parent.FullName;
                if (!Directory.Exists(strFilePath))
                {
                    Directory.CreateDirectory(strFilePath);
                }
                using (StreamWriter sw = new StreamWriter(filePath, false, Encoding.Default, 4096))
                {
                    StringBuilder sb = new StringBuilder();
                    // The header is written only when there is at least one data row, so an empty
                    // layer produces an empty file rather than a header-only file.
                    if (data.Count > 0)
                    {
                        sb.Append(string.Join(",", head));
                        sb.Append("\n");
                    }
                    for (int i = 0; i < data.Count; i++)
                    {
                        var item = data[i];
                        for (int j = 0; j < item.Count; j++)
                        {
                            // Half-width commas inside values become full-width ones (a,b becomes
                            // a，b) so they do not split columns; this edits the caller's lists in
                            // place.
                            item[j] = item[j].Replace(',', '，');
                        }
                        sb.Append(string.Join(",", item));
                        // Separator goes only between rows: three rows give exactly two "\n" after
                        // the header line.
                        if (i != data.Count - 1)
                        {
                            sb.Append("\n");
                        }
                    }
                    sw.Write(sb);
                }
            }
            catch
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Writes each layer as LayerName.csv inside a fresh GUID folder and returns the full paths
        /// in input order, or null when the folder cannot be created.
        /// </summary>
        public static List<string> Export2CSV(List<Gather2GisData> list)
        {
            string filePath = "";
            string pathGuidName = Guid.NewGuid().ToString();
            // The GUID segment keeps concurrent exports from writing into the same folder.
            string urlEntry = "\\DownLoadFiles\\ExportCSV\\云采集\\" + pathGuidName;
            try
            {
                filePath = AppHome.CityTemp + urlEntry;
                if (!Directory.Exists(filePath))
                {
                    Directory.CreateDirectory(filePath);
                }
            }
            catch (Exception)
            {
                return null;
            }

            List<string> returnList = new List<string>();
            // The result of CreateCsvFile is not checked, so a path is returned for every layer in
            // the list.
            for (int i = 0; i < list.Count; i++)
            {
                string layerName = list[i].layerName;
                string csvPath = filePath + "\\" + layerName + ".csv";
                List<string> headList = list[i].headList;
                List<List<string>> dataList = list[i].dataList;
                CreateCsvFile(headList, dataList, csvPath);
                returnList.Add(csvPath);
            }
            return returnList;
        }


        /// <summary>
        /// Returns the distinct conversion-parameter names the user may pick; a missing ledger
        /// table returns an empty list with status code "0000".
        /// </summary>
        internal static Results<string> GetFourParamsList(string userId)
        {
            Results<string> results = new Results<string>();
            string sStation = "";
            string sFourParamTable = "CIV_PATROL_ATT_转换参数管理台账";
            // ExistTable is checked first because the ledger table is optional in a deployment.
            if (!DataBaseHelper.ExistTable(sFourParamTable))
            {
                results.say.statusCode = "0000";
                return results;
            }

            string sql = @"select distinct 转换参数名称,所属站点 from " + sFourParamTable + @"
                            where (是否删除 is null or 是否删除=0)";
            // Station filtering applies only when a user id is given and the table has a 所属站点
            // column; otherwise all non-deleted rows are read.
            if (!string.IsNullOrWhiteSpace(userId)
                && DataBaseHelper.ExistColumn(sFourParamTable, "所属站点", out sStation))
            {
                //搜集该用户所有的站点
                List<string> listStation = WorkFlowManageOper.GetStation(userId, "", "").getMe;
                if (listStation != null)
                {
                    List<string> listCondition = new List<string>();
                    // Rows with no station are always admitted alongside the user's stations.
                    listCondition.Add(" (所属站点 is null or 所属站点='') ");
                    foreach (var s in listStation)
                    {
                        // 所属站点 may hold one station or a comma-wrapped list: for station S1 both
                        // "S1" and ",S0,S1,S2," match, but "S10" alone does not.
                        listCondition.Add(" (所属站点 like '%," + s.Replace("'", "''") + ",%' or 所属站点='" + s.Replace("'", "''") + "') ");
                    }
                    if (listCondition.Count > 0)
                    {
                        sql += " and (" + string.Join(" or ", listCondition) + ")";
                    }
                }
            }
            DataTable dt =
                DataBaseHelper.ExecuteDataTable(sql);
            if (dt == null)
            {
                return results;
            }
            // First pass keeps only names from rows bound to a station, so station-specific
            // parameters hide the unbound ones whenever any exist.
            foreach (DataRow row in dt.Rows)
            {
                string paramName = DBTool.ToString(row["转换参数名称"]);
                string serverName = DBTool.ToString(row["所属站点"]);
                if (results.getMe.Contains(paramName))
                {
                    continue;
                }
                else if (!string.IsNullOrWhiteSpace(serverName))
                {
                    results.getMe.Add(paramName);
                }
            }
            //获取转化参数
            if (results.getMe.Count == 0)
            {
                // Fallback pass: when no station-bound row matched, names from all returned rows,
                // including unbound ones, are offered, still deduplicated.
                foreach (DataRow row in dt.Rows)
                {
                    string paramName = DBTool.ToString(row["转换参数名称"]);
                    string serverName = DBTool.ToString(row["所属站点"]);
                    if (results.getMe.Contains(paramName))
                    {
                        continue;
                    }
                    else
                        results.getMe.Add(paramName);
                }
            }

            return results;
        }

        /// <summary>
        /// Produces an empty import-template workbook with an info sheet and one sheet per layer
        /// configured for the user, and streams it back; null when no layer configs exist or
        /// writing fails.
        /// </summary>
        internal static Stream DownImportTpl(string userId)
        {
            Results<LayerConfig> layerConfigs = ProjectSettingOper.GetLayerConfigs(userId);
            // A null wrapper or an empty config list both mean there is nothing to template.
            if (layerConfigs == null || layerConfigs.getMe.Count == 0)
            {
                return null;
            }
            // CreateExcelPath returns "" on failure, which is why blankness rather than null is
            // tested.
            string filePath = CreateExcelPath();
            if (string.IsNullOrWhiteSpace(filePath))
            {
                return null;
            }
            string strContentType = "application/octet-stream";
          
            string extension = ".xls";
            string downFileName = "历史成果导入模板" + extension;
            string path = filePath + "\\" + downFileName;
            try
            {
                HSSFWorkbook hssfworkbook = new HSSFWorkbook();
                DocumentSummaryInformation dsi = PropertySetFactory.CreateDocumentSummaryInformation();
                dsi.Company = "ExampleMaps";
                SummaryInformation si = PropertySetFactory.CreateSummaryInformation();
                si.Author = "ExampleMaps";
                si.LastAuthor = "ExampleMaps";
                si.CreateDateTime = DateTime.Now;
                hssfworkbook.DocumentSummaryInformation = dsi;
                hssfworkbook.SummaryInformation = si;
                //创建工程属性表
                string pojSheet = "工程信息";
                // Column headers of the project information sheet, written into row 0 in this
                // order.
                List<string> pojHeadList = new List<string>()
                {
                    "工程名称",
                    "采集人",
                    "创建时间",
                    "描述"
                };
                HSSFSheet pojSheetObj = hssfworkbook.CreateSheet(pojSheet) as HSSFSheet;
                HSSFCellStyle pojHeadCellStyle = hssfworkbook.CreateCellStyle() as HSSFCellStyle;
                HSSFFont pojHeadFont = hssfworkbook.CreateFont() as HSSFFont;
                pojHeadFont.Boldweight = Convert.ToInt16(FontBoldWeight.Bold);
                pojHeadCellStyle.SetFont(pojHeadFont);
                pojHeadCellStyle.DataFormat = 49; //字符类型
                // Although the loop variable is named row, it indexes columns: all headers go into
                // row 0, columns 0 to 3.
                for (int row = 0; row < pojHeadList.Count; row++)
                {
                    var rowObj = pojSheetObj.GetRow(0) as HSSFRow;
                    if (rowObj == null)
                        rowObj = pojSheetObj.CreateRow(0) as HSSFRow;

                    var cell = rowObj.GetCell(row) as HSSFCell;
                    if (cell == null)
                        cell = rowObj.CreateCell(row) as HSSFCell;
                    cell.SetCellValue(pojHeadList[row]);
                    cell.CellStyle = pojHeadCellStyle;
                    // NPOI column width is in 1/256 character units, so 256 * 25 makes each column
                    // 25 characters wide.
                    pojSheetObj.SetColumnWidth(row, 256 * 25);
                }
                //创建图层
                List<LayerConfig> layerConfigList = layerConfigs.getMe;
                // Each layer config becomes a sheet named after its GIS图层 value; two configs with
                // the same layer name would make CreateSheet fail and the method return null.
                for (int ii = 0; ii < layerConfigList.Count; ii++)
                {
                    string layerName = layerConfigList[ii].GIS图层;
                    // Leading and trailing commas are trimmed so ",a,b," yields fields a and b
                    // without empty entries.
                    string[] layerFields = layerConfigList[ii].字段集.Trim(',').Split(',');
                    // 图层类型 value 2 selects the line header set; every other value, including
                    // unparsable ones, uses the point headers.
                    bool isLine = DBTool.ToInt(layerConfigList[ii].图层类型) == 2;
                    List<string> headList = ReCreateImportTelHead(layerFields, isLine);
                    HSSFSheet sheet = hssfworkbook.CreateSheet(layerName) as HSSFSheet;
                    HSSFCellStyle headCellStyle = hssfworkbook.CreateCellStyle() as HSSFCellStyle;
                    HSSFFont headFont = hssfworkbook.CreateFont() as HSSFFont;
                    headFont.Boldweight = Convert.ToInt16(FontBoldWeight.Bold);
                    headCellStyle.SetFont(headFont);
                    headCellStyle.DataFormat = 49; //字符类型
                    for (int i = 0; i < headList.Count; i++)
                    {
                        var row = sheet.GetRow(0) as HSSFRow;
                        if (row == null)
                            row = sheet.CreateRow(0) as HSSFRow;

                        var cell = row.GetCell(i) as HSSFCell;
                        if (cell == null)
                            cell = row.CreateCell(i) as HSSFCell;
                        cell.SetCellValue(headList[i]);
                        cell.CellStyle = headCellStyle;
                        sheet.SetColumnWidth(i, 256 * 25);
                    }
                }

                //写坐标的cell的样式
                HSSFCellStyle cellStyle = hssfworkbook.CreateCellStyle() as HSSFCellStyle;
                cellStyle.DataFormat = 49; //字符类型
                // FileMode.Create overwrites any earlier file of the same name in this GUID
                // folder.
                using (FileStream fileStream = new FileStream(path, FileMode.Create))
                {
                    hssfworkbook.Write(fileStream);
                }
            }
            catch
            {
                return null;
            }
            // The file is read back fully into memory so the response stream does not hold the
            // file open.
            Stream stream = file2stream(path);
            // Content-Disposition is added only for user agents containing "Chrome"; the file name
            // is percent-encoded with Uri.EscapeDataString so Chinese characters survive the
            // header.
            if (WebOperationContext.Current.IncomingRequest != null && !string.IsNullOrEmpty(WebOperationContext.Current.IncomingRequest.UserAgent))
            {
                if (WebOperationContext.Current.IncomingRequest.UserAgent.IndexOf("Chrome", StringComparison.OrdinalIgnoreCase) >= 0)
                    WebOperationContext.Current.OutgoingResponse.Headers.Add("Content-Disposition",
                        "attachment; filename=" + Uri.EscapeDataString(Path.GetFileNameWithoutExtension(downFileName) + extension));
            }
            // ContentLength is taken from the in-memory stream, which is then rewound so WCF
            // writes it from the start.
            WebOperationContext.Current.OutgoingResponse.ContentType = strContentType;
            WebOperationContext.Current.OutgoingResponse.ContentLength = stream.Length;
            stream.Seek(0, SeekOrigin.Begin);
            return stream;
        }

        /// <summary>
        /// Builds template headers: fixed public columns first, then configured fields not already
        /// among them; for points, fields 本点号,管径 give 经度,纬度,本点号,高程,管径.
        /// </summary>
        private static List<string> ReCreateImportTelHead(string[] fields, bool isLine)
        {
            string[] pointPublicField = new[] { "经度", "纬度", "本点号", "高程" };
            string[] linePublicField = new[] { "本点号", "上点号", "高程" };
            List<string> headList = new List<string>();
            // Lines carry 本点号, 上点号 and 高程; points carry 经度, 纬度, 本点号 and 高程.
            if (isLine)
            {
                headList.AddRange(linePublicField);
            }
            else
            {
                headList.AddRange(pointPublicField);
            }
            // Duplicate checking is only against the public fields, so a field listed twice in 字段集
            // appears twice in the header.
            foreach (string s in fields)
            {
                if (isLine)
                {
                    if (!linePublicField.Contains(s))
                    {
                        headList.Add(s);
                    }
                }
                else
                {
                    if (!pointPublicField.Contains(s))
                    {
                        headList.Add(s);
                    }
                }
            }
            return headList;
        }


        /// <summary>
        /// Variant of GetFourParamsList that returns whole ledger rows as one JSON string instead
        /// of names.
        /// </summary>
        internal static Results<string> GetFourParamsListV2(string userId)
        {
            Results<string> results = new Results<string>();
            string sStation = "";
            string sFourParamTable = "CIV_PATROL_ATT_转换参数管理台账";
            if (!DataBaseHelper.ExistTable(sFourParamTable))
            {
                results.say.statusCode = "0000";
                return results;
            }

            // select distinct * removes only rows identical in every column.
            string sql = @"select distinct * from " + sFourParamTable + @"
                            where (是否删除 is null or 是否删除=0)";

            string sql_string = sql;
            if (!string.IsNullOrWhiteSpace(userId)
                && DataBaseHelper.ExistColumn(sFourParamTable, "所属站点", out sStation))
            {
                //搜集该用户所有的站点
                List<string> listStation = WorkFlowManageOper.GetStation(userId, "", "").getMe;
                if (listStation != null)
                {
                    List<string> listCondition = new List<string>();
                    // Unlike GetFourParamsList, rows with an empty 所属站点 are not added here, so a
                    // user with stations sees only rows bound to those stations.
                    foreach (var s in listStation)
                    {
                        listCondition.Add(" (所属站点 like '%," + s.Replace("'", "''") + ",%' or 所属站点='" + s.Replace("'", "''") + "') ");
                    }
                    if (listCondition.Count > 0)
                    {
                        sql_string = sql_string + " and (" + string.Join(" or ", listCondition) + ")";
                    }
                }
            }
            DataTable dt =
                DataBaseHelper.ExecuteDataTable(sql_string);
            // The JSON array of rows is the single element of getMe; a null table leaves getMe
            // empty.
            if (dt != null)
            {
                string json = JsonConvert.SerializeObject(dt);
                results.getMe.Add(json);
            }
            return results;
        }

        /// <summary>
        /// Writes all layers to one .xls under parentPath, one sheet per layer with a bold header
        /// row; returns the path with forward slashes, or "" on any exception.
        /// </summary>
        public static string Export2Excel(string excelName, List<Gather2GisData> list, string parentPath)
        {
            try
            {
                // Path.GetFileName drops any directory part of excelName so the workbook always
                // lands directly in parentPath.
                string excelPath = parentPath + "\\" + Path.GetFileName(excelName) + ".xls";
                HSSFWorkbook hssfworkbook = new HSSFWorkbook();
                DocumentSummaryInformation dsi = PropertySetFactory.CreateDocumentSummaryInformation();
                dsi.Company = "ExampleMaps";
                SummaryInformation si = PropertySetFactory.CreateSummaryInformation();
                si.Author = "ExampleMaps";
                si.LastAuthor = "ExampleMaps";
                si.CreateDateTime = DateTime.Now;
                hssfworkbook.DocumentSummaryInformation = dsi;
                hssfworkbook.SummaryInformation = si;

                for (int i = 0; i < list.Count; i++)
                {
                    string layerName = list[i].layerName;
                    List<string> headList = list[i].headList;
                    List<List<string>> dataList = list[i].dataList;

                    // Sheet names come from layer names; NPOI rejects duplicate or invalid sheet
                    // names, which sends control to the catch and returns "".
                    HSSFSheet sheet = hssfworkbook.CreateSheet(layerName) as HSSFSheet;
                    HSSFCellStyle headCellStyle = hssfworkbook.CreateCellStyle() as HSSFCellStyle;
                    HSSFFont headFont = hssfworkbook.CreateFont() as HSSFFont;
                    headFont.Boldweight = Convert.ToInt16(FontBoldWeight.Bold);
                    headCellStyle.SetFont(headFont);
                    headCellStyle.DataFormat = 49; //字符类型
                    // Headers occupy row 0, so data rows start at row 1 (ii + 1 below).
                    for (int ii = 0; ii < headList.Count; ii++)
                    {
                        var row = sheet.GetRow(0) as HSSFRow;
                        if (row == null)
                            row = sheet.CreateRow(0) as HSSFRow;

                        var cell = row.GetCell(ii) as HSSFCell;
                        if (cell == null)
                            cell = row.CreateCell(ii) as HSSFCell;
                        cell.SetCellValue(headList[ii]);
                        cell.CellStyle = headCellStyle;
                        sheet.SetColumnWidth(ii, 256 * 25);
                    }

                    //写坐标的cell的样式
                    HSSFCellStyle cellStyle = hssfworkbook.CreateCellStyle() as HSSFCellStyle;
                    cellStyle.DataFormat = 49; //字符类型
                    // Every value is written as a string cell with the text style, so numbers like
                    // point numbers keep leading zeros.
                    for (int ii = 0; ii < dataList.Count; ii++)
                    {
                        List<string> dataRow = dataList[ii];
                        for (int k = 0; k < dataRow.Count; k++)
                        {
                            var rowObj = sheet.GetRow(ii + 1) as HSSFRow;
                            if (rowObj == null)
                                rowObj = sheet.CreateRow(ii + 1) as HSSFRow;

                            var objCell = rowObj.GetCell(k) as HSSFCell;
                            if (objCell == null)
                                objCell = rowObj.CreateCell(k) as HSSFCell;
                            objCell.SetCellValue(dataRow[k].ToString());
                            objCell.CellStyle = cellStyle;
                        }
                    }
                }
                using (FileStream fileStream = new FileStream(excelPath, FileMode.Create))
                {
                    hssfworkbook.Write(fileStream);
                    fileStream.Close();
                }
                // Backslashes are turned into forward slashes in the returned path; the file
                // itself is already written.
                return excelPath.Replace("\\", "/");
            }
            catch (Exception)
            {
                return "";
            }
        }

        /// <summary>
        /// Convenience overload: loads the project's GIS rows and delegates to the DataTable
        /// overload.
        /// </summary>
        public static List<Gather2GisData> CreateExportData(string pojNo, CoorTransConfig config, string userId = "")
        {
            DataTable dtGisDatas = ProjectQueryOper.GetProjectGisDataDt(pojNo);
            return CreateExportData(dtGisDatas, config, userId);
        }

        /// <summary>
        /// Turns GIS rows into one Gather2GisData per layer with headers and string rows kept in
        /// the same column order. Headers are configured or attribute fields, then coordinate
        /// columns, then 解状态, 上点号, 本点号 and 组分类型 as applicable. Returns an empty list for null or
        /// empty input.
        /// </summary>
        public static List<Gather2GisData> CreateExportData(DataTable gisDatas, CoorTransConfig config,
                                                            string userId = "")
        {
                List<Gather2GisData> returnList = new List<Gather2GisData>();
                // An empty list, not null, is returned so callers can iterate without a check.
                if (gisDatas == null || gisDatas.Rows.Count == 0)
                {
                    return returnList;
                }
                List<string> allLayerName = new List<string>();
                // Layer names are collected in first-seen order, which fixes the order of sheets
                // and CSV files.
                foreach (DataRow row in gisDatas.Rows)
                {
                    string layerName = DBTool.ToString(row["LayerName"]);
                    if (!allLayerName.Contains(layerName))
                    {
                        allLayerName.Add(layerName);
                    }
                }
                // H is the elevation correction (高程修正h) from the parameter config; without a
                // config it stays 0 and elevations are exported as stored.
                double H = 0;
                if (config != null && config.targetProjectInfo!=null )
                {
                    H = config.targetProjectInfo.DZ;
                }
                // Layer configs for the user decide which attribute fields each layer exports.
                List<LayerConfig> configs = ProjectSettingOper.GetLayerConfigs(userId).getMe;
                string dotPublicField = WorkFlowSupport.getDataDictValue("点图层共有字段");
                foreach (var layerName in allLayerName)
                {
                    // DataTable.Select filter; the layer name is placed inside the quotes as is.
                    DataRow[] geoms = gisDatas.Select("LayerName='" + layerName + "'");
                    if (geoms == null || geoms.Length == 0)
                    {
                        continue;
                    }
                    List<long> listIDs = new List<long>();
                    List<string> fieldNames = new List<string>();
                    List<List<string>> dataValues = new List<List<string>>();
                    List<string> actualUsedFields = new List<string>();
                    // Despite the name, the last row of the layer is the template: its GeomType
                    // and NewAtt decide the headers for every row in the layer.
                    DataRow firstRow = geoms[geoms.Length - 1];
                    string geomType = DBTool.ToString(firstRow["GeomType"]);
                    // The dictionary value for 点图层共有字段 lists point-layer fields (comma separated)
                    // placed first for 管点 layers; those fields are matched against each row's
                    // attributes like any other.
                    if (!string.IsNullOrWhiteSpace(dotPublicField) && geomType == "管点")
                    {
                        var dotPublicFields = dotPublicField.Split(',');
                        actualUsedFields.AddRange(dotPublicFields);
                        fieldNames.AddRange(dotPublicFields);
                    }
                    string att = DBTool.ToString(firstRow["NewAtt"]);
                    string[] atts = ToolMethod.SplitGISStr(att);

                    // A non-empty 字段集 in the layer config replaces the template row's own
                    // attribute keys, so every row gets the same configured columns.
                    var objConfig = configs.Find(item => item.GIS图层 == layerName);
                    if (objConfig != null
                        && !string.IsNullOrWhiteSpace(objConfig.字段集.Trim(',')))
                    {
                        atts = objConfig.字段集.Trim(',').Split(',');
                    }
                    // These names are produced by the fixed columns and tail fields appended
                    // below, so they are excluded from the attribute columns to avoid duplicates.
                    string defalutFields = "本点号,上点号,组分类型,解状态,横坐标,纵坐标,高程,经度,纬度";
                    foreach (string s in atts)
                    {
                        string sField = s.Split(':')[0];
                        // Only exact matches against the comma-separated list are skipped. These
                        // names are skipped because the fixed columns below supply them.
                        if (defalutFields.Split(',').Contains(sField))
                        {
                            continue;
                        }
                        // actualUsedFields mirrors the attribute part of fieldNames and drives the
                        // per-row lookup, while fieldNames also gets the fixed columns.
                        actualUsedFields.Add(sField);
                        fieldNames.Add(sField);
                    }
                    // Points get one coordinate pair; lines get start and end pairs.
                    if (geomType == "管点")
                    {
                        fieldNames.Add("横坐标");
                        fieldNames.Add("纵坐标");
                    }
                    else
                    {
                        fieldNames.Add("起点坐标");
                        fieldNames.Add("终点坐标");
                    }
                    if (geomType == "管点")
                    {
                        fieldNames.Add("经度");
                        fieldNames.Add("纬度");
                    }
                    else
                    {
                        fieldNames.Add("起点经度");
                        fieldNames.Add("起点纬度");
                        fieldNames.Add("终点经度");
                        fieldNames.Add("终点纬度");
                    }
                    if (geomType == "管点")
                    {
                        fieldNames.Add("高程");
                    }
                    else
                    {
                        fieldNames.Add("起点高程");
                        fieldNames.Add("终点高程");
                    }
                    // The four tail fields are appended only when absent; the row-building code
                    // later checks their exact positions from the end so values line up.
                    if (!fieldNames.Contains("解状态") && geomType == "管点")
                    {
                        fieldNames.Add("解状态");
                    }
                    if (!fieldNames.Contains("上点号") && geomType == "管线")
                    {
                        fieldNames.Add("上点号");
                    }
                    if (!fieldNames.Contains("本点号"))
                    {
                        fieldNames.Add("本点号");
                    }
                    if (!fieldNames.Contains("组分类型"))
                    {
                        fieldNames.Add("组分类型");
                    }
                    // Each row of the layer becomes one data row; its ID goes to listIDs at the
                    // same index.
                    foreach (DataRow row in geoms)
                    {
                        long geomID = long.Parse(DBTool.ToString(row["ID"]));
                        var geotType = DBTool.ToString(row["GeomType"]);
                        string geom = DBTool.ToString(row["NewGeom"]);
                        string gps = DBTool.ToString(row["经纬度"]);
                        string pojno = DBTool.ToString(row["事件编号"]);
                        att = DBTool.ToString(row["NewAtt"]);
                        var newProvider = DBTool.ToString(row["NewGeomProvider"]);
                        // Attributes are split into key:value parts by ToolMethod.SplitGISStr.
                        string[] attParts = ToolMethod.SplitGISStr(att);
                        List<string> rowValues = new List<string>();
                        Dictionary<string, string> keyValues = new Dictionary<string, string>();

                        foreach (string attKpart in attParts)
                        {
                            var kvPart = attKpart.Split(':');
                            // Only parts splitting into exactly two pieces are used, so a value
                            // containing ':' or a key without ':' is dropped.
                            if (kvPart.Length == 2)
                            {
                                var key = kvPart[0];
                                var value = kvPart[1];
                                // An empty 管长 value is replaced by the length computed from the
                                // row's GPS string, rounded to 2 decimals.
                                if (key == "管长" && string.IsNullOrWhiteSpace(value))
                                {
                                    value =
                                        DBTool.ToString(Math.Round(Tools.CalLineDisByGps(gps), 2));
                                }

                                // A key repeated in the attribute string keeps its last value.
                                if (keyValues.ContainsKey(key))
                                {
                                    keyValues[key] = value;
                                }
                                else
                                {
                                    keyValues.Add(key, value);
                                }
                            }
                        }

                        // Values are emitted in header order; a missing field gives "", except 管长,
                        // which is computed from GPS.
                        foreach (string usedField in actualUsedFields)
                        {
                            if (keyValues.ContainsKey(usedField))
                            {
                                rowValues.Add(keyValues[usedField]);
                            }
                            else
                            {
                                // Computed here too so a 管长 column is filled even when the
                                // attribute string lacks the key entirely.
                                if (usedField == "管长")
                                {
                                    var lineLength = DBTool.ToString(Math.Round(Tools.CalLineDisByGps(gps), 2));
                                    rowValues.Add(lineLength);
                                }
                                else
                                {
                                    rowValues.Add("");
                                }
                            }
                        }

                        //X , Y
                        string localGeomPoint = GetLocalGeomStr(config,geotType, geom, gps);
                        // Layout for points: GetLocalGeomStr returns "first,second"; the first
                        // part goes under 横坐标, the second under 纵坐标.
                        if (geomType == "管点")
                        {
                            string X = "";
                            string Y = "";
                            var pointParts = localGeomPoint.Split(',');
                            // Anything other than exactly two parts (including an empty string)
                            // leaves both coordinates blank.
                            if (pointParts.Length == 2)
                            {
                                X = pointParts[0];
                                Y = pointParts[1];
                            }
                            rowValues.Add(X);
                            rowValues.Add(Y);
                        }
                        else
                        {
                            //Start,End
                            string start = "";
                            string end = "";
                            // Line geometry is "start|end"; each side is kept as its whole
                            // comma-separated text.
                            var parts = localGeomPoint.Split('|');
                            if (parts.Length == 2)
                            {
                                start = parts[0];
                                end = parts[1];
                            }
                            rowValues.Add(start);
                            rowValues.Add(end);
                        }
                        // Longitude and latitude columns come from the raw GPS string, not the
                        // transformed geometry.
                        if (geomType == "管点")
                        {
                            string lon = "";
                            string lat = "";
                            // GPS points are comma-separated with exactly three parts (the third
                            // is elevation); any other shape leaves the values blank.
                            var pointParts = gps.Split(',');
                            if (pointParts.Length == 3)
                            {
                                lon = pointParts[0];
                                lat = pointParts[1];
                            }
                            rowValues.Add(lat);
                            rowValues.Add(lon);
                        }
                        else
                        {
                            string start_lon = "";
                            string start_lat = "";
                            string end_lon = "";
                            string end_lat = "";
                            // Line GPS is "p1|p2" with each side holding three comma parts; either
                            // side failing that shape leaves only that side blank.
                            var parts = gps.Split('|');
                            if (parts.Length == 2)
                            {
                                var pointParts = parts[0].Split(',');
                                if (pointParts.Length == 3)
                                {
                                    start_lon = pointParts[0];
                                    start_lat = pointParts[1];
                                }
                                var pointPart2 = parts[1].Split(',');
                                if (pointPart2.Length == 3)
                                {
                                    end_lon = pointPart2[0];
                                    end_lat = pointPart2[1];
                                }
                            }
                            rowValues.Add(start_lat);
                            rowValues.Add(start_lon);
                            rowValues.Add(end_lat);
                            rowValues.Add(end_lon);
                        }
                        // Elevation is the third GPS part plus H, e.g. stored 12.5 with 高程修正h 0.3
                        // gives 12.8.
                        if (geomType == "管点")
                        {
                            string H_lon = "";
                            var pointParts = gps.Split(',');
                            if (pointParts.Length == 3)
                            {
                                H_lon = pointParts[2];
                            }
                            //考虑高程修正对于最终结果的影响
                            H_lon = DBTool.ToString(DBTool.ToDouble(H_lon) + H);
                            // DBTool.ToString of a double stores the sum as text in the same list
                            // as the other columns.
                            rowValues.Add(H_lon);
                        }
                        else
                        {
                            string start_H_lon = "";
                            string end_H_lon = "";
                            var parts = gps.Split('|');
                            if (parts.Length == 2)
                            {
                                var pointParts = parts[0].Split(',');
                                if (pointParts.Length == 3)
                                {
                                    start_H_lon = pointParts[2];
                                }
                                var pointPart2 = parts[1].Split(',');
                                if (pointPart2.Length == 3)
                                {
                                    end_H_lon = pointPart2[2];
                                }
                            }
                            // The same correction H is added to both ends of a line.
                            start_H_lon = DBTool.ToString(DBTool.ToDouble(start_H_lon) + H);
                            end_H_lon = DBTool.ToString(DBTool.ToDouble(end_H_lon) + H);
                            rowValues.Add(start_H_lon);
                            rowValues.Add(end_H_lon);
                        }

                        //要求解状态必须是最后一列为管点
                        if (fieldNames.Count - 3 > 0 && fieldNames[fieldNames.Count - 3] == "解状态" && geomType == "管点")
                        {
                            // 解状态 is filled from the row's NewGeomProvider column when it sits
                            // third from the end of the point headers.
                            rowValues.Add(newProvider);
                        }

                        //特殊字段上点号,起点=[本点号]-1
                        var pojnos = pojno.Split('-');
                        // The 事件编号 value is split on '-': for "A-B" the 上点号 column gets "B", and a
                        // value without exactly one '-' gives "".
                        if (fieldNames.Count - 3 > 0 && fieldNames[fieldNames.Count - 3] == "上点号" && geomType == "管线")
                        {
                            rowValues.Add(pojnos.Length == 2 ? pojnos[1] : "");
                        }


                        // 本点号 gets the part before the first '-', or the whole value when there is
                        // none.
                        if (fieldNames.Count - 2 > 0 && fieldNames[fieldNames.Count - 2] == "本点号")
                        {
                            rowValues.Add(pojnos[0]);
                        }
                        // 组分类型 is always the layer name.
                        if (fieldNames.Count - 1 > 0 && fieldNames[fieldNames.Count - 1] == "组分类型")
                        {
                            rowValues.Add(layerName);
                        }
                        dataValues.Add(rowValues);
                        listIDs.Add(geomID);
                    }

                    // headList and dataList are kept together so column i of every row belongs to
                    // header i.
                    Gather2GisData obj = new Gather2GisData();
                    obj.layerName = layerName;
                    obj.headList = fieldNames;
                    obj.dataList = dataValues;
                    obj.IDList = listIDs;
                    obj.geomType = geomType;
                    // The update flag comes from the same template row as the headers.
                    obj.IsUpdate = DBTool.ToInt(firstRow["IsUpdate"]);
                    returnList.Add(obj);
                }
                return returnList;
        }

        /// <summary>
        /// Builds export data for one project and writes it as per-layer CSV files, returning their
        /// paths.
        /// </summary>
        public static List<string> DownCSV(string pojNo, CoorTransConfig config, string userId = "")
        {
            List<Gather2GisData> list = CreateExportData(pojNo, config, userId);
            return Export2CSV(list);
        }

        /// <summary>
        /// Creates a unique GUID folder under the Excel export area; returns "" if creation throws,
        /// never null.
        /// </summary>
        private static string CreateExcelPath()
        {
            try
            {
                string pathGuidName = Guid.NewGuid().ToString();
                string urlEntry = "\\DownLoadFiles\\ExportExcel\\云采集\\" + pathGuidName;
                string filePath = AppHome.CityTemp + urlEntry;
                if (!Directory.Exists(filePath))
                {
                    Directory.CreateDirectory(filePath);
                }
                return filePath;
            }
            catch
            {
                return "";
            }
        }




        /// <summary>
        /// Writes the project's workbook (named by project number) into parentPath and, unless
        /// noFile is set, copies the referenced media files beside it.
        /// </summary>
        public static void CreatExcelForDownExcel(string parentPath, string pojNo, CoorTransConfig config, string pojName,
                                                  string userId = "", bool noFile = false)
        {
            List<List<string>> rows = new List<List<string>>();
            List<List<List<string>>> dataRows = new List<List<List<string>>>();
            List<string> sheets = new List<string>();
            List<Gather2GisData> list = CreateExportData(pojNo, config, userId);
            // The Excel path returned by Export2Excel is not needed because the whole folder is
            // later zipped.
            Export2Excel(pojNo, list, parentPath);
            // Media files are resolved from the same export data, so only media referenced by
            // exported rows are copied.
            if (!noFile)
            {
                List<string> mulFiles = GetAllMulMediaFullPath(list);
                CopyMulFiles2Dir(mulFiles, parentPath);
            }
        }

        /// <summary>
        /// Builds the workbook and media in a new GUID folder, zips that folder, and streams the
        /// zip named after the project name; null if the folder cannot be created.
        /// </summary>
        public static Stream DownExcel(string pojNo, CoorTransConfig config, string pojName, string userId = "", bool noFile = false)
        {
            string filePath = CreateExcelPath();
            if (string.IsNullOrWhiteSpace(filePath))
            {
                return null;
            }

            // Must complete before zipping, since the zip captures whatever the folder holds at
            // that moment.
            CreatExcelForDownExcel(filePath, pojNo, config, pojName, userId, noFile);

            // ZipOper.DirectoryToZip compresses the folder and returns the path of the zip file,
            // which is then read back.
            string zipFile = new Robot.ZipOper().DirectoryToZip(filePath + @"\", filePath + @"\", "");
            string strContentType = "application/octet-stream";
            string extension = ".zip";
            // The zip is read fully into memory before the response headers are set.
            Stream stream = file2stream(zipFile);
            string downFileName = pojName + extension;
            // As in DownImportTpl, only Chrome user agents get an explicit encoded attachment file
            // name.
            if (WebOperationContext.Current.IncomingRequest != null && !string.IsNullOrEmpty(WebOperationContext.Current.IncomingRequest.UserAgent))
            {
                if (WebOperationContext.Current.IncomingRequest.UserAgent.IndexOf("Chrome", StringComparison.OrdinalIgnoreCase) >= 0)
                    WebOperationContext.Current.OutgoingResponse.Headers.Add("Content-Disposition",
                        "attachment; filename=" + Uri.EscapeDataString(Path.GetFileNameWithoutExtension(downFileName) + extension));
            }
            WebOperationContext.Current.OutgoingResponse.ContentType = strContentType;
            WebOperationContext.Current.OutgoingResponse.ContentLength = stream.Length;
            stream.Seek(0, SeekOrigin.Begin);
            return stream;
        }

        /// <summary>
        /// Copies media into parentPath flattened to bare file names; the first file with a given
        /// name wins and later ones are skipped.
        /// </summary>
        private static void CopyMulFiles2Dir(List<string> localFiles, string parentPath)
        {
            foreach (var mulFile in localFiles)
            {
                var fileName = Path.GetFileName(mulFile);
                // Checking existence first means two sources with the same file name never
                // overwrite each other.
                if (File.Exists(parentPath + "\\" + fileName))
                {
                    continue;
                }
                File.Copy(mulFile, parentPath + "\\" + fileName, true);
            }
        }

        /// <summary>
        /// Collects the absolute paths of media files referenced by any exported row, without
        /// duplicates, in first-seen order.
        /// </summary>
        private static List<string> GetAllMulMediaFullPath(List<Gather2GisData> list)
        {
            List<string> mulFiles = new List<string>();

            Dictionary<string, List<string>> layerMulMediaFieldDic = Tools.LoadLayerMulMediaFieldDic();
            // Relative media paths from the rows are appended to this upload root under the
            // application base directory.
            string UploadFilePath = AppHome.BaseDirectory + @"\BufFile\OutFiles\UpLoadFiles\";
            foreach (var gData in list)
            {
                string layerName = gData.layerName;
                List<string> headList = gData.headList;
                List<List<string>> dataList = gData.dataList;
                foreach (var dataRow in dataList)
                {
                    // Tools.GetMulMediaRelatePath picks media paths out of a row using the layer
                    // name and headers; null or empty means the row has none.
                    var mulMediaList = Tools.GetMulMediaRelatePath(layerName, headList, dataRow);
                    if (mulMediaList == null || mulMediaList.Count == 0)
                    {
                        continue;
                    }
                    else
                    {
                        foreach (var relaPath in mulMediaList)
                        {
                            if (!mulFiles.Contains(UploadFilePath + relaPath))
                            {
                                mulFiles.Add(UploadFilePath + relaPath);
                            }
                        }
                    }
                }
            }
            return mulFiles;
        }

        /// <summary>
        /// Splits a "a,b,c" GPS string: B takes the first part and L the second.
        /// </summary>
        private static void GetPointGPSBL(string gps, out double B, out double L)
        {
            string sLon = "";
            string sLat = "";
            string[] parts = gps.Split(',');
            if (parts.Length == 3)
            {
                sLon = parts[0];
                sLat = parts[1];
            }
            // TryParse leaves 0 on failure, so a malformed or two-part GPS string gives B = 0 and
            // L = 0 instead of an exception.
            double.TryParse(sLon, out B);
            double.TryParse(sLat, out L);
        }

        /// <summary>
        /// Reads a whole file into a MemoryStream; FileShare.ReadWrite lets it open files another
        /// process still has open.
        /// </summary>
        public static Stream file2stream(string fileName)
        {
            using (FileStream fs = new FileStream(fileName, FileMode.Open, FileAccess.Read,FileShare.ReadWrite))
            {
                // The buffer is sized to the whole file, so memory use equals file size.
                byte[] bytes = new byte[fs.Length];
                fs.Read(bytes, 0, bytes.Length);
                fs.Close();
                return new MemoryStream(bytes);
            }
        }

        /// <summary>
        /// Asks the GIS server to produce a SHP/DWG/DXF export and writes it to filePath\name plus
        /// .zip (type 5) or .dwg; returns true only when at least 10 bytes of file content arrived.
        /// </summary>
        public static bool CreateShpOrCAD(string pojNo, CoorTransConfig config, short type, string pojName,
                                          string filePath = "", string name = "")
        {
            // The map service is looked up by the MapServerName appSetting; an unknown name
            // returns false.
            string mapServerName = System.Configuration.ConfigurationManager.AppSettings["MapServerName"];
            CityServer.DataTypes.MapServiceInfo mapInfo =
                CityServer.Lawer.GISServerK9.supportClasses.GISServerK9ClientUtils.GetMapServiceInfoByName(mapServerName);
            if (mapInfo == null)
            {
                return false;
            }
            CityServer.Lawer.GISServerK9.supportClasses.PwOutProfessionalOpr pwOut = CreatePWOutPutOpr(config, mapInfo, pojNo, type);
            if (pwOut == null)
            {
                return false;
            }
            CityServer.Lawer.GISServerK9.GISPojClipOutOperClient pwOutClient =
                new CityServer.Lawer.GISServerK9.GISPojClipOutOperClient(mapInfo.GetGISServerIP(), mapInfo.GetGISServerPort(), CityServer.Common.supportClasses.ClientInfo.GetClientIP());
            // MapOutPut returns one byte array: an XML header fragment, a '#' separator, then the
            // raw file bytes.
            byte[] result = pwOutClient.MapOutPut(pwOut);
            if (result == null)
            {
                return false;
            }

            int fileLength = 0;
            int pos = 0;
            int len = 0;
            int zFlg = -1;
            string sName = string.Empty;
            byte[] fileBytes = null;

            // Finds the first '#'; everything before it is treated as the header.
            while (pos < result.Length)
            {
                if (result[pos] == '#')
                {
                    break;
                }
                pos++;
            }

            try
            {
                // The header is decoded with the system default encoding and wrapped in a
                // synthetic root so several sibling nodes parse as one document.
                byte[] xmlHead = new byte[pos];
                System.Array.Copy(result, 0, xmlHead, 0, pos);

                string sXMlHead = System.Text.Encoding.Default.GetString(xmlHead);
                // Values are read from the children of the first element under that root: Name,
                // Len and ZFlg.
                sXMlHead = "<?xml version=\"1.0\" standalone=\"yes\"?><xmlDocument>" + sXMlHead + "</xmlDocument>";

                System.Xml.XmlDocument xmlDoc = new System.Xml.XmlDocument();
                xmlDoc.LoadXml(sXMlHead);

                System.Xml.XmlNode objRoot = xmlDoc.SelectSingleNode("/xmlDocument");
                System.Xml.XmlNode objChild = objRoot.FirstChild;

                // Unknown node names are ignored, and a non-integer Len or ZFlg throws and leads
                // to the failure path.
                foreach (System.Xml.XmlNode objNode in objChild.ChildNodes)
                {
                    if (objNode.LocalName == "Name")
                    {
                        sName = objNode.InnerText;
                    }
                    else if (objNode.LocalName == "Len")
                    {
                        len = int.Parse(objNode.InnerText);
                    }
                    else if (objNode.LocalName == "ZFlg")
                    {
                        zFlg = int.Parse(objNode.InnerText);
                    }
                }
                // File bytes are taken only when Len is positive, and then run from just after '#'
                // to the end of the reply.
                if (len > 0)
                {
                    pos += 1;
                    fileLength = result.Length - pos;
                    fileBytes = new byte[fileLength];
                    System.Array.Copy(result, pos, fileBytes, 0, fileLength);
                }
                // Type 4 (dxf) is written with the .dwg suffix as well.
                string suffixName = type == 5 ? ".zip" : ".dwg";
                FileStream fs = new FileStream(filePath + "\\" + name + suffixName, FileMode.Create);
                fs.Write(fileBytes, 0, (int)fileBytes.Length);
                fs.Flush();
                fs.Close();
            }
            catch (Exception ex)
            {
                System.Diagnostics.Debug.WriteLine(ex.Message);
                return false;
            }

            // Fewer than 10 bytes counts as failure even though the file has already been written.
            if (fileBytes == null || fileBytes.Length < 10)
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Same request and reply parsing as CreateShpOrCAD, but the file bytes are returned as an
        /// HTTP download named by project number instead of being saved to disk.
        /// </summary>
        public static Stream DownShpOrCAD(string pojNo, CoorTransConfig config, short type, string pojName)
        {
            string mapServerName = System.Configuration.ConfigurationManager.AppSettings["MapServerName"];
            CityServer.DataTypes.MapServiceInfo mapInfo =
                CityServer.Lawer.GISServerK9.supportClasses.GISServerK9ClientUtils.GetMapServiceInfoByName(mapServerName);
            if (mapInfo == null)
            {
                return null;
            }
            
            CityServer.Lawer.GISServerK9.supportClasses.PwOutProfessionalOpr pwOut = CreatePWOutPutOpr(config, mapInfo, pojNo, type);
            if (pwOut == null)
            {
                return null;
            }
            CityServer.Lawer.GISServerK9.GISPojClipOutOperClient pwOutClient =
                new CityServer.Lawer.GISServerK9.GISPojClipOutOperClient(mapInfo.GetGISServerIP(), mapInfo.GetGISServerPort(), CityServer.Common.supportClasses.ClientInfo.GetClientIP());
            byte[] result = pwOutClient.MapOutPut(pwOut);
            if (result == null)
            {
                return null;
            }

            int fileLength = 0;
            int pos = 0;
            int len = 0;
            int zFlg = -1;
            string sName = string.Empty;
            byte[] fileBytes = null;

            // The reply layout is header, '#', file bytes, parsed the same way as in
            // CreateShpOrCAD.
            while (pos < result.Length)
            {
                if (result[pos] == '#')
                {
                    break;
                }
                pos++;
            }

            try
            {
                byte[] xmlHead = new byte[pos];
                System.Array.Copy(result, 0, xmlHead, 0, pos);

                string sXMlHead = System.Text.Encoding.Default.GetString(xmlHead);
                sXMlHead = "<?xml version=\"1.0\" standalone=\"yes\"?><xmlDocument>" + sXMlHead + "</xmlDocument>";

                System.Xml.XmlDocument xmlDoc = new System.Xml.XmlDocument();
                xmlDoc.LoadXml(sXMlHead);

                System.Xml.XmlNode objRoot = xmlDoc.SelectSingleNode("/xmlDocument");
                System.Xml.XmlNode objChild = objRoot.FirstChild;

                foreach (System.Xml.XmlNode objNode in objChild.ChildNodes)
                {
                    if (objNode.LocalName == "Name")
                    {
                        sName = objNode.InnerText;
                    }
                    else if (objNode.LocalName == "Len")
                    {
                        len = int.Parse(objNode.InnerText);
                    }
                    else if (objNode.LocalName == "ZFlg")
                    {
                        zFlg = int.Parse(objNode.InnerText);
                    }
                }
                if (len > 0)
                {
                    pos += 1;
                    fileLength = result.Length - pos;
                    fileBytes = new byte[fileLength];
                    System.Array.Copy(result, pos, fileBytes, 0, fileLength);
                }
            }
            catch (Exception ex)
            {
                System.Diagnostics.Debug.WriteLine(ex.Message);
                return null;
            }

            // Null or very short content (under 10 bytes) is treated as a failed export and
            // returns null.
            if (fileBytes == null || fileBytes.Length < 10)
            {
                return null;
            }
            string strContentType = "application/octet-stream";
            // Only shp (5) becomes .zip; dwg and dxf both download with .dwg.
            string extension = type == 5 ? ".zip" : ".dwg";
            Stream stream = new MemoryStream(fileBytes);
            string downFileName = pojNo + extension;
            // The file name here is the project number and is not percent-encoded, unlike the
            // Excel download.
            if (WebOperationContext.Current.IncomingRequest != null && !string.IsNullOrEmpty(WebOperationContext.Current.IncomingRequest.UserAgent))
            {
                if (WebOperationContext.Current.IncomingRequest.UserAgent.IndexOf("Chrome", StringComparison.OrdinalIgnoreCase) >= 0)
                    WebOperationContext.Current.OutgoingResponse.Headers.Add("Content-Disposition",
                        "attachment; filename=" + downFileName);
            }
            WebOperationContext.Current.OutgoingResponse.ContentType = strContentType;
            WebOperationContext.Current.OutgoingResponse.ContentLength = stream.Length;
            stream.Seek(0, SeekOrigin.Begin);
            return stream;
        }

        /// <summary>
        /// Returns the geometry string to export: the stored local geometry when no config is
        /// given, otherwise coordinates projected from the GPS string.
        /// </summary>
        public static string GetLocalGeomStr(CoorTransConfig config, string type,string localGeom,
            string gps)
        {
            // Without a config the NewGeom text is returned unchanged, so its format is whatever
            // the database holds.
            if (config == null)
            {
                return localGeom;
            }
            // For a 管点 a single GPS point is projected; every other type is treated as a two-point
            // line.
            if (type == "管点")
            {
                string sLon = "";
                string sLat = "";
                if (!string.IsNullOrWhiteSpace(gps))
                {
                    Double newX = 0;
                    Double newY = 0;
                    Double dpB = 0;
                    Double dpL = 0;
                    GetPointGPSBL(gps, out dpB, out dpL);
                    CoorTransForward(config, dpB, dpL, out newX, out newY);

                    sLon = newX.ToString();
                    sLat = newY.ToString();
                }
                
                // The point result is "Y,X" (newY first); an empty GPS string gives ",".
                return sLat + "," + sLon;
            }

            string sLon1 = "";
            string sLon2 = "";
            if (!string.IsNullOrWhiteSpace(gps))
            {
                // Line GPS must split into exactly two points on '|'; otherwise the result is just
                // "|".
                var arrParys = gps.Split('|');
                if (arrParys.Length == 2)
                {
                    Double newX1 = 0;
                    Double newY1 = 0;
                    Double dpB1 = 0;
                    Double dpL1 = 0;
                    GetPointGPSBL(arrParys[0], out dpB1, out dpL1);
                    CoorTransForward(config, dpB1, dpL1, out newX1, out newY1);
                    // Each end is also written as "Y,X", matching the point format.
                    sLon1 = (newY1) + "," + (newX1);
                    //end
                    Double newX2 = 0;
                    Double newY2 = 0;
                    Double dpB2 = 0;
                    Double dpL2 = 0;
                    GetPointGPSBL(arrParys[1], out dpB2, out dpL2);
                    CoorTransForward(config, dpB2, dpL2, out newX2, out newY2);
                    sLon2 = (newY2) + "," + (newX2);
                }
            }
            return sLon1 + "|" + sLon2;
        }

        /// <summary>
        /// Packs all GIS rows of a project into one server request: one PwProLayerOpr per layer
        /// with its geometry type, record count and a ';'-joined record string; null when the
        /// project has no rows.
        /// </summary>
        private static CityServer.Lawer.GISServerK9.supportClasses.PwOutProfessionalOpr CreatePWOutPutOpr(CoorTransConfig config,
                                                                                         CityServer.DataTypes.
                                                                                             MapServiceInfo mapInfo,
                                                                                         string pojNo, short nType)
        {
            CityServer.Lawer.GISServerK9.supportClasses.PwOutProfessionalOpr serialOper =
                new CityServer.Lawer.GISServerK9.supportClasses.PwOutProfessionalOpr();
            DataTable table1 = ProjectQueryOper.GetProjectGisDataDt(pojNo);
            if (table1 == null || table1.Rows.Count == 0)
            {
                return null;
            }

            // Rows are grouped by layer name before serialising, so each layer is sent once with
            // all its records.
            Dictionary<string, List<DataRow>> layerNameRows = new Dictionary<string, List<DataRow>>();
            foreach (DataRow row in table1.Rows)
            {
                string layerName = DBTool.ToString(row["LayerName"]);
                if (!layerNameRows.ContainsKey(layerName))
                {
                    layerNameRows.Add(layerName, new List<DataRow>());
                }
                layerNameRows[layerName].Add(row);
            }
            foreach (string layerName in layerNameRows.Keys)
            {
                CityServer.Lawer.GISServerK9.supportClasses.PwProLayerOpr pwLayerInfo = new CityServer.Lawer.GISServerK9.supportClasses.PwProLayerOpr();
                List<DataRow> layerRows = layerNameRows[layerName];
                //首先处理第一个DataRow
                DataRow firstRow = layerRows[0];
                // The first row of a group sets the layer's geometry type: 1 for 管点, 2 for
                // anything else.
                short nGeomType = (short) (DBTool.ToString(firstRow["GeomType"]) == "管点" ? 1 : 2);
                string strLayerName = DBTool.ToString(firstRow["LayerName"]);
                long rcdNum = layerRows.Count;
                pwLayerInfo.nGeomType = nGeomType;
                pwLayerInfo.strLayerName = strLayerName;
                pwLayerInfo.rcdNum = rcdNum;
                List<string> strRecords = new List<string>();

                foreach (DataRow row1 in layerRows)
                {
                    // Separators are remapped for the server format: "管径:100,材质:PE" becomes
                    // "管径,100|材质,PE", and '@' is blanked because it separates geometry from
                    // attributes.
                    string newAtt = DBTool.ToString(row1["NewAtt"]).Replace(',', '|').Replace(':', ',').Replace('@', ' ');
                        //替换分隔符
                    string newGeom = DBTool.ToString(row1["NewGeom"]);
                    var newGps = DBTool.ToString(row1["经纬度"]);
                    var geomType = DBTool.ToString(row1["GeomType"]);
                    newGeom = GetLocalGeomStr(config, geomType, newGeom, newGps);
                    var strRecordExp = newGeom + "@" + newAtt;
                    // ';' is blanked inside a record because ';' separates records in strInfo.
                    strRecords.Add(strRecordExp.Replace(';', ' '));
                }
                // rcdNum was set from the row count above, matching the number of ';'-joined
                // records.
                pwLayerInfo.strInfo = String.Join(";", strRecords);

                serialOper.dataLst.Add(pwLayerInfo);
            }
            serialOper.nType = nType;
            serialOper.count = layerNameRows.Keys.Count;
            serialOper.mapName = mapInfo.mapName;
            return serialOper;
        }

        /// <summary>
        /// Builds a four-parameter transformation config from the ledger row named paramName;
        /// returns null unless exactly one non-deleted row matches.
        /// </summary>
        private static CoorTransConfig CreateCoorTransConfig(string paramName)
        {
            CoorTransConfig config = new CoorTransConfig();

            string sql = @"select * from [CIV_PATROL_ATT_转换参数管理台账]
                            where [转换参数名称]='" + paramName.Replace("'", "''") + "' and (是否删除=0 or 是否删除 is null)";

            DataTable dt = DataBaseHelper.ExecuteDataTable(sql);
            // Zero rows and duplicate names are both rejected, so an ambiguous name cannot pick an
            // arbitrary row.
            if (dt == null || dt.Rows.Count != 1)
            {
                return null;
            }
            DataRow row = dt.Rows[0];
            FourParam param = new FourParam();
            CityServer.Lawer.CivCoorTrans.supportClasses.ProjectInfo infoFrom = new CityServer.Lawer.CivCoorTrans.supportClasses.ProjectInfo();
            CityServer.Lawer.CivCoorTrans.supportClasses.ProjectInfo infoTo = new CityServer.Lawer.CivCoorTrans.supportClasses.ProjectInfo();

            // 投影参数 is stored in degrees; CoorTransForward converts it to radians as the central
            // meridian L0.
            infoFrom.L0 = DBTool.ToDouble(row["投影参数"]);
            infoFrom.EllipsoidType = DBTool.ToString(row["源椭球体系"]);
            //取消东 北移的参数
            infoTo.DX = 0;
            infoTo.DY = 0;
            // DZ carries the elevation correction that CreateExportData adds to every exported
            // height.
            infoTo.DZ = DBTool.ToDouble(row["高程修正h"]);
            param.DX = DBTool.ToDouble(row["北平移"]);
            param.DY = DBTool.ToDouble(row["东平移"]);
            double t = DBTool.ToDouble(row["旋转角"]);
            // The rotation angle is stored in arc-seconds: 36 seconds is 0.01 degrees, about
            // 0.0001745 radians.
            param.T = t / 3600.0 * Math.PI / 180.0;
            param.K = DBTool.ToDouble(row["比例因子"]);
            param.paramType = "civTypeFourParam";

            config.sourceProjectInfo = infoFrom;
            config.targetProjectInfo = infoTo;
            config.transParam = param;
            return config;
        }

        /// <summary>
        /// Projects a GPS point to local plane coordinates: degrees to radians, Gauss forward
        /// projection on the configured ellipsoid, then the four-parameter transform, then the
        /// target offsets.
        /// </summary>
        private static void CoorTransForward(CoorTransConfig coorTransConfig, double B, double L, out double X, out double Y)
        {
            // Inputs arrive in degrees (30 becomes about 0.5236 radians) because the projection
            // routines work in radians.
            B = B * Math.PI / 180;
            L = L * Math.PI / 180;
            double sourceX;
            double sourceY;
            var L0 = coorTransConfig.sourceProjectInfo.L0 * Math.PI / 180;
            Ellipsoid sElipesoid = Ellipsoid.GetEllipsoid(coorTransConfig.sourceProjectInfo.EllipsoidType);
            // sourceX and sourceY are the projected plane coordinates before the four-parameter
            // adjustment.
            CoorTransUtils.GaussProjectForward(sElipesoid, B, L, L0, out sourceX, out sourceY);

            // transParam is cast to FourParam; CreateCoorTransConfig always stores a FourParam
            // there.
            CoorTransUtils.FourParamTrans(coorTransConfig.transParam as FourParam, sourceX, sourceY, out X, out Y);

            // CreateCoorTransConfig sets these offsets to 0, so for configs built here this step
            // leaves X and Y unchanged.
            X = X + coorTransConfig.targetProjectInfo.DX;
            Y = Y + coorTransConfig.targetProjectInfo.DY;
        }

        /// <summary>
        /// Batch export of several projects into one timestamped zip in a new GUID folder; returns
        /// the zip path with the application's grandparent folder stripped, or null on bad
        /// parameters, an empty list or folder failure.
        /// </summary>
        public static string DownFile(string userId, DownFileModal data)
        {
            CoorTransConfig config = null;
            if (!string.IsNullOrWhiteSpace(data.exportParams))
            {
                config = CreateCoorTransConfig(data.exportParams);
                if (config == null)
                {
                    return null;
                }
            }
            // The conversion config is resolved before the empty-list check, so a bad parameter
            // name returns null even with no projects.
            if (data.pojNos.Count < 1)
            {
                return null;
            }

            string filePath = CreateExcelPath();
            if (string.IsNullOrWhiteSpace(filePath))
            {
                return null;
            }
            List<string> lstFiles = new List<string>();
            for (int i = 0; i < data.pojNos.Count; i++)
            {
                var pojNo = data.pojNos[i];
                string sqlProjectName =
                    @"select [工程名称] from [CIV_PATROL_ATT_PROJECT]
                                  where  [事件编号] = '" + data.pojNos[i].Replace("'", "''") + "'";
                string pojName = DBTool.ToString(DataBaseHelper.ExecuteScalar(sqlProjectName));
                pojName = string.IsNullOrWhiteSpace(pojName) ? pojNo : pojName;
                string strFilePath = filePath;
                string suffixName = "";
                string folderName = pojName;//文件夹名称
                // Characters not allowed in Windows file names are removed, so "A/B:1" becomes
                // "AB1" for the folder and file name.
                folderName = folderName.Replace("*", "").Replace("?", "").Replace("\\", "")
                      .Replace("/", "").Replace(":", "").Replace("<", "").Replace(">", "")
                      .Replace("|", "").Replace("\"", "");//去除非法字符
                // Each Excel project gets its own subfolder, keeping workbooks and media of
                // different projects apart inside the zip.
                if (data.type == "excel")
                {
                    strFilePath = filePath + "\\" + folderName;
                    if (!Directory.Exists(strFilePath))
                    {
                        Directory.CreateDirectory(strFilePath);
                    }
                    CreatExcelForDownExcel(strFilePath, pojNo, config, pojName, userId, data.noFile);
                }
                else
                {
                    short type = 0;
                    suffixName = ".dwg";
                    switch (data.type)
                    {
                        case "dwg":
                            type = 3;
                            break;
                        case "dxf":
                            type = 4;
                            break;
                        case "shp":
                            type = 5;
                            suffixName = ".zip";
                            break;
                    }
                    
                    // With several projects the GIS exports run on separate threads, and the
                    // expected output paths are recorded so the wait loop below can poll for them.
                    if (data.pojNos.Count > 1)
                    {
                        // pojNo and type are declared inside the loop body, so each thread
                        // captures its own project's values.
                        System.Threading.Thread th = new System.Threading.Thread(() => CreateShpOrCAD(pojNo, config, type, folderName, strFilePath, folderName));
                        th.Start();
                        string filerePath = strFilePath + "\\" + folderName + suffixName;
                        lstFiles.Add(filerePath);
                    }
                    else
                    {
                        CreateShpOrCAD(pojNo, config, type, folderName, strFilePath, folderName);
                    }
                }
            }
            // Only threaded GIS exports need waiting; Excel and single-project exports finished
            // synchronously above.
            if (data.type != "excel" && data.pojNos.Count > 1)
            {
                DateTime dt2 = DateTime.Now;
                // After an initial 10-second wait, the loop checks every 3 seconds until all
                // expected files exist or 3 minutes have passed since the start.
                System.Threading.Thread.Sleep(10000);
                while (true)
                {
                    System.Threading.Thread.Sleep(3000);
                    int iCount = 0;
                    for (int i = 0; i < lstFiles.Count; i++)
                    {
                        if (File.Exists(lstFiles[i]))
                        {
                            iCount++;
                        }
                    }
                    if (iCount == lstFiles.Count)
                    {
                        break;
                    }

                    // The time limit ends the wait even if some files never appear, and the zip is
                    // then built from whatever is present.
                    if (DateTime.Now > dt2.AddMinutes(3))
                    {
                        break;
                    }
                }
            }
            // Grandparent of the application base directory, removed from the zip path below to
            // turn it into a relative path.
            string zipparentstr = Directory.GetParent(Directory.GetParent((AppDomain.CurrentDomain.BaseDirectory)).FullName).FullName;
            string zipstr = new Robot.ZipOper().ZipFileFromDirectoryAllFiles(filePath + "\\", filePath + "\\", 6, DateTime.Now.ToString("yyyy-MM-dd-HH-mm-ss"));
            // Removing the prefix leaves a path relative to that grandparent folder for the
            // caller.
            zipstr = zipstr.Replace(zipparentstr, "");
            return zipstr;
        }
    }
}
