/*
 * Imports patrol points and key points from Excel workbooks, maintains pipe lengths and line
 * segments for patrol areas, turns patrol tracks into per-segment arrival records, and reports
 * per-user task and arrival statistics. For imports, a caller's relative file name goes through
 * GetFileFinalPath, then ImportExcelFile builds one DataTable per sheet with normalised coordinate
 * headers, and ExportList or ExportKeyPointList maps the rows to models. The maintenance methods
 * need a set order: UpdateAreaLine must fill CIV_PATROL_AREA_LINE before RecordPipeCoverInfo can
 * match tracks against it, and UpdateTaskCoverPipeLen then sums those arrivals into task lengths.
 * No state is held in the class itself; all shared state lives in database tables. Every statement
 * is built as SQL text, with SqlEscape doubling single quotes in the values it wraps.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Data;
using System.Collections;
using MapGISCitySvr_Patrol_Standard.Entity;
using System.Reflection;
using CityServer.Services;
using Peldavia.MapGISCitySvr.CollectionTables;
using CityWorkFlow;
using MelveTec.WorkFlowDotNet;
using Peldavia.MapGISCitySvr.Plug.ServiceManage;
using Peldavia.MapGISCitySvr.Lawer.Base;
using Peldavia.MapGISCitySvr.Lawer.Map;
using MapPoint = Peldavia.MapGISCitySvr.Lawer.Base.MapPoint;
using LayerInfo = CityServer.DataTypes.LayerInfo;
using Polygon = CityServer.DataTypes.Polygon;
using System.Data.Common;
using System.IO;
using NPOI.HSSF.UserModel;
using NPOI.XSSF.UserModel;
using NPOI.SS.UserModel;
using CityServer.Lawer;
using TelnoDex;
using CityServer.DataTypes;
using CityServer.Lawer.GISServerK9.supportClasses;
using CityServer.Lawer.CivCoorTrans;
using System.Configuration;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using MapGISCitySvr_Patrol_Standard.Module;

namespace CityServer.CaseCenter
{
    /// <summary>
    /// Has no fields, so instances are interchangeable; instance and static methods alike work only
    /// through DataBaseHelper, the file system and the map service helpers.
    /// </summary>
    public class PatrolOper
    {
        #region 巡检管理中的关注点

        /// <summary>
        /// 导入关注点及Excel整理
        /// </summary>
        /// <param name="filePath"></param>
        /// <param name="statusCode"></param>
        /// <param name="errMsg"></param>
        /// <returns></returns>
        public List<PlanPointInfo> ExportList(string filePath, out string statusCode, out string errMsg)
        {
            // Returns null when the file can't be resolved. On a validation failure it returns the
            // points gathered from earlier sheets, with statusCode and errMsg set. Otherwise it
            // returns one PlanPointInfo per data row across all sheets. Callers must check
            // statusCode and not only whether the list is empty.
            statusCode = "0000";
            errMsg = "";
            List<PlanPointInfo> ReturnpointInfoModels = new List<PlanPointInfo>();

            bool backIsFTPFile = false;
            // GetFileFinalPath fills errMsg and statusCode itself, so any non-default value or an
            // empty path ends the import here.
            string FixFilePath = GetFileFinalPath(filePath, out errMsg, out statusCode, out backIsFTPFile);
            if (errMsg != "" || statusCode != "0000" || string.IsNullOrWhiteSpace(FixFilePath))
            {
                return null;
            }

            Results<DataTable> excelResult = ImportExcelFile(FixFilePath);
            if (excelResult == null)
            {
                return null;
            }

            // say.errMsg is only set when some sheet lacks a coordinate column. In that case getMe
            // is null, so this return must come before getMe is read.
            if (excelResult.say.errMsg != "")
            {
                errMsg = excelResult.say.errMsg;
                statusCode = excelResult.say.statusCode;
                return ReturnpointInfoModels;
            }

            // An empty result sets code 1003 but does not return: the loop runs zero times and an
            // empty list comes back with the error set.
            if (excelResult.getMe.Count == 0)
            {
                errMsg = "导入数据没有记录";
                statusCode = "1003";
            }

            foreach (DataTable tempDt in excelResult.getMe)
            {
                if (tempDt == null || tempDt.Rows.Count == 0) continue;

                //固定字段
                string fieldX = "横座标"; string fieldY = "纵座标";
                // A missing 编号 column fails the whole import, not just this sheet.
                if (!tempDt.Columns.Contains("编号"))
                {
                    errMsg = "导入的Excel表缺编号字段";
                    statusCode = "1003";
                    return ReturnpointInfoModels;
                }

                string sheetName = ""; string curLayerName = "";
                if (tempDt.Rows.Count > 0)
                {
                    // ImportExcelFile writes the sheet name into column 0 of every row, so the
                    // first row is enough. The lookup maps that sheet name to a GIS layer through
                    // the feedback configuration for the patrol flow node, ignoring rows marked
                    // deleted.
                    sheetName = DBTool.ToString(tempDt.Rows[0]["sheetName"]);
                    string sqlLayerName = @"select [GIS图层] from [工单设备反馈配置表]
                                       where [图层名称] = '" + SqlEscape(sheetName) + @"' 
                                       and [流程名称] = '巡检流程' and [节点名称] = '巡检反馈'
                                       and ([是否删除] = 0 or [是否删除] is null) ";
                    curLayerName = DBTool.ToString(DataBaseHelper.ExecuteScalar(sqlLayerName));
                }
                // A sheet name with no configured layer stops the import with 1003. Points from
                // earlier sheets are still returned.
                if (string.IsNullOrWhiteSpace(sheetName) || string.IsNullOrWhiteSpace(curLayerName))
                {
                    errMsg = "模板中巡检对象[" + sheetName + "]缺失";
                    statusCode = "1003";
                    return ReturnpointInfoModels;
                }

                try
                {
                    // Any row whose 编号 is empty or null rejects the import with 1004. If the
                    // filter expression throws, the exception is swallowed and the blank check is
                    // skipped.
                    DataRow[] datarows = tempDt.Select("编号='' or 编号 is null");
                    if (datarows.Length > 0)
                    {
                        errMsg = "导入的" + sheetName + "存在编号为空的记录，请检查";
                        statusCode = "1004";
                        return ReturnpointInfoModels;
                    }
                }
                catch
                {
                }

                // A distinct projection on 编号 with fewer rows than the table means a duplicate
                // exists. For example, 编号 values A, B, A give 2 distinct rows against 3 rows,
                // which yields 1004.
                DataView dv = new DataView(tempDt);
                string[] fieldArr = new string[] { "编号" };
                if (dv.ToTable(true, fieldArr).Rows.Count < tempDt.Rows.Count)
                {
                    errMsg = "导入的" + sheetName + "存在重复编号，请检查";
                    statusCode = "1004";
                    return ReturnpointInfoModels;
                }

                // The column presence is read once per sheet so that the per-row loop only indexes
                // columns known to exist.
                bool hasNameCol = tempDt.Columns.Contains("名称");
                bool hasAdressCol = tempDt.Columns.Contains("位置");
                foreach (DataRow curRow in tempDt.Rows)
                {
                    // An exception while building one row drops that row silently; no status or
                    // message is set for it.
                    try
                    {
                        PlanPointInfo ppi = new PlanPointInfo();
                        ppi.LayerName = sheetName;
                        ppi.GisLayer = curLayerName;
                        ppi.FieldName = "编号";
                        ppi.FieldValue = DBTool.ToString(curRow["编号"]);
                        // CreateRightExportPointDt already drops rows whose coordinates are blank
                        // by the same test. Reaching this branch aborts the whole import with 1002
                        // and returns the points collected so far.
                        if (string.IsNullOrWhiteSpace(DBTool.ToString(curRow[fieldX])) || string.IsNullOrWhiteSpace(DBTool.ToString(curRow[fieldY])))
                        {
                            errMsg = @"有记录坐标值为空，未导入，请检查";
                            statusCode = "1002";
                            return ReturnpointInfoModels;
                        }
                        // Coordinates stay as the cell text joined by a comma, with no numeric
                        // parsing. For example, 横座标 "512.3" and 纵座标 "308.9" give "512.3,308.9".
                        ppi.Position = DBTool.ToString(curRow[fieldX]) + "," + DBTool.ToString(curRow[fieldY]);
                        string detailPositon = "";
                        // Remark takes 位置 when that column exists. 名称 is used only when 位置 is
                        // absent. With neither column, the remark is an empty string.
                        if (hasAdressCol)
                        {
                            detailPositon = DBTool.ToString(curRow["位置"]);
                        }
                        if (!hasAdressCol && hasNameCol)
                        {
                            detailPositon = DBTool.ToString(curRow["名称"]);
                        }
                        ppi.Remark = detailPositon;
                        ReturnpointInfoModels.Add(ppi);
                    }
                    catch (Exception)
                    {
                    }
                }
            }

            return ReturnpointInfoModels;
        }

        public string GetFileFinalPath(string filePath, out string errMsg, out string statusCode, out bool flag)
        {
            // Resolves a relative name to an existing file under a base folder two levels above
            // the application base directory. The app temp copy is preferred over the upload
            // folder, and TryReleaseFile is asked to produce the upload copy as a last resort. On
            // failure it returns null with 1001. flag becomes true only when the file came from
            // that release step.
            errMsg = "";
            statusCode = "0000";
            flag = false;
            string return_FilePath = "";
            //先找FTP存储路径
            string watchFileDir = Directory.GetParent(Directory.GetParent(AppDomain.CurrentDomain.BaseDirectory).FullName).FullName;
            string ftpFileDir = watchFileDir + @"\BufFile\OutFiles\UpLoadFiles\";
            //FTP文件路径，如果存在取FTP文件
            string curFtpfile = ftpFileDir + filePath;
            // The containment check runs before any existence test. A name such as "..\x.xls" that
            // resolves outside the upload folder is refused with 1001 even if that file exists.
            if (!IsUnderFolder(ftpFileDir, curFtpfile))
            {
                statusCode = "1001";
                errMsg = "没有找到该文件，请确定文件是否存在！";
                return null;
            }
            //然后找Temp文件目录
            string appConfigFile = watchFileDir + @"\ConfCenter\app.xml";
            EquipmentMaintenance em = new EquipmentMaintenance();
            string sd = em.GetXmlValue(appConfigFile, "/configuration/solutionname");
            string curAppTempFileDir = watchFileDir + "\\CityTemp\\" + sd + "\\";
            string curAppTempFile = curAppTempFileDir + filePath;
            // The upload path is the default. The temp copy replaces it only when it both lies
            // inside the temp folder and exists.
            return_FilePath = curFtpfile;
            if (IsUnderFolder(curAppTempFileDir, curAppTempFile) && File.Exists(curAppTempFile))
            {
                return_FilePath = curAppTempFile;
            }

            //没存在再尝试重新分配
            if (!File.Exists(return_FilePath))
            {
                FileDownload.FileCenter.TryReleaseFile(ftpFileDir, filePath);
                string backNewFtpFile = ftpFileDir + filePath;
                if (!File.Exists(backNewFtpFile))
                {
                    statusCode = "1001";
                    errMsg = "没有找到该文件，请确定文件是否存在！";
                    return null;
                }
                flag = true;
                return_FilePath = backNewFtpFile;
            }

            return return_FilePath;
        }

        public static Results<DataTable> ImportExcelFile(String filePath)
        {
            // Reads a .xls workbook with HSSF or a .xlsx workbook with XSSF. Each named, non-empty
            // sheet becomes a DataTable: column 0 "sheetName" repeats the sheet name, followed by
            // one string column per distinct first-row header. Other extensions return the results
            // with nothing added. A sheet lacking either coordinate header makes the whole call
            // report 1001 with getMe set to null, discarding sheets already read.
            Results<DataTable> results = new Results<DataTable>();
            //后缀名如果是xls格式
            if (Path.GetExtension(filePath).ToLower() == ".xls")
            {
                HSSFWorkbook wk = new HSSFWorkbook();
                try
                {
                    // The stream is closed as soon as the workbook is constructed; the rest of the
                    // method works on the in-memory workbook.
                    using (FileStream fs = new FileStream(filePath, FileMode.Open, FileAccess.Read))
                    {
                        wk = new HSSFWorkbook(fs);
                    }
                }
                catch (Exception e)
                {
                    throw e;
                }

                for (int i = 0; i < wk.NumberOfSheets; i++)
                {
                    ISheet sheet = wk.GetSheetAt(i);
                    string sheetName = sheet.SheetName;
                    IEnumerator rows = sheet.GetRowEnumerator();
                    if (string.IsNullOrWhiteSpace(sheetName)) continue;//sheet没名字，继续

                    //准备table
                    DataTable dt = new DataTable();
                    dt.Columns.Add("sheetName");

                    // The enumerator's first row is taken as the header. A sheet with no rows at
                    // all is skipped.
                    if (!rows.MoveNext()) continue;//空sheet，继续
                    HSSFRow headRow = (HSSFRow)rows.Current;
                    //首行表头
                    int cellCount = 0;
                    List<int> repeatColIndexList = new List<int>();

                    // NPOI's LastCellNum is one past the last cell index, so the loop covers
                    // indexes 0 to LastCellNum-1. The header is expected at physical row 0, and
                    // every header cell in that range must be present.
                    cellCount = sheet.GetRow(0).LastCellNum;

                    for (int h = 0; h < cellCount; h++)
                    {
                        string headName = headRow.GetCell(h).ToString();
                        //兼容x,y
                        if (headName == "x坐标" || headName == "X坐标" || headName == "横坐标" || headName == "横座标" || headName == "X座标" || headName == "x座标")
                            headName = "横座标";
                        else if (headName == "y坐标" || headName == "Y坐标" || headName == "纵坐标" || headName == "纵座标" || headName == "Y座标" || headName == "y座标")
                            headName = "纵座标";

                        // Only the first column with a given header is kept; later indexes go into
                        // repeatColIndexList and are skipped in the data rows. This includes two
                        // spellings that normalise to the same name. For example, headers 编号, x坐标,
                        // 横坐标 give the columns sheetName, 编号, 横座标, with index 2 marked as a
                        // repeat.
                        if (!dt.Columns.Contains(headName))
                        {
                            dt.Columns.Add(headName);
                        }
                        else
                        {
                            repeatColIndexList.Add(h);//重复舍弃
                        }
                    }

                    // The check runs per sheet and returns at once, so one bad sheet voids the
                    // sheets already converted.
                    if (!dt.Columns.Contains("横座标") || !dt.Columns.Contains("纵座标"))
                    {
                        results.say.errMsg = "导入模板有误,没有横座标纵座标";
                        results.say.statusCode = "1001";
                        results.getMe = null;
                        return results;
                    }

                    //数据
                    while (rows.MoveNext())
                    {
                        HSSFRow curRow = (HSSFRow)rows.Current;
                        DataRow dr = dt.NewRow();
                        dr[0] = sheetName;
                        int nativeCount = 0;
                        int finalCount = 0;
                        while (nativeCount < cellCount)
                        {
                            if (repeatColIndexList.Contains(nativeCount))
                            {
                                nativeCount++; continue;
                            }
                            ICell cell = curRow.GetCell(nativeCount);
                            // A missing cell is stored as null. A present cell stores its text
                            // through string concatenation, which calls the cell's ToString.
                            if (cell == null)
                            {
                                dr[finalCount + 1] = null;
                            }
                            else
                            {
                                dr[finalCount + 1] = cell + "";
                            }

                            finalCount++; nativeCount++;
                        }
                        dt.Rows.Add(dr);
                    }

                    //将设备表记录，都拷贝至exportPointDt中
                    results.getMe.Add(CreateRightExportPointDt(dt));
                }

                return results;
            }
            else if (Path.GetExtension(filePath).ToLower() == ".xlsx")
            {
                XSSFWorkbook wk = new XSSFWorkbook();
                try
                {
                    using (FileStream fs = new FileStream(filePath, FileMode.Open, FileAccess.Read))
                    {
                        wk = new XSSFWorkbook(fs);
                    }
                }
                catch (Exception e)
                {
                    throw e;
                }

                for (int i = 0; i < wk.NumberOfSheets; i++)
                {
                    ISheet sheet = wk.GetSheetAt(i);
                    string sheetName = sheet.SheetName;
                    IEnumerator rows = sheet.GetRowEnumerator();
                    if (string.IsNullOrWhiteSpace(sheetName)) continue;//sheet没名字，继续

                    //准备table
                    DataTable dt = new DataTable();
                    dt.Columns.Add("sheetName");

                    rows.MoveNext();
                    XSSFRow headRow;
                    try
                    {
                        headRow = (XSSFRow)rows.Current;
                    }
                    catch (Exception)
                    { continue; }

                    //首行表头
                    int cellCount = 0;
                    List<int> repeatColIndexList = new List<int>();

                    // Follows the same rule as the .xls branch: the header is expected at row 0,
                    // and LastCellNum bounds the columns.
                    cellCount = sheet.GetRow(0).LastCellNum; ;
                    for (int h = 0; h < cellCount; h++)
                    {
                        string headName = headRow.GetCell(h).ToString();
                        //兼容x,y
                        if (headName == "x坐标" || headName == "X坐标" || headName == "横坐标" || headName == "横座标" || headName == "X座标" || headName == "x座标")
                            headName = "横座标";
                        else if (headName == "y坐标" || headName == "Y坐标" || headName == "纵坐标" || headName == "纵座标" || headName == "Y座标" || headName == "y座标")
                            headName = "纵座标";

                        if (!dt.Columns.Contains(headName))
                        {
                            dt.Columns.Add(headName);
                        }
                        else
                        {
                            repeatColIndexList.Add(h);//重复舍弃
                        }
                    }

                    if (!dt.Columns.Contains("横座标") || !dt.Columns.Contains("纵座标"))
                    {
                        results.say.errMsg = "导入模板有误,没有横座标纵座标";
                        results.say.statusCode = "1001";
                        results.getMe = null;
                        return results;
                    }

                    //数据
                    while (rows.MoveNext())
                    {
                        XSSFRow curRow = (XSSFRow)rows.Current;
                        DataRow dr = dt.NewRow();
                        dr[0] = sheetName;
                        int nativeCount = 0;
                        int finalCount = 0;
                        while (nativeCount < cellCount)
                        {
                            if (repeatColIndexList.Contains(nativeCount))
                            {
                                nativeCount++; continue;
                            }
                            ICell cell = curRow.GetCell(nativeCount);
                            if (cell == null)
                            {
                                dr[finalCount + 1] = null;
                            }
                            else
                            {
                                dr[finalCount + 1] = cell + "";
                            }

                            finalCount++; nativeCount++;
                        }
                        dt.Rows.Add(dr);
                    }

                    //将设备表记录，都拷贝至exportPointDt中
                    results.getMe.Add(CreateRightExportPointDt(dt));
                }
            }

            // The .xlsx branch falls through to here. For any other extension, results are
            // returned as constructed.
            return results;
        }

        private static DataTable CreateRightExportPointDt(DataTable dt)
        {
            // Copies the schema via Clone, then imports only rows whose 横座标 and 纵座标 are both
            // non-blank. The caller guarantees that both columns exist before calling. A null
            // input gives an empty table.
            if (dt == null) return new DataTable();
            DataTable retuDt = new DataTable(dt.TableName);
            retuDt = dt.Clone();
            foreach (DataRow curRow in dt.Rows)
            {
                if (string.IsNullOrWhiteSpace(DBTool.ToString(curRow["横座标"]))) continue;
                if (string.IsNullOrWhiteSpace(DBTool.ToString(curRow["纵座标"]))) continue;
                retuDt.ImportRow(curRow);
            }
            return retuDt;
        }
        #endregion

        internal static string FixPatrolTask()
        {
            // Rebuilds UserIDs from UserNames in CIV_PATROL_TASK and CIV_PATROL_AREA. Names are
            // looked up in FLOW_USERS, and the positive IDs found are stored comma-wrapped. Rows
            // with no names, or with no resolvable IDs, get both columns cleared. It always
            // returns an empty string.
            string[] tables = new string[] { "CIV_PATROL_TASK", "CIV_PATROL_AREA" };
            foreach (string curTable in tables)
            {
                string sqlTask = "select * from " + curTable;
                DataTable dt = DataBaseHelper.ExecuteDataTable(sqlTask);
                if (dt == null) continue;
                foreach (DataRow curDr in dt.Rows)
                {
                    string sql = "";
                    int curId = DBTool.ToInt(curDr["ID"]);
                    // Trim removes only leading and trailing commas, so "a,,b," becomes "a,,b".
                    // The empty middle entry is then skipped by the blank check below.
                    string userNames =DBTool.ToString(curDr["UserNames"]).Trim(',');
                    if (string.IsNullOrWhiteSpace(userNames))
                    {
                        sql = string.Format(@"update {0} set [UserIDs]='',UserNames=''
                                     where ID={1}", curTable, curId);
                        DataBaseHelper.ExecuteNonQuery(sql);
                        continue;
                    }

                    List<string> userNameList = new List<string>();
                    string[] userNamesArrAarr = userNames.Split(',');
                    foreach (string curStr in userNamesArrAarr)
                    {
                        if (string.IsNullOrWhiteSpace(curStr)) continue;
                        userNameList.Add("'" + SqlEscape(curStr) + "'");
                    }
                    if (userNameList.Count == 0)
                    {
                        sql = string.Format(@"update {0} set [UserIDs]='',UserNames=''
                                     where ID={1}", curTable, curId);
                        DataBaseHelper.ExecuteNonQuery(sql);
                        continue;
                    }

                    string userNameStr = string.Join(",", userNameList);
                    // Names with no FLOW_USERS match are dropped silently. A name matching several
                    // users adds every matching ID. The ID order follows the query result, not the
                    // order of the names.
                    string sqlUser = @"select [用户ID] from [FLOW_USERS] where [名称] in (" + userNameStr + @")";
                    DataTable dtUSer = DataBaseHelper.ExecuteDataTable(sqlUser);
                    // A failed user query leaves this row unchanged, rather than clearing it.
                    if (dtUSer == null) continue;

                    //UserIDs在前端画面是这样的："23,43,"
                    List<int> userIdList = new List<int>();
                    foreach (DataRow curUserDr in dtUSer.Rows)
                    {
                        int curUserId = DBTool.ToInt(curUserDr["用户ID"]);
                        if (curUserId <= 0) continue;
                        userIdList.Add(curUserId);
                    }
                    if (userIdList.Count == 0)
                    {
                        sql = string.Format(@"update {0} set [UserIDs]='',UserNames=''
                                     where ID={1}", curTable, curId);
                        DataBaseHelper.ExecuteNonQuery(sql);
                        continue;
                    }

                    // The leading and trailing commas let queries such as GetUserWorkDetails match
                    // whole IDs with LIKE '%,id,%'. For example, IDs 23 and 43 are stored as
                    // ",23,43,". UserNames itself is not rewritten on this path.
                    string userIdsStr = "," + string.Join(",", userIdList) + ",";
                    sql = string.Format(@"update {0} set [UserIDs]='{1}'
                                     where ID={2}", curTable, userIdsStr, curId);
                    DataBaseHelper.ExecuteNonQuery(sql);
                }
            }

            return "";
        }

        #region 管段查询及更新

        /// <summary>
        /// 在更新巡检范围部分表后，手工调用该接口完毕图层表平移，巡检点长度赋值
        /// </summary>
        /// <param name="layerName"></param>
        /// <param name="curDay"></param>
        /// <returns></returns>
        internal static string UpdateAreaPipeInfo(string layerName, string curDay)
        {
            // Checks the layer name and the MapServerName setting, and resolves the layer ID from
            // the map service. It ensures CIV_PATROL_AREA has a PipeLen column, then handles each
            // live area whose PipeLen is 0 or null: it sets the area's pipe length and rebuilds
            // its line segments. Finally it fills TotalLenth for dispatched CIV_LEAK_TASK tasks.
            // It returns a message on a setup failure and an empty string otherwise. Areas that
            // already have a length are skipped, so a rerun only handles the rest.
            string errMsg = "";
            if (string.IsNullOrWhiteSpace(layerName)) return "管段图层名不能为空";
            string mapServiceName = System.Configuration.ConfigurationManager.AppSettings["MapServerName"];
            if (string.IsNullOrWhiteSpace(mapServiceName)) return "MapServerName未配置";
            int layerID = GetLayerIdByLayerName(layerName, mapServiceName);//"瞬时流量(配有流量的管线)"
            if (layerID == -1) return "图层名或地图服务名错误";

            // The column must exist before the select below, because that select filters on
            // PipeLen.
            if (!DataBaseHelper.ExistColumn("CIV_PATROL_AREA", "PipeLen", out errMsg))
            {
                DataBaseHelper.InsertColumn(new string[] { "CIV_PATROL_AREA" },
                 new string[] { "PipeLen" }, new string[] { "float" }, out errMsg);
            }

            //遍历所有区域
            string sql = @" select * from [CIV_PATROL_AREA] where ([IsExist]=1 or [IsExist] is null) and (PipeLen=0 or PipeLen is null)";
            DataTable dt = DataBaseHelper.ExecuteDataTable(sql);
            if (dt == null) return "区域不存在";
            ArrayList sqlArr = new ArrayList();
            foreach (DataRow areaRow in dt.Rows)
            {
                int areaID = DBTool.ToInt(areaRow["ID"]);
                string area = DBTool.ToString(areaRow["AreaPolygon"]);
                if (string.IsNullOrWhiteSpace(area)) continue;

                //长度
                UpdateAreaPipeLen(areaID, area, mapServiceName, layerID);

                //巡检点
                UpdateAreaLine(areaID, mapServiceName, layerName, area);
            }

            //刷新所有当天巡检任务的总长度辅助计算
            UpdateTaskTotalLen("CIV_LEAK_TASK", curDay);

            return "";
        }

        /// <summary>
        /// 修改指定区域的长度
        /// </summary>
        /// <param name="areaId"></param>
        /// <param name="rings"></param>
        /// <param name="mapServiceName"></param>
        /// <param name="layerId"></param>
        public static void UpdateAreaPipeLen(int areaId, string rings, string mapServiceName,int layerId)
        {
            // Parses the area's JSON polygon, flattens it to coordinate text, and queries the
            // layer within that polygon through Map.SingleDeviceCollect2Table. When exactly one
            // row comes back, column 1 of that row is written as the area's PipeLen. Any exception
            // is swallowed, so a bad polygon or a failed query just leaves the area unchanged.
            try
            {
                Polygon plg = Polygon.fromJSON(rings);
                string geomStr = GetAreaGeoStr(plg.rings);
                // An empty polygon string means there is nothing to query; the area keeps PipeLen
                // 0 or null.
                if (string.IsNullOrWhiteSpace(geomStr)) return;
                Map map = new Map();
                Filter_Con_Geom filter = new Filter_Con_Geom("Polygon", geomStr, 1, 0);
                DataTable temDt = map.SingleDeviceCollect2Table(mapServiceName, layerId, "", filter);
                // Zero or several rows leave PipeLen untouched. Such an area still matches the
                // PipeLen 0 or null filter in UpdateAreaPipeInfo and is tried again on the next
                // run.
                if (temDt.Rows.Count == 1)
                {
                    //资产环境特殊,只需要其一，故忽略了多行记录处理
                    float lenth = DBTool.ToFloat(temDt.Rows[0][1]);
                    string sql = string.Format("update CIV_PATROL_AREA set PipeLen={0} where ID={1}", lenth, areaId);
                    DataBaseHelper.ExecuteNonQuery(sql);
                }
            }
            catch
            {
            }
        }

        /// <summary>
        /// 将区域多边形的坐标依次拼接为逗号分隔的字符串
        /// </summary>
        /// <param name="rings"></param>
        /// <returns></returns>
        public static string GetAreaGeoStr(List<List<List<double>>> rings)
        {
            // Concatenates every number of every point of every ring in order, with no marker
            // between rings. For example, [[[1,2],[3,4]]] becomes "1,2,3,4". Empty input gives an
            // empty string, which UpdateAreaPipeLen treats as nothing to query.
            List<double> retuList = new List<double>();
            foreach (List<List<double>> curList in rings)
            {
                foreach (List<double> curPoint in curList)
                {
                    foreach (double curD in curPoint)
                    {
                        retuList.Add(curD);
                    }
                }
            }
            return string.Join(",", retuList);
        }

        public static LayerInfo GetLayerByLayerName(string layerName, string mapName)
        {
            // Returns the first layer whose name equals layerName exactly, using case-sensitive
            // string equality. It returns null when the service, its layer list or a match is
            // missing.
            MapServiceInfo msinfo = GISServerK9ClientUtils.GetMapServiceInfoByName(mapName);
            if (msinfo == null) return null;
            List<LayerInfo> lalist = msinfo.layers;//得到地图服务下面的图层情况
            if (lalist == null) return null;

            return lalist.Find(layer => layer.name == layerName);
        }

        public static int GetLayerIdByLayerName(string layerName, string mapName)
        {
            // -1 signals that no layer was found. UpdateAreaPipeInfo checks for exactly that
            // value.
            LayerInfo curLayer = GetLayerByLayerName(layerName, mapName);
            if (curLayer != null)
            {
                return curLayer.id;
            }
            return -1;
        }

        #endregion

        #region 巡检覆盖数据
        /// <summary>
        /// 管线覆盖率计算
        /// </summary>
        /// <param name="layerName"></param>
        /// <param name="curDay"></param>
        /// <returns></returns>
        internal static string UpdateLeakPipeCoverRate(string layerName, string curDay)
        {
            // The order matters: RecordPipeCoverInfo first writes the day's segment arrivals, then
            // UpdateTaskCoverPipeLen sums them into the tasks. It always returns an empty string.
            RecordPipeCoverInfo(layerName, curDay);
            UpdateTaskCoverPipeLen("CIV_LEAK_TASK", curDay);

            return "";
        }

        public static void UpdateTaskCoverPipeLen(string leakTaskTable, string curDay)
        {
            // For each live, dispatched task in the given table whose date range covers curDay,
            // sums the PipeLen of the distinct segments that any of the task's users reached
            // between the task's StartTime and EndTime. PipeLenth is raised to that sum when the
            // sum is larger. All resulting updates go to one ExecuteTransation call at the end.
            string errMsg = "";
            if (!DataBaseHelper.ExistTable(leakTaskTable, out errMsg)) return;

            // Without a day, today's "yyyy-MM-dd" text is used. The comparisons below treat it as
            // midnight of that day.
            if (string.IsNullOrWhiteSpace(curDay))
            {
                curDay = DateTime.Now.ToString("yyyy-MM-dd");
            }

            string sql = @"select * from " + leakTaskTable + @" 
                                where [EndTime]>='" + SqlEscape(curDay) + @"' and StartTime<='" + SqlEscape(curDay) + @"' 
                                and [CheckState]='已派发' and ([IsExist]=1 or IsExist is null)";
            DataTable dt = DataBaseHelper.ExecuteDataTable(sql);
            if (dt == null || dt.Rows.Count == 0) return;

            // Each arrival is paired with its segment by matching LayerName, FieldName and
            // FieldValue, which is how RecordPipeCoverInfo copies them from CIV_PATROL_AREA_LINE.
            string sqlOper = @"select T1.[FieldValue], T2.PipeLen, T1.[ArriveManId],T1.[ArriveTime]
                                  ,T2.PipeLen
                                  from [CIV_PATROL_AREA_LINE_ARRIVE] T1
                                  join dbo.CIV_PATROL_AREA_LINE T2
                                  on T1.[LayerName]=T2.[LayerName] and T1.[FieldName]=T2.[FieldName] and T1.[FieldValue]=T2.[FieldValue]
                                  where 1=1";
            ArrayList updateSqlList = new ArrayList();
            foreach (DataRow taskRow in dt.Rows)
            {
                int taskID = DBTool.ToInt(taskRow["ID"]);
                int areaID = DBTool.ToInt(taskRow["AreaID"]);
                string userIds = DBTool.ToString(taskRow["UserIDs"]).Trim(',');//1,2,3
                string startTime = DBTool.ToString(taskRow["StartTime"]);
                string endTime = DBTool.ToString(taskRow["EndTime"]);
                float taskLenth = DBTool.ToFloat(taskRow["PipeLenth"]);

                // Tasks without an area or without assigned users contribute no update.
                if (areaID <= 0) continue;
                if (string.IsNullOrWhiteSpace(userIds)) continue;

                string[] useArr = userIds.Split(',');
                List<string> uniqNums = new List<string>();
                float totalLenth = 0;
                // The arrival window is the task's own start and end, not curDay, so a multi-day
                // task counts everything reached during its whole span so far.
                DataTable allCoverDt = DataBaseHelper.ExecuteDataTable(sqlOper + " and ArriveTime>='" + startTime + "' and ArriveTime<='" + endTime + "'");
                if (allCoverDt == null || allCoverDt.Rows.Count == 0) continue;

                foreach (string curUserId in useArr)
                {
                    DataRow[] tempRow = allCoverDt.Select(" ArriveManId=" + curUserId);
                    foreach (DataRow curRow in tempRow)
                    {
                        string layerArea = DBTool.ToString(curRow["FieldValue"]);
                        float layerLenth = DBTool.ToFloat(curRow["PipeLen"]);
                        // Deduplication is keyed on FieldValue alone, so a segment reached twice,
                        // or by two users, counts once. For example, user 1 reaches A (10) and B
                        // (5) and user 2 reaches A (10), giving a total of 15.
                        if (uniqNums.Contains(layerArea)) continue;
                        totalLenth += layerLenth;
                        uniqNums.Add(layerArea);
                    }
                }

                // A recount that finds less than the stored value writes nothing, so PipeLenth
                // never decreases here.
                if (totalLenth > taskLenth)//覆盖长度大于任务中已记录的长度时才更新
                {
                    string curSql = string.Format("update {0} set [PipeLenth]={1} where ID={2}", leakTaskTable, totalLenth, taskID);
                    updateSqlList.Add(curSql);
                }
            }

            if (updateSqlList.Count > 0)
            {
                DataBaseHelper.ExecuteTransation(updateSqlList);
            }
        }

        /// <summary>
        /// 管线覆盖率计算
        /// </summary>
        /// <param name="layer">当前工作的图层名</param>
        /// <param name="curDay">当天日期</param>
        public static void RecordPipeCoverInfo(string layer, string curDay)
        {
            //1.从'CIV_PATROL_AREA_LINE_ARRIVE'找到匹配项目.在'CIV_PATROL_AREA_LINE'找到对应管线补充记录长度
            //2.插入CIV_PATROL_AREA_LINE_ARRIVE时算出其长度.覆盖到达数据

            //A:管线表
            string errMsg = "";
            // Creates CIV_PATROL_AREA_LINE_ARRIVE on first use. It then matches each PATROLHISTORY
            // track point against every line segment: the point must have a foot on the segment
            // and lie within 50 of it. Each match inserts an arrival row carrying the point and
            // its time, and the inserts for one history row go to ExecuteTransation together.
            if (!DataBaseHelper.ExistTable("CIV_PATROL_AREA_LINE_ARRIVE", out errMsg))
            {
                string sql = @"CREATE TABLE [dbo].[CIV_PATROL_AREA_LINE_ARRIVE](
	                               [ID] [bigint] IDENTITY(1,1) NOT NULL,
	                                [LayerName] [varchar](50) NULL,
	                                [FieldName] [varchar](50) NULL,
	                                [FieldValue] [varchar](50) NULL,
	                                [ArrivePos] [varchar](200) NULL,
	                                [ArriveManId] [varchar](50) NULL,
	                                [ArriveTime] [datetime] NULL,
                                 CONSTRAINT [PK_CIV_PATROL_AREALINE_ARRIVE] PRIMARY KEY CLUSTERED 
                                (
	                                [ID] ASC
                                )WITH (PAD_INDEX  = OFF, STATISTICS_NORECOMPUTE  = OFF, IGNORE_DUP_KEY = OFF, ALLOW_ROW_LOCKS  = ON, ALLOW_PAGE_LOCKS  = ON) ON [PRIMARY]
                                ) ON [PRIMARY]";
                DataBaseHelper.ExecuteNonQuery(sql);
            }

            //B算所有覆盖数据
            if (string.IsNullOrWhiteSpace(curDay))
            {
                curDay = DateTime.Now.ToString("yyyy-MM-dd");
            }
            string curDayEnd = curDay + " 23:59:59";
            string sqlExist = "select count(*) from CIV_PATROL_AREA_LINE_ARRIVE where ArriveTime>='" + SqlEscape(curDay) + "'";
            // Any arrival dated at or after curDay makes the method return, so a day is processed
            // at most once unless those rows are removed.
            if (DBTool.ToInt(DataBaseHelper.ExecuteScalar(sqlExist)) > 0) return;

            // Only a lower bound is applied, so history rows from days after curDay are read as
            // well.
            string sql2 = @" select * from [PATROLHISTORY] where [PATROLTIME]>='" + SqlEscape(curDay) + @"'";

            DataTable dt = DataBaseHelper.ExecuteDataTable(sql2);
            if (dt == null || dt.Rows.Count == 0) return;

            // An optional layer filter limits matching to one layer's segments. Without it, all
            // layers are tested.
            string sqlLineAll = @"select distinct [LayerName],FieldName,[FieldValue],[Geom] from [CIV_PATROL_AREA_LINE] where 1=1 ";
            if (!string.IsNullOrWhiteSpace(layer))
            {
                sqlLineAll = sqlLineAll + " and LayerName='" + SqlEscape(layer) + "'";
            }
            DataTable dtLineAll = DataBaseHelper.ExecuteDataTable(sqlLineAll);

            // This snapshot is loaded once before any insert. The check at the top of the segment
            // loop consults it to skip segments this user already reached that day.
            string sqlOper = @"select [LayerName],[FieldValue],ArriveManId from [CIV_PATROL_AREA_LINE_ARRIVE] 
                                   where ArriveTime>='" + SqlEscape(curDay) + @"' and ArriveTime<='" + SqlEscape(curDayEnd) + @"'";
            DataTable dtOper = DataBaseHelper.ExecuteDataTable(sqlOper);

            foreach (DataRow hisRow in dt.Rows)
            {
                string lineStr = DBTool.ToString(hisRow["TRACESTR"]);
                string[] hisPoints = lineStr.Split('|');
                int userId = DBTool.ToInt(hisRow["PATROLERID"]);
                // History rows without a positive patroller ID are ignored entirely.
                if (userId <= 0) continue;
                ArrayList addArr = new ArrayList();
                foreach (string sstr in hisPoints)//时时显示位置的记录
                {
                    if (string.IsNullOrWhiteSpace(sstr)) continue;
                    string[] arr = sstr.Split(',');//从开始 1)时间 2)x 3)y
                    // Entries with fewer than three comma parts are skipped. Extra parts beyond
                    // the third are ignored.
                    if (arr == null || arr.Length < 3) continue;
                    string time = arr[0];
                    string hisPoint = arr[1] + "," + arr[2];

                    foreach (DataRow lineRow in dtLineAll.Rows)
                    {
                        string layerName = DBTool.ToString(lineRow["LayerName"]);
                        string fieldName = DBTool.ToString(lineRow["FieldName"]);
                        string layerArea = DBTool.ToString(lineRow["FieldValue"]);
                        string geom = DBTool.ToString(lineRow["Geom"]);
                        bool exist=dtOper.Select(string.Format(" LayerName='{0}' and FieldValue='{1}' and ArriveManId={2}", layerName, layerArea, userId)).Length > 0;
                        if (exist) continue;
                        MapPoint hisMp = CreateMapPoint(hisPoint);
                        // Geom is stored by UpdateAreaLine as two "x,y" points joined by '|'. Only
                        // those first two points, the segment ends, are used.
                        string[] geomArr = geom.Split('|');
                        MapPoint[] geomMpArr = new MapPoint[2];
                        geomMpArr[0] = CreateMapPoint(geomArr[0]); geomMpArr[1] = CreateMapPoint(geomArr[1]);
                        MapPoint perMineMp = new MapPoint();
                        // Only a positive return from CalGetVerFoot goes on. Its out foot point is
                        // the reference for the distance test that follows.
                        bool isInLine = CalculateTool.CalGetVerFoot(geomMpArr, hisMp, out perMineMp) > 0;
                        if (!isInLine) continue;
                        double dist = CalculateTool.CalDistPntToPnt(perMineMp, hisMp);
                        // 50 is compared in the same units as the stored coordinates; a larger
                        // distance skips this segment for this point.
                        if (dist > 50) continue;
                        // One row is queued per matching point and segment pair, so a track
                        // crossing a segment at several points queues several rows.
                        // UpdateTaskCoverPipeLen later counts each FieldValue once.
                        string insertSql = string.Format(@"insert into CIV_PATROL_AREA_LINE_ARRIVE
                                         ([LayerName] ,[FieldName],[FieldValue] ,[ArrivePos],[ArriveManId] ,[ArriveTime])
                                          values('{0}','{1}','{2}','{3}',{4},'{5}')",
                                    layerName, fieldName, layerArea, hisPoint,userId,time);
                        addArr.Add(insertSql);
                    }
                }
                if (addArr.Count > 0)
                {
                    DataBaseHelper.ExecuteTransation(addArr);
                }
            }
        }

        private static MapPoint CreateMapPoint(string pos)
        {
            // Expects "x,y". Text without a comma throws an index exception, which propagates to
            // the caller.
            string[] arr = pos.Split(',');
            double x = DBTool.ToDouble(arr[0]);
            double y = DBTool.ToDouble(arr[1]);
            return new MapPoint(x, y);
        }

        #endregion

        #region 部分数据维护 
        /// <summary>
        /// 将区域的管段记录补充FieldName,FieldValue值（CIV_PATROL_AREA_LINE表中-有FieldName,FieldValue为空的）
        /// </summary>
        /// <param name="areaId"></param>
        /// <param name="mapService"></param>
        /// <param name="layerName"></param>
        /// <param name="rings"></param>
        public static void UpdateAreaLine(int areaId, string mapService, string layerName, string rings)
        {
            // Ensures CIV_PATROL_AREA_LINE exists, then asks the Module PatrolOper for the layer's
            // key points inside the area polygon. The area's rows are replaced: old rows are
            // deleted and the new ones inserted through ExecuteTransation. Deletion happens only
            // when at least one key point came back, so an empty or failed lookup keeps the
            // previous rows. Every exception is swallowed.
            try
            {
                string sqlExists = "";
                if (!DataBaseHelper.ExistTable("CIV_PATROL_AREA_LINE", out sqlExists))
                {
                    string sql = @"CREATE TABLE [dbo].[CIV_PATROL_AREA_LINE](
	                                    [ID] [bigint] IDENTITY(1,1) NOT NULL,
	                                    [AreaId] [bigint] NULL,
	                                    [Position] [varchar](50) NULL,
	                                    [Geom] [varchar](200) NULL,
	                                    [FieldName] [varchar](50) NULL,
	                                    [FieldValue] [varchar](50) NULL,
                                        [LayerName] [varchar](50) NULL,
                                        [PipeLen] [float] NULL,
                                     CONSTRAINT [PK_CIV_PATROL_AREA_LINE] PRIMARY KEY CLUSTERED 
                                    (
	                                    [ID] ASC
                                    )WITH (PAD_INDEX  = OFF, STATISTICS_NORECOMPUTE  = OFF, IGNORE_DUP_KEY = OFF, ALLOW_ROW_LOCKS  = ON, ALLOW_PAGE_LOCKS  = ON) ON [PRIMARY]
                                    ) ON [PRIMARY]
                                  ";
                    DataBaseHelper.ExecuteNonQuery(sql);
                }

                // The full name is required because this class is also named PatrolOper; the short
                // name would resolve to this class.
                MapGISCitySvr_Patrol_Standard.Module.PatrolOper po = new MapGISCitySvr_Patrol_Standard.Module.PatrolOper();
                string geomStr = po.CvtJosnToPointTxt(rings);
                // The layer name is passed in two argument positions. GetKeyPointsFromGisData's
                // handling of the rest is outside what this method relies on beyond a
                // keyPointList.
                KeyPointInfo pi = po.GetKeyPointsFromGisData(mapService, "", geomStr, layerName, layerName, "");
                if (pi == null) return;
                List<KeyPointEx> keyPointExs = pi.keyPointList;
                if (keyPointExs == null || keyPointExs.Count == 0) return;
                ArrayList sqlArr = new ArrayList();
                foreach (KeyPointEx ex in keyPointExs)
                {
                    // Each key point becomes one row. Its Geom is the "x,y|x,y" text that
                    // RecordPipeCoverInfo later splits, and its Lenth becomes the segment PipeLen
                    // summed by UpdateTaskCoverPipeLen.
                    string sql = string.Format(@"insert into CIV_PATROL_AREA_LINE (AreaId,Position,Geom,FieldName,FieldValue,LayerName,PipeLen)
                                    values ('{0}','{1}','{2}','{3}','{4}','{5}',{6})", areaId, ex.position, ex.Geom, ex.FiledName, ex.FiledVal, layerName,ex.Lenth);
                    sqlArr.Add(sql);
                }

                if (sqlArr.Count > 0)
                {
                    string sqlDel = string.Format("delete CIV_PATROL_AREA_LINE where AreaId={0}",areaId);
                    DataBaseHelper.ExecuteNonQuery(sqlDel);
                    DataBaseHelper.ExecuteTransation(sqlArr);
                }
            }
            catch
            {
            }
        }

        public static void UpdateTaskTotalLen(string taskTable, string nowStr)
        {
            // Copies each area's PipeLen into TotalLenth for live, dispatched tasks whose
            // TotalLenth is null, empty or 0. Tasks whose area ID is missing or not among the live
            // areas are skipped. Each update runs as its own statement.
            string sql = @" select * from [CIV_PATROL_AREA] where ([IsExist]=1 or [IsExist] is null) ";
            DataTable areaDt = DataBaseHelper.ExecuteDataTable(sql);

            string sqlTask = @"select * from " + taskTable + @" 
                             where ([IsExist]=1 or [IsExist] is null)
                             and [CheckState]='已派发'
                             and ([TotalLenth] is null or [TotalLenth]='' or TotalLenth=0)";
            DataTable dt = DataBaseHelper.ExecuteDataTable(sqlTask);
            if (dt == null)
            {
                return;
            }

            ArrayList sqlArr = new ArrayList();
            foreach (DataRow curTask in dt.Rows)
            {
                int taskID = DBTool.ToInt(curTask["ID"]);
                int areaId = DBTool.ToInt(curTask["AreaID"]);
                if (areaId <= 0) continue;
                // The area is looked up in memory by ID. An area whose PipeLen is still 0 writes
                // 0, so the task qualifies again on the next run.
                DataRow[] areaRow = areaDt.Select(string.Format(" ID={0} ", areaId));
                if (areaRow == null || areaRow.Length == 0) continue;
                float pipeLen = DBTool.ToFloat(areaRow[0]["PipeLen"]);
                string sqlUpdate = string.Format(@"update {0} set TotalLenth={1} where ID={2}", taskTable, pipeLen, taskID);
                DataBaseHelper.ExecuteNonQuery(sqlUpdate);
            }
        }

        #endregion

        #region 针对Android语音或气表
        /// <summary>
        /// 输入一个时间，得到当天指定的巡检类型下的userIDs,userNmaes，区域的几何对象
        /// </summary>
        /// <param name="type"></param>
        /// <param name="time"></param>
        /// <param name="statusCode"></param>
        /// <param name="errMsg"></param>
        /// <returns>当天的巡检人员列表基本信息</returns>
        public List<PatrolArriveModel> GetTaskArriveInfo(string type, string time, out string statusCode, out string errMsg)
        {
            // Finds tasks of the given code prefix that are active at the start of the requested
            // day, and collects each distinct user ID from their UserIDs lists. The name is taken
            // from the same position in UserNames. For every newly seen user, GetUserArriveInfo
            // builds the entry. The first database error returns the list built so far with
            // EX1001.
            statusCode = "0000";
            errMsg = "";

            // The day is the text before the first space of the time string. For example,
            // "yyyy-MM-dd HH:mm:ss" gives "yyyy-MM-dd 00:00:00" and "yyyy-MM-dd 23:59:59".
            if (string.IsNullOrWhiteSpace(time))
            {
                time = DateTime.Now.ToString();
            }

            string sql = "";
            string dayStart = time.Split(' ')[0] + " 00:00:00";
            string dayEnd = time.Split(' ')[0] + " 23:59:59";

            List<PatrolArriveModel> retList = new List<PatrolArriveModel>();
            List<string> userIds = new List<string>();
            List<string> userNames = new List<string>();
            // A task counts as active when it started at or before midnight and ends after it.
            // Code LIKE type% makes type a prefix of the task code.
            sql = "select distinct t.UserNames,t.UserIDs from CIV_PATROL_TASK t where t.StartTime <= '" + SqlEscape(dayStart) + "' and t.EndTime > '" + SqlEscape(dayStart) + "' and IsExist = 1 and Code like '" + SqlEscape(type) + "%'";
            DataTable dt = DataBaseHelper.ExecuteDataTable(sql, out errMsg);
            if (!string.IsNullOrWhiteSpace(errMsg))
            {
                statusCode = "EX1001";
                return retList;
            }
            foreach (DataRow dr in dt.Rows)
            {
                string ids = DBTool.ToString(dr["UserIDs"]);
                string names = DBTool.ToString(dr["UserNames"]);
                ids = ids.Trim(',');
                names = names.Trim(',');
                // IDs and names are paired by index after trimming commas. For example, ",23,43,"
                // and ",a,b," give 23 with a and 43 with b. The names list must be at least as
                // long as the IDs list.
                for (int j = 0; j < ids.Split(',').Length; j++)
                {
                    // Deduplication is by ID across all tasks, so a user assigned to several tasks
                    // yields one entry; that entry's totals come from GetUserArriveInfo.
                    if (!userIds.Contains(ids.Split(',')[j]))
                    {
                        userIds.Add(ids.Split(',')[j]);
                        userNames.Add(names.Split(',')[j]);
                        PatrolArriveModel ArriveModel = new PatrolArriveModel();

                        // The day's midnight text is passed, not the original time, so both
                        // methods use the same active-task rule.
                        ArriveModel = GetUserArriveInfo(type, dayStart, ids.Split(',')[j], names.Split(',')[j], out errMsg);
                        if (!string.IsNullOrWhiteSpace(errMsg))
                        {
                            statusCode = "EX1001";
                            return retList;
                        }
                        retList.Add(ArriveModel);
                    }
                }
            }

            return retList;
        }

        /// <summary>
        /// 输入一个时间，得到当天指定的巡检类型下的指定人员Id的 巡检区域，到位点数和需要巡检点数
        /// </summary>
        /// <param name="type"></param>
        /// <param name="startTime"></param>
        /// <param name="userId"></param>
        /// <param name="userName"></param>
        /// <param name="errMsg"></param>
        /// <returns>返回信息model</returns>
        public PatrolArriveModel GetUserArriveInfo(string type, string startTime, string userId, string userName, out string errMsg)
        {
            // Joins this user's active tasks of the given type with their area polygons, plus a
            // per-task count of CIV_PATROL_TASK_POINT rows whose ArriveMan is userId. TotalSum and
            // the counts are summed across tasks, and the codes and polygons are returned in row
            // order. Task membership is matched on UserNames with LIKE '%,name,%', so the stored
            // names must be comma-wrapped.
            errMsg = "";
            string sql = "";
            int ArriveSum = 0;
            int TotalSum = 0;
            List<string> code = new List<string>();
            List<string> areaPolygon = new List<string>();
            PatrolArriveModel retModel = new PatrolArriveModel();
            sql = @"select t3.Code,t3.TotalSum,t3.AreaPolygon,t4.到位点数 from 
                    (select t.*,t1.AreaPolygon from CIV_PATROL_TASK t 
                     left join CIV_PATROL_AREA t1 on t.AreaID = t1.ID 
                     where t.IsExist = 1 and t.Code like '" + SqlEscape(type) + "%' and t.StartTime <= '" + SqlEscape(startTime) + "' and t.EndTime > '" + SqlEscape(startTime) + "' and t.UserNames like '%," + SqlEscape(userName) + ",%') t3 " +
         "left join (select TaskID,COUNT(*) as 到位点数 from CIV_PATROL_TASK_POINT t2 " +
         "where ArriveMan = '" + SqlEscape(userId) + "' group by TaskID) t4 on t3.ID = t4.TaskID ";

            DataTable dt = DataBaseHelper.ExecuteDataTable(sql, out errMsg);
            // On error the model is returned unfilled, and errMsg tells the caller to stop.
            if (!string.IsNullOrWhiteSpace(errMsg)) return retModel;
            foreach (DataRow dr in dt.Rows)
            {
                code.Add(DBTool.ToString(dr["Code"]));
                areaPolygon.Add(DBTool.ToString(dr["AreaPolygon"]));
                TotalSum = TotalSum + DBTool.ToInt(dr["TotalSum"]);
                // The left join keeps tasks with no arrivals; their 到位点数 is null, which adds no
                // arrivals to the sum.
                ArriveSum = ArriveSum + DBTool.ToInt(dr["到位点数"]);
            }
            retModel.userID = userId;
            retModel.userName = userName;
            retModel.codes = code;
            retModel.areas = areaPolygon;
            // Both sums are returned as text, for example "12" and "30", to match the string
            // properties of the model.
            retModel.ArriveSum = DBTool.ToString(ArriveSum);
            retModel.TotalSum = DBTool.ToString(TotalSum);
            return retModel;
        }

        /// <summary>
        /// 输入一个时间和人员userID，得到当周和当天的巡检任务数量（通过polygon数量相加）.如果没有时间，就采用当前时间推算.
        /// </summary>
        /// <param name="userID"></param>
        /// <param name="time"></param>
        /// <param name="statusCode"></param>
        /// <param name="errMsg"></param>
        /// <returns>当周和当天的需要到位总和，已到总和，当天的事件上报信息</returns>
        public List<PatrolDetailsModel> GetUserWorkDetails(string userID, string time, out string statusCode, out string errMsg)
        {
            // Builds one model holding the user's day and week TotalSum totals and arrived-point
            // counts, plus today's reported event count per event type. Every step that fails
            // returns the still-empty list with EX1001 and a message naming that step. On success
            // the list holds exactly one element.
            statusCode = "0000";
            errMsg = "";
            string sql = "";
            string dayStartTime = "";
            string dayEndTime = "";
            //一周判断为周一至周日
            string weekStartTime = "";
            string weekEndTime = "";
            // Both branches compute the same bounds; the first only defaults time to now. The week
            // runs Monday 00:00:00 to Sunday 23:59:59.
            if (string.IsNullOrWhiteSpace(time))
            {
                time = DateTime.Now.ToString();
                dayStartTime = time.Split(' ')[0] + " 00:00:00";
                dayEndTime = time.Split(' ')[0] + " 23:59:59";
                DateTime aa = Convert.ToDateTime(time);
                // DayOfWeek gives Sunday as 0, so this remaps it to days since Monday. Wednesday
                // (3) becomes 2 and Sunday becomes 6. Subtracting that gives Monday.
                int a3 = Convert.ToInt32(aa.DayOfWeek);//周几
                a3 = a3 == 0 ? 6 : a3 - 1;
                int a4 = -1 * a3;
                aa = Convert.ToDateTime(time);
                aa = aa.AddDays(a4);
                weekStartTime = aa.ToString("yyyy-MM-dd") + " 00:00:00";
                aa = Convert.ToDateTime(time);
                a3 = Convert.ToInt32(aa.DayOfWeek);//周几
                // Sunday becomes 7, so 7 minus the weekday is the number of days to Sunday.
                // Wednesday gives +4 and Sunday gives +0.
                a3 = a3 == 0 ? 7 : a3;
                a4 = 7 - a3;
                aa = Convert.ToDateTime(time);
                aa = aa.AddDays(a4);
                weekEndTime = aa.ToString("yyyy-MM-dd") + " 23:59:59";
            }
            else
            {
                dayStartTime = time.Split(' ')[0] + " 00:00:00";
                dayEndTime = time.Split(' ')[0] + " 23:59:59";
                DateTime aa = Convert.ToDateTime(time);
                int a3 = Convert.ToInt32(aa.DayOfWeek);//周几
                a3 = a3 == 0 ? 6 : a3 - 1;
                int a4 = -1 * a3;
                aa = Convert.ToDateTime(time);
                aa = aa.AddDays(a4);
                weekStartTime = aa.ToString("yyyy-MM-dd") + " 00:00:00";
                aa = Convert.ToDateTime(time);
                a3 = Convert.ToInt32(aa.DayOfWeek);//周几
                a3 = a3 == 0 ? 7 : a3;
                a4 = 7 - a3;
                aa = Convert.ToDateTime(time);
                aa = aa.AddDays(a4);
                weekEndTime = aa.ToString("yyyy-MM-dd") + " 23:59:59";
            }

            PatrolDetailsModel retModel = new PatrolDetailsModel();
            List<PatrolDetailsModel> retList = new List<PatrolDetailsModel>();
            // Day totals come from tasks active at today's midnight. Membership uses the
            // comma-wrapped UserIDs format that FixPatrolTask writes.
            sql = "select * from CIV_PATROL_TASK t where t.IsExist = 1 and t.StartTime <= '" + SqlEscape(dayStartTime) + "' and t.EndTime > '" + SqlEscape(dayStartTime) + "' and t.UserIDs like '%," + SqlEscape(userID) + ",%'";
            DataTable dt = DataBaseHelper.ExecuteDataTable(sql, out errMsg);
            if (!string.IsNullOrWhiteSpace(errMsg))
            {
                statusCode = "EX1001";
                errMsg = "获取当天任务需要到位总和失败" + errMsg;
                return retList;
            }
            int dayTotalSum = 0;
            foreach (DataRow dr in dt.Rows)
            {
                dayTotalSum += DBTool.ToInt(dr["TotalSum"]);
            }
            retModel.dayTotalSum = DBTool.ToString(dayTotalSum);

            // Only points marked arrived, with both ArriveMan and ArriveTime set, by this user and
            // within the same task set are counted.
            sql = @"  select COUNT(*) from CIV_PATROL_TASK_POINT t 
                        where IsArrive = 1 and ArriveMan is not null and ArriveTime is not null and ArriveMan = '" + SqlEscape(userID) + @"' 
                        and TaskID in (select ID from CIV_PATROL_TASK t where t.IsExist = 1 
                        and t.StartTime <= '" + SqlEscape(dayStartTime) + "' and t.EndTime > '" + SqlEscape(dayStartTime) + "' and t.UserIDs like '%," + SqlEscape(userID) + ",%')";
            string dayArriveSum = DBTool.ToString(DataBaseHelper.ExecuteScalar(sql, out errMsg));
            if (!string.IsNullOrWhiteSpace(errMsg))
            {
                statusCode = "EX1001";
                errMsg = "获取当天任务到位总和失败" + errMsg;
                return retList;
            }
            retModel.dayArriveSum = dayArriveSum;

            // Week totals use tasks active at Monday 00:00:00. A task that starts later in the
            // week is not included.
            sql = "select * from CIV_PATROL_TASK t where t.IsExist = 1 and t.StartTime <= '" + SqlEscape(weekStartTime) + "' and t.EndTime > '" + SqlEscape(weekStartTime) + "' and t.UserIDs like '%," + SqlEscape(userID) + ",%'";

            DataTable dt1 = DataBaseHelper.ExecuteDataTable(sql, out errMsg);
            if (!string.IsNullOrWhiteSpace(errMsg))
            {
                statusCode = "EX1001";
                errMsg = "获取本周任务需要到位总和失败" + errMsg;
                return retList;
            }
            int weekTotalSum = 0;
            foreach (DataRow dr in dt1.Rows)
            {
                weekTotalSum += DBTool.ToInt(dr["TotalSum"]);
            }
            retModel.weekTotalSum = DBTool.ToString(weekTotalSum);

            sql = @"  select COUNT(*) from CIV_PATROL_TASK_POINT t 
                        where IsArrive = 1 and ArriveMan is not null and ArriveTime is not null and ArriveMan = '" + SqlEscape(userID) + @"' 
                        and TaskID in (select ID from CIV_PATROL_TASK t where t.IsExist = 1 
                        and t.StartTime <= '" + SqlEscape(weekStartTime) + "' and t.EndTime > '" + SqlEscape(weekStartTime) + "' and t.UserIDs like '%," + SqlEscape(userID) + ",%')";
            string weekArriveSum = DBTool.ToString(DataBaseHelper.ExecuteScalar(sql, out errMsg));
            if (!string.IsNullOrWhiteSpace(errMsg))
            {
                statusCode = "EX1001";
                errMsg = "获取本周任务到位总和失败" + errMsg;
                return retList;
            }
            retModel.weekArriveSum = weekArriveSum;

            // Each configured pair of event name and main table becomes one count query. The table
            // name is taken from configuration and concatenated as it stands.
            sql = @"select distinct 事件名称,事件主表 from 工单事件配置表";
            DataTable eventDir = DataBaseHelper.ExecuteDataTable(sql, out errMsg);
            if (!string.IsNullOrWhiteSpace(errMsg))
            {
                statusCode = "EX1001";
                errMsg = "获取事件信息失败" + errMsg;
                return retList;
            }
            sql = "";
            // The first part has no UNION prefix; every later part is appended with one. Each part
            // counts today's non-deleted reports whose reporter name maps to this user ID in
            // FLOW_USERS.
            for (int i = 0; i < eventDir.Rows.Count; i++)
            {
                DataRow eventType = eventDir.Rows[i];
                if (i != 0)
                {
                    // UNION drops identical rows, so two configuration rows with the same table
                    // and event name produce a single count row.
                    sql = sql + @" union 
                            select COUNT(*) as 数量,事件名称 from " + DBTool.ToString(eventType["事件主表"]) + @" t 
                            left join FLOW_USERS t1 on t.上报人名称 = t1.名称 where (是否删除 is null or 是否删除 <>1) 
                            and 上报时间 between '" + SqlEscape(dayStartTime) + "' and '" + SqlEscape(dayEndTime) + "' and t1.用户ID = '" + SqlEscape(userID) + "' and t.事件名称 = '" + SqlEscape(DBTool.ToString(eventType["事件名称"])) + "' group by 事件名称";
                }
                else
                {
                    sql = sql + @"select COUNT(*) as 数量,事件名称 from " + DBTool.ToString(eventType["事件主表"]) + @" t 
                            left join FLOW_USERS t1 on t.上报人名称 = t1.名称 where (是否删除 is null or 是否删除 <>1) 
                            and 上报时间 between '" + SqlEscape(dayStartTime) + "' and '" + SqlEscape(dayEndTime) + "' and t1.用户ID = '" + SqlEscape(userID) + "' and t.事件名称 = '" + SqlEscape(DBTool.ToString(eventType["事件名称"])) + "' group by 事件名称";
                }
            }
            DataTable eventNub = DataBaseHelper.ExecuteDataTable(sql, out errMsg);
            if (!string.IsNullOrWhiteSpace(errMsg))
            {
                statusCode = "EX1001";
                errMsg = "获取事件信息失败" + errMsg;
                return retList;
            }
            // Every row of the union, meaning each event type with at least one report today,
            // becomes one name and count entry.
            foreach (DataRow dr in eventNub.Rows)
            {
                reportEventNub eventNubs = new reportEventNub();
                eventNubs.eventName = DBTool.ToString(dr["事件名称"]);
                eventNubs.eventNub = DBTool.ToString(dr["数量"]);
                retModel.eventInfo.Add(eventNubs);
            }
            retList.Add(retModel);
            return retList;
        }
        #endregion

        /// <summary>
        /// 关键点导入解析
        /// </summary>
        /// <param name="filePath"></param>
        /// <param name="statusCode"></param>
        /// <param name="errMsg"></param>
        /// <returns></returns>
        public List<KeyPointModal> ExportKeyPointList(string filePath, out string statusCode, out string errMsg)
        {
            // Uses the same file resolution and sheet reading as ExportList, but with no 编号 or
            // layer checks. Each row maps to a KeyPointModal: 级别 equal to "需反馈" gives type "1",
            // anything else "0", and 备注 and the coordinates are copied as text. The 级别 and 备注
            // columns must exist; a missing column throws out of this method.
            statusCode = "0000";
            errMsg = "";
            List<KeyPointModal> retList = new List<KeyPointModal>();

            bool backIsFTPFile = true;
            string FixFilePath = GetFileFinalPath(filePath, out errMsg, out statusCode, out backIsFTPFile);
            if (errMsg != "" || statusCode != "0000" || string.IsNullOrWhiteSpace(FixFilePath))
            {
                return null;
            }

            Results<DataTable> excelResult = ImportExcelFile(FixFilePath);
            if (excelResult == null)
            {
                return null;
            }

            if (excelResult.say.errMsg != "")
            {
                errMsg = excelResult.say.errMsg;
                statusCode = excelResult.say.statusCode;
                return retList;
            }

            // As in ExportList, an empty result sets 1003 but still returns the empty list through
            // the end of the method.
            if (excelResult.getMe.Count == 0)
            {
                errMsg = "导入数据没有记录";
                statusCode = "1003";
            }

            foreach (DataTable tempDt in excelResult.getMe)
            {
                if (tempDt == null || tempDt.Rows.Count == 0) continue;
                foreach (DataRow curRow in tempDt.Rows)
                {
                    KeyPointModal kp = new KeyPointModal();
                    //级别
                    kp.type = DBTool.ToString(curRow["级别"]) == "需反馈" ? "1" : "0";
                    //备注
                    kp.remark = DBTool.ToString(curRow["备注"]);
                    //坐标
                    kp.x = DBTool.ToString(curRow["横座标"]);
                    kp.y = DBTool.ToString(curRow["纵座标"]);
                    retList.Add(kp);
                }
            }

            return retList;
        }

        #region 巡检到位

        /// <summary>
        /// 在当前位置签到
        /// </summary>
        /// <param name="id"></param>
        /// <param name="userId"></param>
        /// <param name="arriveMan"></param>
        /// <param name="location"></param>
        /// <param name="accuracy"></param>
        public string ArrivePointByID(string id, string userId, string arriveMan, string location, string accuracy)
        {
            // Records a check-in at a task point. If accuracy is given and exceeds the configured
            // GPS requirement, it refuses. If location is given, it transforms the location, and
            // refuses when the straight-line distance to the point's stored Position exceeds the
            // configured radius. Otherwise it marks the point arrived by userId at the current
            // time and increments the task's ArriveSum. It returns an empty string on success, or
            // a message.
            string errMsg = "";
            try
            {
                //先获得该站点的坐标和精度标准，操作坐标返回信息
                string sql = "SELECT NODEVALUE FROM SYSDATADICTIONARY WHERE PARENTID IN (SELECT NODEID FROM SYSDATADICTIONARY WHERE NODENAME='手持参数配置') AND NODENAME='GPS坐标精度要求'";
                double jd = DBTool.ToDouble(DataBaseHelper.ExecuteScalar(sql));
                // An empty accuracy skips this check entirely; the threshold is still read.
                if (!string.IsNullOrWhiteSpace(accuracy))
                {
                    if (DBTool.ToDouble(accuracy) > jd)
                    {
                        errMsg = "gps定位当前的精度为：" + accuracy + "大于标准要求：" + jd;
                        return errMsg;
                    }
                }
                if (!string.IsNullOrWhiteSpace(location))
                {
                    double x_bef = DBTool.ToDouble(location.Split(',')[0]);
                    double y_bef = DBTool.ToDouble(location.Split(',')[1]);
                    double x = 0;
                    double y = 0;
                    // The second part of location is passed first and the first part second. For
                    // example, "a,b" becomes CoorTransForward(b, a), and the outputs are compared
                    // with the stored Position in x,y order.
                    CoorTrans.CoorTransForward(y_bef, x_bef, out x, out y);
                    sql = "SELECT NODEVALUE FROM SYSDATADICTIONARY WHERE PARENTID IN (SELECT NODEID FROM SYSDATADICTIONARY WHERE NODENAME='手持参数配置') AND NODENAME='设备巡检到位半径'";
                    double bj = DBTool.ToDouble(DataBaseHelper.ExecuteScalar(sql));

                    string pos = DBTool.ToString(DataBaseHelper.ExecuteScalar("select Position from CIV_PATROL_TASK_POINT where ID = '" + SqlEscape(id) + "'"));
                    double x_temp = DBTool.ToDouble(pos.Split(',')[0]);
                    double y_temp = DBTool.ToDouble(pos.Split(',')[1]);
                    // This is plain Euclidean distance. For example, a transformed (3,4) against a
                    // stored (0,0) gives 5, which passes a radius of 10.
                    double length = Math.Sqrt(Math.Pow(y - y_temp, 2) + Math.Pow(x - x_temp, 2));
                    if (length > bj)
                    {
                        errMsg = "当前位置距离该设备的距离大于到位预设值：" + bj;
                        return errMsg;
                    }
                }

                //操作数据库
                string nowStr = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");
                string sqlParse = @"update CIV_PATROL_TASK_POINT set IsArrive = '1',ArriveMan = '" + SqlEscape(userId) + "',ArriveTime ='" + nowStr + @"'
                                  where ID = '" + SqlEscape(id) + "'";
                // ArriveSum changes only when the point update reported no error. It is read,
                // increased by one and written back as separate statements.
                DataBaseHelper.ExecuteNonQuery(sqlParse, out errMsg);
                if (string.IsNullOrWhiteSpace(errMsg))
                {
                    //更改已到总数
                    string taskId = DBTool.ToString(DataBaseHelper.ExecuteScalar("select TaskId from CIV_PATROL_TASK_POINT where ID='" + SqlEscape(id) + "'"));
                    int arriveNum = DBTool.ToInt(DataBaseHelper.ExecuteScalar("select ArriveSum from CIV_PATROL_TASK where ID = '"
                        + SqlEscape(taskId) + "'")) + 1;
                    DataBaseHelper.ExecuteNonQuery(string.Format("update CIV_PATROL_TASK set ArriveSum = '{0}' where ID = '{1}'",
                        arriveNum, SqlEscape(taskId)));
                }
            }
            catch (Exception e)
            {
                // Any exception, such as location or Position text lacking a comma, becomes
                // "到位失败，" followed by the exception message.
                errMsg = "到位失败，" + e.Message;
            }

            return errMsg;
        }
        #endregion

        private static string SqlEscape(string value)
        {
            // Doubles every single quote so that the value can sit inside a single-quoted SQL
            // literal. For example, "a'b" becomes "a''b". Null stays null.
            return value == null ? null : value.Replace("'", "''");
        }

        private static bool IsUnderFolder(string baseDir, string fullPath)
        {
            // Both paths are resolved with GetFullPath, so ".." segments are applied before
            // comparing. A trailing separator is added so that "UpLoadFiles2\f" doesn't count as
            // inside "UpLoadFiles". The comparison ignores case. Any exception from path
            // resolution returns false.
            try
            {
                string basePath = Path.GetFullPath(baseDir);
                if (!basePath.EndsWith(Path.DirectorySeparatorChar.ToString()))
                {
                    basePath += Path.DirectorySeparatorChar;
                }
                return Path.GetFullPath(fullPath).StartsWith(basePath, StringComparison.OrdinalIgnoreCase);
            }
            catch (Exception)
            {
                return false;
            }
        }
    }
}
