/*
 * Serves leak-patrol plans and tasks from the patrol database. It creates and updates plans along
 * with their area rings and key points, reads plans, sub-plans and tasks back as nested objects,
 * patches task columns, and turns an uploaded Excel sheet into key-point positions. Caller values
 * are spliced into SQL text after passing through SqlText, which doubles single quotes, or through
 * SqlNumber and SqlNumberList, which reparse them as long and throw on anything else. Area input
 * arrives as three '|'-separated lists of rings, types and colors that must line up by index. The
 * read methods turn joined rows into objects by looking up an already-built parent by ID before
 * creating a new one.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using Newtonsoft.Json;
using System.Collections;
using NPOI.XSSF.UserModel;
using NPOI.HSSF.UserModel;
using NPOI.SS.UserModel;
using Peldavia.MapGISCitySvr.Leak_SX;
using DatabaseDAL;
using Peldavia.MapGISCitySvr.Lawer.Base;
// The upload parser is 048's, which no part of this family holds.
using HttpMultipartParser = CityServer.Lawer.HttpMultipartParser;

namespace Peldavia.MapGISCitySvr.Plug.ServiceManage
{
    /// <summary>
    /// 泄漏点服务
    /// </summary>
    public class Leak_SX : ILeak_SXFactory, IServiceFactory, ICloneable
    {
        /// <summary>
        /// 插入出巡计划
        /// </summary>
        public InsertLeakPlanResult InsertLeakPlan(int PlanType, string PlanName, string PlanAddr, string UserName, string UserID, string AreaRings, string AreaType, string AreaColor, string pointList, bool AllowSameName)
        {
            // Builds the plan in three stages: the plan row, then its area rows, then its key
            // points. It stops at the first stage that fails. The stages are separate database
            // calls, so when a later stage fails the earlier inserts have already been executed.
            InsertLeakPlanResult _InsertLeakPlanResult = new InsertLeakPlanResult();
            try
            {
                string dbSql = "";
                // With AllowSameName false, only a plan whose ISEXIST is 1 and whose name matches
                // blocks the insert. Rows with any other ISEXIST value do not count as a clash.
                if (!AllowSameName)
                {
                    dbSql = "select ID from SX_LEAK_PLAN where ISEXIST=1 and Name='" + SqlText(PlanName) + "'";
                    DataTable dresult = DatabaseHelper.PatrolDBInstance.ExcuteDataTable(dbSql);
                    if (dresult != null && dresult.Rows.Count > 0)
                    {
                        _InsertLeakPlanResult.rnt.IsSuccess = false;
                        _InsertLeakPlanResult.rnt.Msg = "此计划名称已经存在，请更换名称！";
                        return _InsertLeakPlanResult;
                    }
                }
                //插入计划
                dbSql = "insert into SX_LEAK_PLAN (Name,Position,UserName,UserID,CreateTime,PlanType,ISEXIST) values ('" + SqlText(PlanName) + "','" + SqlText(PlanAddr) + "','" + SqlText(UserName) + "','" + SqlText(UserID) + "'," + DatabaseHelper.PatrolDBInstance.Oper.GetDbSystemDate() + "," + PlanType + ",1);" + "SELECT @@IDENTITY";
                // The insert and SELECT @@IDENTITY go out in one batch, so the scalar returned is
                // the identity of the new plan row. The text returned by GetDbSystemDate is
                // spliced in unquoted, as an SQL expression for CreateTime.
                string ID = Convert.ToString(DatabaseHelper.PatrolDBInstance.ExecuteScalar(dbSql));
                // Convert.ToString turns a null scalar into an empty string, and Convert.ToInt32
                // then throws on it. That exception lands in the catch below and is reported as a
                // failed result carrying its message.
                _InsertLeakPlanResult.PlanID = Convert.ToInt32(ID);
                // Areas are written only when all three lists are non-blank. If any one of them is
                // blank, areas are skipped without a message and the plan is still created.
                if (!string.IsNullOrWhiteSpace(AreaRings) && !string.IsNullOrWhiteSpace(AreaType) && !string.IsNullOrWhiteSpace(AreaColor))
                {
                    // Index i of each list describes one area. For example, rings "r1|r2", types
                    // "1|2" and colors "red|blue" give two rows: (1, r1, red) and (2, r2, blue).
                    string[] rLineStr = AreaRings.Split('|');
                    string[] strArType = AreaType.Split('|');
                    string[] strArColor = AreaColor.Split('|');

                    // Unequal list lengths reject the area input, but the plan row inserted above
                    // has already been written by this point.
                    if ((rLineStr.Length == strArType.Length) && (rLineStr.Length == strArColor.Length))
                    {

                        dbSql = "";
                        for (int i = 0; i < rLineStr.Length; i++)
                        {
                            // All area inserts are concatenated into one batch. SqlNumber throws
                            // on a non-numeric type before anything is sent to the database.
                            dbSql += "insert into SX_LEAK_PLAN_REG_LINE (PlanID,AreaType,AreaRange,Color) values (" + ID + "," + SqlNumber(strArType[i]) + ",'" + SqlText(rLineStr[i]) + "','" + SqlText(strArColor[i]) + "');";
                        }
                        // The whole batch is judged by a single affected-row count, and zero or
                        // less counts as failure.
                        if (DatabaseHelper.PatrolDBInstance.ExecuteNonQuery(dbSql) <= 0)
                        {
                            _InsertLeakPlanResult.rnt.IsSuccess = false;
                            _InsertLeakPlanResult.rnt.Msg = "插入区域失败！";
                            return _InsertLeakPlanResult;
                        }
                        _InsertLeakPlanResult.rnt.IsSuccess = true;
                        _InsertLeakPlanResult.rnt.Msg = "";
                    }
                    else
                    {
                        _InsertLeakPlanResult.rnt.IsSuccess = false;
                        _InsertLeakPlanResult.rnt.Msg = "区域信息格式有误！";
                        return _InsertLeakPlanResult;
                    }
                }
                // Key points are inserted only when the identity conversion produced a positive
                // plan ID. Any other value reports the plan insert as failed.
                if (_InsertLeakPlanResult.PlanID > 0)
                {
                    if (!string.IsNullOrWhiteSpace(pointList))
                    {

                        // pointList is a JSON array of key points, and only Position and Remark
                        // are stored from it. The new plan's ID is used instead of any PlanID in
                        // the JSON. A JSON literal null yields a null list, which makes the
                        // foreach throw into the catch.
                        List<LeakPlanKeyPointBase> keyPointList = JsonConvert.DeserializeObject<List<LeakPlanKeyPointBase>>(pointList);
                        foreach (LeakPlanKeyPointBase keyPoint in keyPointList)
                        {
                            // Each key point is sent as its own statement, unlike the area batch.
                            // A failure partway through therefore returns with the earlier points
                            // already written.
                            dbSql = string.Format("insert into SX_LEAK_PLAN_KEYPOINT (PlanID,Position,Remark) values ({0},'{1}','{2}')", _InsertLeakPlanResult.PlanID, SqlText(keyPoint.Position), SqlText(keyPoint.Remark));

                            //执行SQL语句，如果没有数据被影响就跳出循环
                            if (DatabaseHelper.PatrolDBInstance.ExecuteNonQuery(dbSql) <= 0)
                            {
                                _InsertLeakPlanResult.rnt.Msg = "插入计划关键点出错";
                                _InsertLeakPlanResult.rnt.IsSuccess = false;
                                return _InsertLeakPlanResult;
                            }
                        }

                    }
                    _InsertLeakPlanResult.rnt.IsSuccess = true;
                    _InsertLeakPlanResult.rnt.Msg = "";
                }
                else
                {
                    _InsertLeakPlanResult.rnt.IsSuccess = false;
                    _InsertLeakPlanResult.rnt.Msg = "插入计划失败";
                }
            }
            catch (Exception e)
            {
                // Any exception ends up here as a failed result carrying the exception's message,
                // whether it comes from a non-numeric area type, malformed JSON or a database
                // error.
                _InsertLeakPlanResult.rnt.IsSuccess = false;
                _InsertLeakPlanResult.rnt.Msg = e.Message;
            }
            return _InsertLeakPlanResult;
        }

        /// <summary>
        /// Saves the uploaded workbook to a fresh folder and converts its first sheet to a table
        /// through ImportExcelFile. It then deletes the folder and maps each row's x and y columns
        /// to a key point whose Position is "x,y". Nothing is written to the database.
        /// </summary>
        public LeakPlanKeyPointResult ExportKeyPointList(Stream stream)
        {
            LeakPlanKeyPointResult LeakPlanKeyPointsResult = new LeakPlanKeyPointResult();
            try
            {
                //解析请求输入流
                HttpMultipartParser rp = new HttpMultipartParser(stream, "filedata");

                //将数据写到指定目录文件
                string uploadName = Path.GetFileName(rp.Filename);
                // The folder name is the upload name up to its first '.', followed by a new GUID,
                // so two uploads of the same file never share a folder. For example,
                // "points.v2.xlsx" gets a folder named "points" plus a GUID, while the file inside
                // keeps its full name, whose extension ImportExcelFile reads.
                string fileName = uploadName.Split('.')[0] + Guid.NewGuid(); 
                // Path.GetFileName above strips any directory part the client sent, so the file
                // always lands inside this folder under EquipmentData in the configured upload
                // root.
                string UploadFilePath = EnvironmentTool.OutFilesUploadPath + "EquipmentData\\" + fileName;
                //文件夹是否存在  
                if (!Directory.Exists(UploadFilePath))
                {
                    Directory.CreateDirectory(UploadFilePath);
                }
                // From here UploadFilePath names the file itself; the Substring call further down
                // cuts it back to the folder for deletion.
                UploadFilePath = UploadFilePath + "\\" + uploadName;
                using (FileStream fsw = new FileStream(UploadFilePath, FileMode.Create, FileAccess.Write))
                {
                    fsw.Write(rp.FileContents, 0, rp.FileContents.Length);
                    fsw.Flush();
                }
                //初始化
                DataTableResult dataTableResult = new DataTableResult();
                //excel转table
                if (UploadFilePath != null)
                {
                    dataTableResult = Leak_SX.ImportExcelFile(UploadFilePath);
                }
                // Cutting at the last backslash recovers the folder. It is then deleted
                // recursively, and a failed delete is ignored so that the import result is still
                // returned.
                UploadFilePath = UploadFilePath.Substring(0, UploadFilePath.LastIndexOf("\\"));
                if (System.IO.Directory.Exists(UploadFilePath))
                {
                    try
                    {
                        System.IO.Directory.Delete(UploadFilePath, true);
                    }
                    catch (Exception)
                    {
                    }
                }
                // Any message set by ImportExcelFile, such as the missing-coordinate-columns one,
                // makes the whole upload fail.
                if (dataTableResult.rnt.Msg != "")
                {
                    LeakPlanKeyPointsResult.rnt.Msg = dataTableResult.rnt.Msg;
                    LeakPlanKeyPointsResult.rnt.IsSuccess = false;
                    LeakPlanKeyPointsResult.LeakPlanKeyPoints = null;
                    return LeakPlanKeyPointsResult;
                }
                // Only the first table is used. ImportExcelFile produces at most one table.
                DataTable tableResult = dataTableResult.DataTables.Count > 0 ? dataTableResult.DataTables[0] : null;
                if (tableResult == null)
                {
                    LeakPlanKeyPointsResult.rnt.Msg = "导入数据没有记录";
                    LeakPlanKeyPointsResult.rnt.IsSuccess = false;
                    LeakPlanKeyPointsResult.LeakPlanKeyPoints = null;
                    return LeakPlanKeyPointsResult;
                }
                // These are the canonical header names that ImportExcelFile renames every x and y
                // variant to, so only these two names are looked up.
                string x = "横坐标";
                string y = "纵坐标";
                foreach (DataRow row in tableResult.Rows)
                {
                    try
                    {
                        //新增表设置导入值
                        LeakPlanKeyPointBase keyPoint = new LeakPlanKeyPointBase();
                        // A single row with a blank x or y aborts the whole import and discards
                        // the points gathered so far. If one coordinate column is entirely absent,
                        // row[x] or row[y] throws for every row, the inner catch skips each row,
                        // and the result still succeeds with no points.
                        if (string.IsNullOrWhiteSpace(row[x].ToString()) || string.IsNullOrWhiteSpace(row[y].ToString()))
                        {
                            LeakPlanKeyPointsResult.rnt.Msg = "有记录坐标值为空，未导入，请检查";
                            LeakPlanKeyPointsResult.rnt.IsSuccess = false;
                            LeakPlanKeyPointsResult.LeakPlanKeyPoints = null;
                            return LeakPlanKeyPointsResult;
                        }
                        // For example, x "512.3" and y "88.1" give Position "512.3,88.1".
                        keyPoint.Position = row[x].ToString() + "," + row[y].ToString();
                        //添加到新增表
                        LeakPlanKeyPointsResult.LeakPlanKeyPoints.Add(keyPoint);

                    }
                    catch (Exception)
                    {

                    }
                }
            }
            catch (Exception e)
            {
                LeakPlanKeyPointsResult.rnt.Msg = e.Message;
                LeakPlanKeyPointsResult.rnt.IsSuccess = false;
                LeakPlanKeyPointsResult.LeakPlanKeyPoints = null;
                return LeakPlanKeyPointsResult;
            }
            // Success is reported even when every row was skipped by the inner catch.
            LeakPlanKeyPointsResult.rnt.IsSuccess = true;
            return LeakPlanKeyPointsResult;
        }
        /// <summary>   
        /// 读取excel文件中第一张sheet页内容，并放到DataTables
        /// </summary>   
        /// <param name="filePath">文件路径</param>
        public static DataTableResult ImportExcelFile(string filePath)
        {
            // The two branches differ only in their NPOI workbook types: HSSF reads the binary
            // .xls format and XSSF reads .xlsx. The extension is compared in lowercase, so ".XLSX"
            // also matches. Any other extension adds no table and leaves the result as
            // constructed.
            DataTableResult tableResult = new DataTableResult();
            //xls的读取 
            if (Path.GetExtension(filePath).ToLower() == ".xls")
            {
                // The empty workbook is replaced by the one loaded from the file. The stream is
                // closed once loading finishes.
                HSSFWorkbook workBook = new HSSFWorkbook();

                using (FileStream fs = new FileStream(filePath, FileMode.Open, FileAccess.Read))
                {

                    workBook = new HSSFWorkbook(fs);
                }

                DataTable dt = new DataTable();
                // Every sheet is enumerated, but only sheet 0 is turned into columns and rows.
                // Later sheets just have their first row fetched.
                for (int n = 0; n < workBook.NumberOfSheets; n++)
                {
                    ISheet sheet = workBook.GetSheetAt(n);
                    IEnumerator rows = sheet.GetRowEnumerator();
                    rows.MoveNext();
                    HSSFRow headerRow = (HSSFRow)rows.Current;
                    if (n == 0)//只读取第一张sheet
                    {
                        // The header loop is bounded by LastCellNum of the row at index 0, which
                        // is one past its last cell index. A missing header cell makes GetCell
                        // return null, and the ToString call then throws out of this method.
                        for (int j = 0; j < sheet.GetRow(n).LastCellNum; j++)
                        {
                            string colCell = ((HSSFCell)headerRow.GetCell(j)).ToString();
                            // Header normalization: for example "X坐标", "x座标" and "横座标" all become
                            // "横坐标", and the y spellings become "纵坐标".
                            if (colCell == "x坐标" || colCell == "X坐标" || colCell == "横坐标" || colCell == "横座标" || colCell == "X座标" || colCell == "x座标")
                            {
                                colCell = "横坐标";
                            }
                            else if (colCell == "y坐标" || colCell == "Y坐标" || colCell == "纵坐标" || colCell == "纵座标" || colCell == "Y座标" || colCell == "y座标")
                            {
                                colCell = "纵坐标";
                            }
                            // DataTable rejects a duplicate column name. Two headers that map to
                            // the same canonical name, such as "x坐标" and "横坐标", therefore throw
                            // here.
                            dt.Columns.Add(colCell);
                        }
                        // The template is rejected only when both canonical columns are absent. A
                        // sheet that has just one of them passes this check.
                        if (!dt.Columns.Contains("横坐标") && !dt.Columns.Contains("纵坐标"))
                        {
                            tableResult.rnt.Msg = "导入模板有误,没有横坐标纵坐标";
                            tableResult.rnt.IsSuccess = false;
                            tableResult.DataTables = null;
                            return tableResult;
                        }
                        // Each data row is copied cell by cell by position, so cell i lands in
                        // column i. A row with more cells than the header has columns makes dr[i]
                        // throw IndexOutOfRangeException.
                        while (rows.MoveNext())
                        {
                            //获取当前行
                            HSSFRow row = (HSSFRow)rows.Current;
                            DataRow dr = dt.NewRow();
                            for (int i = 0; i < row.LastCellNum; i++)
                            {
                                ICell cell = row.GetCell(i);
                                if (cell == null)
                                {
                                    dr[i] = null;
                                }
                                else
                                {
                                    // Values are stored as NPOI's display string for the cell, not
                                    // as typed numbers.
                                    dr[i] = cell.ToString();
                                }

                            }
                            dt.Rows.Add(dr);
                        }
                    }
                }
                // The table is added after the sheet loop, even when it holds only headers.
                tableResult.DataTables.Add(dt);
            }
            //xlsx数据读入
            else if (Path.GetExtension(filePath).ToLower() == ".xlsx")
            {
                // The .xlsx branch mirrors the .xls one step for step, with XSSF types in place of
                // HSSF.
                XSSFWorkbook xWorkBook = new XSSFWorkbook();

                using (FileStream fs = new FileStream(filePath, FileMode.Open, FileAccess.Read))
                {
                    xWorkBook = new XSSFWorkbook(fs);
                }

                DataTable dtx = new DataTable();
                for (int n = 0; n < xWorkBook.NumberOfSheets; n++)
                {
                    ISheet sheet = xWorkBook.GetSheetAt(n);
                    IEnumerator rows = sheet.GetRowEnumerator();
                    rows.MoveNext();
                    XSSFRow headerRow = (XSSFRow)rows.Current;
                    if (n == 0)//只读取第一张sheet
                    {
                        for (int j = 0; j < sheet.GetRow(n).LastCellNum; j++)
                        {
                            string colCell = ((ICell)headerRow.GetCell(j)).ToString();
                            if (colCell == "x坐标" || colCell == "X坐标" || colCell == "横坐标" || colCell == "横座标" || colCell == "X座标" || colCell == "x座标")
                            {
                                colCell = "横坐标";
                            }
                            else if (colCell == "y坐标" || colCell == "Y坐标" || colCell == "纵坐标" || colCell == "纵座标" || colCell == "Y座标" || colCell == "y座标")
                            {
                                colCell = "纵坐标";
                            }
                            dtx.Columns.Add(colCell);
                        }
                        if (!dtx.Columns.Contains("横坐标") && !dtx.Columns.Contains("纵坐标"))
                        {
                            tableResult.rnt.Msg = "导入模板有误,没有横坐标纵坐标";
                            tableResult.rnt.IsSuccess = false;
                            tableResult.DataTables = null;
                            return tableResult;
                        }
                        while (rows.MoveNext())
                        {
                            //获取当前行
                            XSSFRow row = (XSSFRow)rows.Current;
                            DataRow dr = dtx.NewRow();
                            for (int i = 0; i < row.LastCellNum; i++)
                            {
                                ICell cell = row.GetCell(i);
                                if (cell == null)
                                {
                                    dr[i] = null;
                                }
                                else
                                {
                                    dr[i] = cell.ToString();
                                }
                            }
                            dtx.Rows.Add(dr);
                        }
                    }
                }
                tableResult.DataTables.Add(dtx);
            }
            // For an extension other than .xls or .xlsx, no table is added and no message is set.
            return tableResult;
        }
        /// <summary>
        /// 获取出巡计划查询
        /// </summary>
        public GetLeakPlanResult GetLeakPlan(string IDList)
        {
            // The left join yields one row per area, or a single row with null area columns for a
            // plan without areas. Rows are folded into one LeakPlanBase per plan ID.
            GetLeakPlanResult getLeakPlanResult = new GetLeakPlanResult();
            getLeakPlanResult.rnt.IsSuccess = true;
            try
            {
                string dbSql = "select t1.ID,t1.Name,t1.Position,t1.UserName,t1.UserID,t1.CreateTime,t2.ID as AreaID,t2.AreaType,t2.AreaRange,t2.Color  from SX_LEAK_PLAN t1 left join SX_LEAK_PLAN_REG_LINE t2 on t1.ID=t2.PlanID";
                // For example, IDList "3,7" adds "where t1.ID in (3,7)". A blank IDList returns
                // every plan, whatever its ISEXIST value.
                if (!string.IsNullOrWhiteSpace(IDList))
                {
                    dbSql += " where t1.ID in (" + SqlNumberList(IDList) + ")";
                }
                DataTable infoRows = DatabaseHelper.PatrolDBInstance.ExcuteDataTable(dbSql);
                if (infoRows != null && infoRows.Rows.Count > 0)
                {
                    for (int i = 0; i < infoRows.Rows.Count; i++)
                    {
                        try
                        {

                            string strPlanID = infoRows.Rows[i]["ID"].ToString();//计划ID

                            // A linear search over the plans built so far, so rows for the same
                            // plan need not be adjacent.
                            LeakPlanBase leakPlanBase = getLeakPlanResult.LeakPlans.Find(item =>
                            {
                                return item.ID == Convert.ToInt32(strPlanID);
                            });
                            if (leakPlanBase == null)
                            {
                                leakPlanBase = new LeakPlanBase();
                                leakPlanBase.ID = Convert.ToInt32(strPlanID);
                                leakPlanBase.Name = infoRows.Rows[i]["Name"].ToString();
                                leakPlanBase.Position = infoRows.Rows[i]["Position"].ToString();
                                leakPlanBase.UserName = infoRows.Rows[i]["UserName"].ToString();
                                // UserID must be numeric. A failed conversion throws into the
                                // per-row catch before the plan is added, so the next row for that
                                // plan tries to build it again.
                                leakPlanBase.UserID = Convert.ToInt32(infoRows.Rows[i]["UserID"].ToString());
                                leakPlanBase.CreateTime = infoRows.Rows[i]["CreateTime"].ToString();
                                getLeakPlanResult.LeakPlans.Add(leakPlanBase);

                                // Key points are loaded once, when the plan object is created,
                                // keyed by the plan ID from this row.
                                dbSql = "select * from SX_LEAK_PLAN_KEYPOINT where PlanID = " + strPlanID;

                                // Because this query sits inside the plan-creation branch, it runs
                                // once per distinct plan and not once per area row.
                                DataTable dr = DatabaseHelper.PatrolDBInstance.ExcuteDataTable(dbSql);

                                if (dr == null || dr.Rows.Count < 0)
                                {
                                    throw new Exception("查询计划模板的关键点详细信息出错");
                                }
                                foreach (DataRow keyPointRow in dr.Rows)
                                {
                                    LeakPlanKeyPointBase keyPointBase = new LeakPlanKeyPointBase();
                                    keyPointBase.PlanID = keyPointRow["PlanID"].ToString();
                                    keyPointBase.Position = keyPointRow["Position"].ToString();
                                    keyPointBase.Remark = keyPointRow["Remark"].ToString();
                                    leakPlanBase.PlanKeyPoints.Add(keyPointBase);
                                }
                            }


                            // A plan without areas has a null AreaID from the left join. Its
                            // ToString is empty, so that row contributes only the plan.
                            if (string.IsNullOrWhiteSpace(infoRows.Rows[i]["AreaID"].ToString()))   //空数据，跳过不处理
                            {
                                continue;
                            }
                            //区域信息
                            LeakAreaBase leakArea = new LeakAreaBase();
                            leakArea.ID = Convert.ToInt32(infoRows.Rows[i]["AreaID"].ToString());
                            leakArea.PlanID = Convert.ToInt32(strPlanID);
                            leakArea.AreaType = Convert.ToInt32(infoRows.Rows[i]["AreaType"].ToString());
                            leakArea.AreaRange = infoRows.Rows[i]["AreaRange"].ToString();
                            leakArea.AreaColor = infoRows.Rows[i]["Color"].ToString();


                            // The per-row catch swallows conversion errors, so a bad row drops
                            // only its own part and the overall result stays successful.
                            leakPlanBase.PlanAreas.Add(leakArea);
                        }
                        catch (Exception)
                        {

                        }
                    }
                }
            }
            catch (Exception e)
            {
                getLeakPlanResult.rnt.IsSuccess = false;
                getLeakPlanResult.rnt.Msg = e.Message;
            }
            return getLeakPlanResult;
        }
        /// <summary>
        /// 获取出巡子计划查询
        /// </summary>
        public GetLeakPlanResult GetLeakSubPlan(string TaskID)
        {
            GetLeakPlanResult getLeakPlanResult = new GetLeakPlanResult();
            getLeakPlanResult.rnt.IsSuccess = true;
            try
            {
                // A blank TaskID returns an empty, successful result without querying the
                // database.
                if (string.IsNullOrWhiteSpace(TaskID))
                {
                    return getLeakPlanResult;
                }
                string dbSql = "select t3.ID as TaskID, t1.ID,t1.Name,t1.Position,t1.UserName,t1.UserID,t1.CreateTime,t1.Advise1,t2.ID as AreaID,t2.AreaType,t2.AreaRange,t2.Color" +
                            " from SX_LEAK_PLAN_SUB t1 left join SX_LEAK_PLAN_REG_LINE_SUB t2 on t1.ID = t2.PlanID, SX_LEAK_TASK t3 where t3.ID = t1.TaskID and t3.ID = " + SqlNumber(TaskID);
                // The comma join with SX_LEAK_TASK plus the where clause acts as an inner join. It
                // restricts the result to sub-plans of the one task, each with its area rows from
                // the left join.
                DataTable infoRows = DatabaseHelper.PatrolDBInstance.ExcuteDataTable(dbSql);
                if (infoRows != null && infoRows.Rows.Count > 0)
                {
                    for (int i = 0; i < infoRows.Rows.Count; i++)
                    {
                        try
                        {

                            string strPlanID = infoRows.Rows[i]["ID"].ToString();//计划ID

                            LeakPlanBase leakPlanBase = getLeakPlanResult.LeakPlans.Find(item =>
                            {
                                return item.ID == Convert.ToInt32(strPlanID);
                            });
                            if (leakPlanBase == null)
                            {
                                leakPlanBase = new LeakPlanBase();
                                leakPlanBase.ID = Convert.ToInt32(strPlanID);
                                leakPlanBase.Name = infoRows.Rows[i]["Name"].ToString();
                                leakPlanBase.Position = infoRows.Rows[i]["Position"].ToString();
                                leakPlanBase.UserName = infoRows.Rows[i]["UserName"].ToString();
                                leakPlanBase.UserID = Convert.ToInt32(infoRows.Rows[i]["UserID"].ToString());
                                // Advise1 is copied into Advise. CreateTime is not filled here,
                                // unlike in GetLeakPlan.
                                leakPlanBase.Advise = infoRows.Rows[i]["Advise1"].ToString();
                                getLeakPlanResult.LeakPlans.Add(leakPlanBase);

                                // Key points come from the task point table keyed by TaskID, not
                                // by sub-plan ID. Every sub-plan of the task therefore receives
                                // the same full list of task points.
                                dbSql = "select * from SX_LEAK_TASK_POINT where TaskID = " + SqlNumber(TaskID);

                                DataTable dr = DatabaseHelper.PatrolDBInstance.ExcuteDataTable(dbSql);

                                if (dr == null || dr.Rows.Count < 0)
                                {
                                    throw new Exception("查询任务模板的关键点详细信息出错");
                                }
                                foreach (DataRow keyPointRow in dr.Rows)
                                {
                                    LeakTaskKeyPointBase keyPointBase = new LeakTaskKeyPointBase();
                                    keyPointBase.ID = keyPointRow["ID"].ToString();
                                    keyPointBase.TaskID = keyPointRow["TaskID"].ToString();
                                    keyPointBase.Position = keyPointRow["Position"].ToString();
                                    keyPointBase.IsArrive = keyPointRow["IsArrive"].ToString();
                                    keyPointBase.ArriveMan = keyPointRow["ArriveMan"].ToString();
                                    keyPointBase.ArriveTime = keyPointRow["ArriveTime"].ToString();
                                    keyPointBase.Remark = keyPointRow["Remark"].ToString();
                                    leakPlanBase.TaskKeyPoints.Add(keyPointBase);
                                }
                            }


                            if (string.IsNullOrWhiteSpace(infoRows.Rows[i]["AreaID"].ToString()))   //空数据，跳过不处理
                            {
                                continue;
                            }
                            //区域信息
                            LeakAreaBase leakArea = new LeakAreaBase();
                            leakArea.ID = Convert.ToInt32(infoRows.Rows[i]["AreaID"].ToString());
                            leakArea.PlanID = Convert.ToInt32(strPlanID);
                            leakArea.AreaType = Convert.ToInt32(infoRows.Rows[i]["AreaType"].ToString());
                            leakArea.AreaRange = infoRows.Rows[i]["AreaRange"].ToString();
                            leakArea.AreaColor = infoRows.Rows[i]["Color"].ToString();


                            leakPlanBase.PlanAreas.Add(leakArea);
                        }
                        catch (Exception)
                        {

                        }
                    }
                }
            }
            catch (Exception e)
            {
                getLeakPlanResult.rnt.IsSuccess = false;
                getLeakPlanResult.rnt.Msg = e.Message;
            }
            return getLeakPlanResult;
        }

        /// <summary>
        /// 更新出行计划
        /// </summary>
        public Rnt UpdateLeakPlan(string PlanID, string AreaID, string PlanName, string PlanAddr, string AreaRings, string AreaType, string AreaColor, string pointList, bool AllowSameName)
        {
            Rnt rnt = new Rnt();
            rnt.IsSuccess = true;
            rnt.Msg = "更新成功";
            try
            {
                string dbSql = "";
                // PlanID is reparsed once as a number, so every later statement uses the validated
                // form. Non-numeric input throws into the catch before any update runs.
                PlanID = SqlNumber(PlanID);

                //更新基本信息
                dbSql = "update SX_LEAK_PLAN set Name = '" + SqlText(PlanName) + "',Position = '" + SqlText(PlanAddr) + "' where ID=" + PlanID;
                // Only a negative count fails this check. An update that matches no plan affects
                // zero rows and the method continues.
                if (DatabaseHelper.PatrolDBInstance.ExecuteNonQuery(dbSql) < 0)
                {
                    throw new Exception("更新失败");
                }
                //更新区域信息
                if (!string.IsNullOrWhiteSpace(AreaRings) && !string.IsNullOrWhiteSpace(AreaType) && !string.IsNullOrWhiteSpace(AreaColor))
                {
                    string[] rLineStr = AreaRings.Split('|');
                    string[] strArType = AreaType.Split('|');
                    string[] strArColor = AreaColor.Split('|');

                    // Mismatched list lengths throw before the delete, so the existing areas are
                    // left as they were.
                    if ((rLineStr.Length == strArType.Length) && (rLineStr.Length == strArColor.Length))
                    {
                        // Areas are replaced wholesale: delete first, then insert the new batch.
                        // If the insert batch fails, the old areas are already gone.
                        dbSql = "delete from SX_LEAK_PLAN_REG_LINE where PlanID=" + PlanID;
                        if (DatabaseHelper.PatrolDBInstance.ExecuteNonQuery(dbSql) < 0)
                        {
                            throw new Exception("更新失败");
                        }
                        dbSql = "";
                        for (int i = 0; i < rLineStr.Length; i++)
                        {
                            dbSql += "insert into SX_LEAK_PLAN_REG_LINE (PlanID,AreaType,AreaRange,Color) values (" + PlanID + "," + SqlNumber(strArType[i]) + ",'" + SqlText(rLineStr[i]) + "','" + SqlText(strArColor[i]) + "');";
                        }
                        if (DatabaseHelper.PatrolDBInstance.ExecuteNonQuery(dbSql) < 0)
                        {
                            throw new Exception("插入区域失败");
                        }
                    }
                    else
                    {
                        throw new Exception("区域信息格式有误");
                    }
                }
                else 
                {
                    // When any of the three area lists is blank, every area of the plan is
                    // removed. A blank list here means "no areas", not "leave unchanged".
                    dbSql = "delete from SX_LEAK_PLAN_REG_LINE where PlanID=" + PlanID;
                    if (DatabaseHelper.PatrolDBInstance.ExecuteNonQuery(dbSql) < 0)
                    {
                        throw new Exception("更新失败");
                    }
                }
                //更新关键点信息：先清除原来的
                dbSql = "delete from SX_LEAK_PLAN_KEYPOINT where PlanID =" + PlanID;
                // Key points are always cleared before reinsertion, so a blank pointList or "[]"
                // leaves the plan with none.
                if (DatabaseHelper.PatrolDBInstance.ExecuteNonQuery(dbSql) < 0)
                {
                    throw new Exception("删除计划关键点失败");
                }
                if (!string.IsNullOrWhiteSpace(pointList) && pointList != "[]")
                {
                    List<LeakPlanKeyPointBase> keyPointList = JsonConvert.DeserializeObject<List<LeakPlanKeyPointBase>>(pointList);
                    foreach (LeakPlanKeyPointBase keyPoint in keyPointList)
                    {
                        // Each point is inserted on its own. A failure midway leaves the plan with
                        // only the points inserted before it.
                        dbSql = string.Format(@"insert into SX_LEAK_PLAN_KEYPOINT(PlanID,Position,Remark) 
                            values ({0},'{1}','{2}')", PlanID, SqlText(keyPoint.Position), SqlText(keyPoint.Remark));

                        //执行SQL语句，如果没有数据被影响就跳出循环
                        if (DatabaseHelper.PatrolDBInstance.ExecuteNonQuery(dbSql) < 0)
                        {
                            throw new Exception("插入计划关键点失败");
                        }
                    }

                }
            }
            catch (Exception e)
            {
                rnt.IsSuccess = false;
                rnt.Msg = e.Message;
            }
            return rnt;
        }
        /// <summary>
        /// 更新出行计划
        /// </summary>
        public Rnt UpdateLeakSubPlan(string PlanID, string AreaID, string PlanAddr, string Advice,
                                                    string AreaRings, string AreaType, string AreaColor)
        {
            // Updates existing sub-plan areas by ID, in list order, and inserts any extra ones. No
            // area rows are deleted here.
            Rnt rnt = new Rnt();
            rnt.IsSuccess = true;
            try
            {
                string dbSql = "";
                PlanID = SqlNumber(PlanID);

                //更新基本信息
                dbSql = "update SX_LEAK_PLAN_SUB set Advise1 = '" + SqlText(Advice) + "' where ID=" + PlanID;
                // The affected count of the advice update is not checked.
                DatabaseHelper.PatrolDBInstance.ExecuteNonQuery(dbSql);
                //更新区域信息
                if (!string.IsNullOrWhiteSpace(AreaRings) && !string.IsNullOrWhiteSpace(AreaType) && !string.IsNullOrWhiteSpace(AreaColor))
                {
                    string[] rLineStr = AreaRings.Split('|');
                    string[] strArType = AreaType.Split('|');
                    string[] strArColor = AreaColor.Split('|');
                    // A blank but non-null AreaID splits into one empty element, which still
                    // counts in the length check below. A null AreaID makes Split throw into the
                    // catch.
                    string[] AreaIDs = AreaID.Split('|');
                    // Pairing by index: AreaID "11|12" with rings "a|b|c" updates area 11 with a
                    // and area 12 with b, then inserts c as a new row. More IDs than rings is
                    // rejected.
                    if ((rLineStr.Length == strArType.Length) && (rLineStr.Length == strArColor.Length) && rLineStr.Length >= AreaIDs.Length)
                    {
                        int i = 0;
                        dbSql = "";
                        if (!string.IsNullOrWhiteSpace(AreaID))
                        {
                            for (i = 0; i < AreaIDs.Length; i++)
                            {
                                dbSql += "update SX_LEAK_PLAN_REG_LINE_SUB set AreaType=" + SqlNumber(strArType[i]) + ",AreaRange='" + SqlText(rLineStr[i]) + "',Color='" + SqlText(strArColor[i]) + "' where ID=" + SqlNumber(AreaIDs[i]) + ";";
                            }
                        }
                        // i continues from where the update loop stopped. With a blank AreaID it
                        // stays 0, so every ring is inserted.
                        for (; i < rLineStr.Length; i++)
                        {
                            dbSql += "insert into SX_LEAK_PLAN_REG_LINE_SUB (PlanID,AreaType,AreaRange,Color) values (" + PlanID + "," + SqlNumber(strArType[i]) + ",'" + SqlText(rLineStr[i]) + "','" + SqlText(strArColor[i]) + "');";
                        }
                        // Updates and inserts run as one batch judged by a single count, where
                        // zero or less is failure.
                        if (DatabaseHelper.PatrolDBInstance.ExecuteNonQuery(dbSql) <= 0)
                        {
                            rnt.IsSuccess = false;
                            rnt.Msg = "修改区域失败！";
                            return rnt;
                        }
                        rnt.IsSuccess = true;
                        rnt.Msg = "";
                    }
                    else
                    {
                        rnt.IsSuccess = false;
                        rnt.Msg = "区域信息格式有误！";
                        return rnt;
                    }
                }
            }
            catch (Exception e)
            {
                rnt.IsSuccess = false;
                rnt.Msg = e.Message;
            }
            return rnt;
        }
        /// <summary>
        /// 获取所有任务
        /// </summary>
        public GetTaskListResult GetLeakTaskInfo(string TaskIDs)
        {
            // Three-level left join from task to sub-plan to area. Each row is folded into a task,
            // then into a sub-plan under that task, then into an area.
            GetTaskListResult getTaskResult = new GetTaskListResult();
            getTaskResult.rnt.IsSuccess = true;
            try
            {
                string dbSql = @"
                select t1.*,t2.ID as PlanID,t2.Position,t2.Advise1,t3.ID as AreaID,t3.AreaRange,t3.AreaType,t3.Color
                from SX_LEAK_TASK t1 left join SX_LEAK_PLAN_SUB t2 
                on t1.ID = t2.TaskID left join SX_LEAK_PLAN_REG_LINE_SUB t3
                on t2.ID = t3.PlanID ";
                if (!string.IsNullOrWhiteSpace(TaskIDs))
                {
                    dbSql += " where t1.ID in (" + SqlNumberList(TaskIDs) + ")";
                }
                DataTable rows = DatabaseHelper.PatrolDBInstance.ExcuteDataTable(dbSql);
                // An empty result is reported as a missing task. A null table skips this check,
                // and reading its rows then throws into the catch.
                if (rows != null && rows.Rows.Count < 1)
                {
                    throw new Exception("任务不存在");
                }
                for (int i = 0; i < rows.Rows.Count; i++)
                {
                    string strTaskID = rows.Rows[i]["ID"].ToString();//任务ID
                    LeakTaskBase leakTask = getTaskResult.TaskList.Find(leakTaskBase =>
                    {
                        return leakTaskBase.ID == strTaskID;
                    });
                    if (leakTask == null)   //尚无该ID
                    {
                        leakTask = new LeakTaskBase();
                        leakTask.ID = rows.Rows[i]["ID"].ToString();
                        leakTask.Name = rows.Rows[i]["Name"].ToString();
                        leakTask.CaseNO = rows.Rows[i]["CaseNo"].ToString();
                        leakTask.Depart = rows.Rows[i]["Depart"].ToString();
                        DateTime strartTime = new DateTime();
                        DateTime endTime = new DateTime();
                        // TryParse leaves the value at DateTime.MinValue when parsing fails, so an
                        // empty date is formatted as "0001/01/01".
                        DateTime.TryParse(rows.Rows[i]["StartTime"].ToString(), out strartTime);
                        DateTime.TryParse(rows.Rows[i]["EndTime"].ToString(), out endTime);

                        leakTask.StartTime = strartTime.ToString("yyyy/MM/dd", System.Globalization.DateTimeFormatInfo.InvariantInfo);
                        leakTask.EndTime = endTime.ToString("yyyy/MM/dd", System.Globalization.DateTimeFormatInfo.InvariantInfo);
                        // A null count reads as an empty string and becomes 0.
                        leakTask.ArriveSum = rows.Rows[i]["ArriveSum"].ToString() == "" ? 0 : Convert.ToInt32(rows.Rows[i]["ArriveSum"]);
                        leakTask.TotalSum = rows.Rows[i]["TotalSum"].ToString() == "" ? 0 : Convert.ToInt32(rows.Rows[i]["TotalSum"]);
                        getTaskResult.TaskList.Add(leakTask);
                    }
                    // A task without sub-plans still appears in TaskList, with an empty LeakPlans
                    // list.
                    string strPlanID = rows.Rows[i]["PlanID"].ToString();//计划ID
                    if (string.IsNullOrWhiteSpace(strPlanID))
                    {
                        continue;
                    }
                    LeakPlanBase leakPlanBase = leakTask.LeakPlans.Find(item =>
                    {
                        return item.ID == Convert.ToInt32(strPlanID);
                    });
                    if (leakPlanBase == null)
                    {
                        leakPlanBase = new LeakPlanBase();
                        leakPlanBase.ID = Convert.ToInt32(rows.Rows[i]["PlanID"].ToString());
                        // Name, UserName and UserID are read from the t1.* columns of the task
                        // row, because the select takes only ID, Position and Advise1 from the
                        // sub-plan. There is no per-row catch here, so a bad UserID aborts the
                        // whole result.
                        leakPlanBase.Name = rows.Rows[i]["Name"].ToString();
                        leakPlanBase.Position = rows.Rows[i]["Position"].ToString();
                        leakPlanBase.UserName = rows.Rows[i]["UserName"].ToString();
                        leakPlanBase.UserID = Convert.ToInt32(rows.Rows[i]["UserID"].ToString());
                        leakPlanBase.Advise = rows.Rows[i]["Advise1"].ToString();


                        // As in GetLeakSubPlan, every sub-plan gets the task-wide point list. The
                        // query runs once per distinct sub-plan.
                        dbSql = "select * from SX_LEAK_TASK_POINT where TaskID = " + leakTask.ID;

                        DataTable dr = DatabaseHelper.PatrolDBInstance.ExcuteDataTable(dbSql);

                        if (dr != null)
                        {
                            foreach (DataRow keyPointRow in dr.Rows)
                            {
                                LeakTaskKeyPointBase keyPointBase = new LeakTaskKeyPointBase();
                                keyPointBase.ID = keyPointRow["ID"].ToString();
                                keyPointBase.TaskID = keyPointRow["TaskID"].ToString();
                                keyPointBase.Position = keyPointRow["Position"].ToString();
                                keyPointBase.IsArrive = keyPointRow["IsArrive"].ToString();
                                keyPointBase.ArriveMan = keyPointRow["ArriveMan"].ToString();
                                keyPointBase.ArriveTime = keyPointRow["ArriveTime"].ToString();
                                keyPointBase.Remark = keyPointRow["Remark"].ToString();
                                leakPlanBase.TaskKeyPoints.Add(keyPointBase);
                            }
                        }
                        leakTask.LeakPlans.Add(leakPlanBase);
                    }

                    //区域信息
                    LeakAreaBase leakArea = new LeakAreaBase();
                    // The area is attached before its fields are filled. A sub-plan with no areas
                    // still receives one area with default fields, because the catch below only
                    // stops the filling.
                    leakPlanBase.PlanAreas.Add(leakArea);
                    try
                    {
                        leakArea.ID = Convert.ToInt32(rows.Rows[i]["AreaID"].ToString());
                        leakArea.PlanID = Convert.ToInt32(strPlanID);
                        leakArea.AreaType = Convert.ToInt32(rows.Rows[i]["AreaType"].ToString());
                        leakArea.AreaRange = rows.Rows[i]["AreaRange"].ToString();
                        leakArea.AreaColor = rows.Rows[i]["Color"].ToString();
                    }
                    catch (Exception)
                    {
                    }

                }
            }
            catch (Exception e)
            {
                getTaskResult.rnt.IsSuccess = false;
                getTaskResult.rnt.Msg = e.Message;
            }
            return getTaskResult;
        }

        /// <summary>
        /// 更新任务
        /// </summary>
        public Rnt UpdateLeakTask(string TaskChanges)
        {
            // TaskChanges holds one group per task, separated by ','. Fields within a group are
            // separated by '*', and a name is separated from its value by '|'. For example,
            // "ID|5*Name|North,ID|6*Depart|D1" updates Name on task 5 and Depart on task 6.
            Rnt IsSuccess = new Rnt();
            IsSuccess.IsSuccess = true;
            try
            {
                if (string.IsNullOrEmpty(TaskChanges))
                {
                    throw new Exception("未传入参数");
                }
                string[] taskChanges = TaskChanges.Split(',');
                foreach (string taskChange in taskChanges)
                {
                    try
                    {
                        string idName = "";
                        string idValue = "";
                        string sql = "update SX_LEAK_TASK set ";
                        string[] changes = taskChange.Split('*');
                        foreach (string change in changes)
                        {
                            string[] nameValue = change.Split('|');
                            // A pair that does not split into exactly two parts is skipped. For
                            // example, "Name|a|b" has three parts and is ignored.
                            if (nameValue.Length == 2)
                            {
                                // The ID pair supplies the where clause. If a group has several ID
                                // pairs, the last one wins.
                                if (nameValue[0] == "ID")
                                {
                                    idName = nameValue[0];
                                    idValue = nameValue[1];
                                }
                                else
                                {
                                    // Column names come from the caller and are spliced in
                                    // unquoted, so each name is checked to contain only letters,
                                    // digits and underscores.
                                    if (!IsColumnName(nameValue[0]))
                                    {
                                        throw new Exception("字段名有误");
                                    }
                                    // Every value is written as a quoted text literal, including
                                    // values for numeric columns.
                                    sql += nameValue[0] + "='" + SqlText(nameValue[1]) + "',";
                                }
                            }
                        }
                        sql = sql.TrimEnd(',');
                        if (string.IsNullOrEmpty(idName) || string.IsNullOrEmpty(idValue))
                        {
                            throw new Exception("不存在TaskID");
                        }
                        sql += " where " + idName + "=" + SqlNumber(idValue);
                        // Tasks are updated one statement at a time. The first failure returns at
                        // once, and the tasks before it stay updated.
                        if (DatabaseHelper.PatrolDBInstance.ExecuteNonQuery(sql) <= 0)
                        {
                            throw new Exception("更新任务失败");
                        }
                    }
                    catch (Exception e)
                    {
                        IsSuccess.IsSuccess = false;
                        IsSuccess.Msg = e.Message;
                        return IsSuccess;
                    }

                }
            }
            catch (Exception e)
            {
                IsSuccess.IsSuccess = false;
                IsSuccess.Msg = e.Message;
                return IsSuccess;
            }
            return IsSuccess;
        }

        /// <summary>
        /// 转义SQL字符串中的单引号
        /// </summary>
        private static string SqlText(string value)
        {
            // Doubles each single quote so the value stays inside its surrounding quotes, e.g.
            // it's becomes it''s. Null stays null, and concatenating null into a C# string adds
            // nothing.
            return value == null ? null : value.Replace("'", "''");
        }

        /// <summary>
        /// 校验SQL中的数值参数
        /// </summary>
        private static string SqlNumber(string value)
        {
            // long.TryParse uses integer style by default, which allows surrounding spaces and a
            // sign. For example, " 42 " returns "42" and "+7" returns "7", while "4a", null, ""
            // and values beyond the long range throw.
            long number;
            if (!long.TryParse(value, out number))
            {
                throw new Exception("参数格式有误");
            }
            return number.ToString();
        }

        /// <summary>
        /// 校验以逗号分隔的数值列表
        /// </summary>
        private static string SqlNumberList(string values)
        {
            // Each comma-separated item is validated on its own. For example, "3, 7" returns
            // "3,7", while "3," has an empty last item and throws.
            string[] items = values.Split(',');
            for (int i = 0; i < items.Length; i++)
            {
                items[i] = SqlNumber(items[i]);
            }
            return string.Join(",", items);
        }

        /// <summary>
        /// 校验字段名只含字母、数字和下划线
        /// </summary>
        private static bool IsColumnName(string name)
        {
            // char.IsLetterOrDigit accepts Unicode letters, so names written in Chinese characters
            // also pass. Spaces, quotes and operators fail.
            if (string.IsNullOrEmpty(name))
            {
                return false;
            }
            foreach (char c in name)
            {
                if (!char.IsLetterOrDigit(c) && c != '_')
                {
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// Counts non-overlapping occurrences from the length lost by removing them. For example,
        /// "a,b,c" with "," loses 2 characters, and 2 / 1 gives 2. An empty substring passes
        /// Contains, and Replace then throws ArgumentException.
        /// </summary>
        private static int SubstringCount(string str, string substring)
        {
            if (str.Contains(substring))
            {
                string strReplaced = str.Replace(substring, "");
                return (str.Length - strReplaced.Length) / substring.Length;
            }

            return 0;
        }
        #region ICloneable 成员

        /// <summary>
        /// Returns null and not a copy of the service.
        /// </summary>
        public object Clone()
        {
            return null;
        }

        #endregion
    }
}
