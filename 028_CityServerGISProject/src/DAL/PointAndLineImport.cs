/*
 * Imports a pair of Excel workbooks, one of pipe points and one of pipe segments, as a new project
 * awaiting review. ImportPointAndLine checks the user, resolves the two uploaded paths and parses
 * both workbooks into DataTables through ExcelFile2DataTable. It validates them with
 * VerifyGatherExcel, inserts one CIV_PATROL_ATT_PROJECT row, then writes one CIV_PATROL_ATT_REPORT
 * row per point and per segment through ImportDataTable. While reading, each sheet is classified
 * by its header, its point numbers are checked with CheckCode, and its columns are checked against
 * a GIS layer through VaildLayerField. If writing the rows fails, DelCreatePoj flags the project
 * as deleted.
 */
using CityServer.Common;
using CityServer.DataTypes;
using CityServer.Lawer;
using CityServer.Lawer.GISServerK9.supportClasses;
using CityServer.LogManager;
using CityServer.Services.supportClasses;
using CityWorkFlow.Entity;
using CityWorkFlow.Module;
using Newtonsoft.Json;
using NPOI.HSSF.UserModel;
using NPOI.Util;
using NPOI.XSSF.UserModel;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Configuration;
using System.Data;
using System.IO;
using System.Linq.Expressions;
using System.Text.RegularExpressions;
using System.Xml;
using TelnoDex;
using Peldavia.MapGISCitySvr.Lawer;
using System.Linq;
using NPOI.SS.UserModel;
using Peldavia_MapGISCitySvr_Edit;

namespace CityServer.GISProject.DAL
{
    /// <summary>
    /// Has no fields, so every call builds its own tables and database rows from its arguments.
    /// </summary>
    public class PointAndLineImport
    {
        /// <summary>
        /// 导入点线表
        /// </summary>
        /// <returns></returns>
        public CityServer.Lawer.Status ImportPointAndLine(string userID, string pointPath, string linePath, string client, string netWork = "")
        {
            // The returned Status has statusCode 0000 on success, and otherwise names the stage
            // that stopped. 0001 is an unknown user, 0002 a failed upload or parse, 0003 empty or
            // invalid data, 0004 a failed project insert and 0005 a failed row import.
            CityServer.Lawer.Status status = new Lawer.Status();
            string errText = "";
            string roles = "";
            status.statusCode = "0000";
            status.errMsg = "";

            if (string.IsNullOrWhiteSpace(userID))
            {
                status.errMsg = "操作用户不存在";
                status.statusCode = "0001";
                return status;
            }

            // The ID goes through DBTool.ToInt before the name lookup. A user ID whose lookup
            // returns no name ends with 0001, the same as a blank ID.
            string username = WorkFlowSupport.GetUserNameByID(DBTool.ToInt(userID));
            if (string.IsNullOrWhiteSpace(username))
            {
                status.errMsg = "操作用户不存在";
                status.statusCode = "0001";
                return status;
            }
            // GetFileFinalPath turns each upload reference into a file path. A blank result for
            // either file counts as a failed upload, and no workbook is opened.
            ProjectImportOper resc = new ProjectImportOper();
            //空间附件路径
            string pointZipPath = resc.GetFileFinalPath(pointPath);
            string lineZipPath = resc.GetFileFinalPath(linePath);
            if ((string.IsNullOrWhiteSpace(pointZipPath) || string.IsNullOrWhiteSpace(lineZipPath)))
            {
                status.errMsg = "文件上传失败";
                status.statusCode = "0002";
                return status;
            }
            List<HisExcelData> hisExcelDatas = null;
            // A reader that stops early has already replaced hisExcelDatas with a list, possibly
            // partly filled. The error text, not a null list, is therefore what marks the failure,
            // so it is checked first.
            ExcelFile2DataTable(pointZipPath, lineZipPath, client, out hisExcelDatas, out errText);
            if (!string.IsNullOrWhiteSpace(errText))
            {
                status.errMsg = "导入数据失败:" + errText;
                status.statusCode = "0002";
                return status;

            }
            if (hisExcelDatas == null)
            {
                status.errMsg = "Excel文件解析失败:" + errText;
                status.statusCode = "0002";
                return status;
            }
            // An empty list means no sheet in either workbook had a data row, because the readers
            // drop sheets that have only a header.
            if (hisExcelDatas.Count == 0)
            {
                status.errMsg = "Excel文件缺少点线数据";
                status.statusCode = "0003";
                return status;
            }
            //数据校验
            if (!VerifyGatherExcel(hisExcelDatas, userID, out errText))
            {
                status.errMsg = errText;
                status.statusCode = "0003";
                return status;
            }
            //增加【来源】列防止重复insert，某些项目可能会报错    
            if (!DataBaseHelper.ExistColumn("CIV_PATROL_ATT_PROJECT", "来源", out errText))
            {
                DataBaseHelper.InsertColumn(new string[] { "CIV_PATROL_ATT_PROJECT" }, new string[] { "来源" }, new string[] { "VarChar(50)" }, out errText);
            }

            // NetworkClass is only created when a network value is passed, and the second insert
            // form is the only one that names it.
            if (!string.IsNullOrWhiteSpace(netWork) && !DataBaseHelper.ExistColumn("CIV_PATROL_ATT_PROJECT", "NetworkClass", out errText))
            {
                DataBaseHelper.InsertColumn(new string[] { "CIV_PATROL_ATT_PROJECT" }, new string[] { "NetworkClass" }, new string[] { "VarChar(50)" }, out errText);
            }
            //创建汇交包

            string pojName = "DXB" + DateTime.Now.ToString("yyyyMMddHHmmss");
            // The user's station names are joined with commas and stored as both the reporting
            // station and the handling station.
            string stations = string.Join(",", FlowMethod.GetUserStations(userID, out roles, out errText).ToArray());
            string departmentName = WorkFlowSupport.GetDepartmentByUserID3(Convert.ToInt32(userID));
            // pojName is DXB followed by a 14-digit yyyyMMddHHmmss timestamp, 17 characters in
            // all, and ImportDataTable and DelCreatePoj find the project again by it. The batch
            // ends with select @@IDENTITY so that ExecuteScalar returns the new row's ID. 工程名称
            // gets only the current date, and the state starts as 待审核.
            string sqlStr = $@"insert into CIV_PATROL_ATT_PROJECT(事件编号,上报站点,处理站点,上报人名称,上报人部门,上报时间,工程状态,工程名称,更新时间,来源,采集人名称)  values(
                        '{pojName}','{EscapeSql(stations)}','{EscapeSql(stations)}','{EscapeSql(username)}','{EscapeSql(departmentName)}','{DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss")}','待审核',
                        '{DateTime.Now.ToString("yyyy-MM-dd")}','{DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss")}','点线表导入','{EscapeSql(username)}');select @@IDENTITY;";
            if(!string.IsNullOrWhiteSpace(netWork))
            {
                sqlStr = $@"insert into CIV_PATROL_ATT_PROJECT(事件编号,上报站点,处理站点,上报人名称,上报人部门,上报时间,工程状态,工程名称,更新时间,来源,采集人名称,NetworkClass)  values(
                        '{pojName}','{EscapeSql(stations)}','{EscapeSql(stations)}','{EscapeSql(username)}','{EscapeSql(departmentName)}','{DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss")}','待审核',
                        '{DateTime.Now.ToString("yyyy-MM-dd")}','{DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss")}','点线表导入','{EscapeSql(username)}','{EscapeSql(netWork)}');select @@IDENTITY;";
            }
            // No report row has been written yet, so failing here needs no cleanup.
            int pojId = DBTool.ToInt(DataBaseHelper.ExecuteScalar(sqlStr));
            if (pojId < 1)
            {
                status.errMsg = "插入工程失败！";
                status.statusCode = "0004";
                return status;
            }
            // info is set before the rows are imported, so it still carries the project ID when
            // the import then fails with 0005 and the project is flagged deleted.
            status.info = pojId + "";
            //导入数据
            bool ImportSucess = ImportDataTable(hisExcelDatas, pojName, out errText);
            if (!ImportSucess)
            {
                // Only the project row is flagged. Report rows that ImportDataTable inserted
                // before it stopped stay in CIV_PATROL_ATT_REPORT.
                DelCreatePoj(pojName);
                status.errMsg = errText;
                status.statusCode = "0005";
                return status;
            }
            return status;

        }
        /// <summary>
        /// 导入数据
        /// </summary>
        /// <param name="hisExcelDatas"></param>
        /// <param name="pojName"></param>
        /// <param name="errMsg"></param>
        /// <returns></returns>
        private bool ImportDataTable(List<HisExcelData> hisExcelDatas, string pojName, out string errMsg)
        {
            // Writes one 新增 report row for each point and then for each segment, under the project
            // found by pojName. Returns true only when every insert affected a row.
            errMsg = "";
            // One timestamp is shared by the whole batch, so every report row carries the same
            // 更新时间.
            DateTime DateTimeNow = DateTime.Now;

            int total = 0, success = 0;
            // Point and line tables are told apart by TableName ("管点数据" or "管线数据"), not by which
            // file they came from. Either kind may be spread over several sheets, each with its own
            // columns, or be absent; each row is read with the columns of its own sheet.
            List<DataTable> pointDts = hisExcelDatas.Where(item => item.dt.TableName == "管点数据").Select(item => item.dt).ToList();
            // Point rows keep their link to their own DataTable, which the loop below uses to pick
            // that sheet's coordinate columns and attribute list.
            List<DataRow> pointRows = pointDts.SelectMany(item => item.Rows.Cast<DataRow>()).ToList();
            List<DataRow> lineRows = hisExcelDatas.Where(item => item.dt.TableName != "管点数据").SelectMany(item => item.dt.Rows.Cast<DataRow>()).ToList();
            // total counts every row from every table, and success has to reach it for the method
            // to return true.
            total = pointRows.Count + lineRows.Count;
            //增加【来源】列防止重复insert，某些项目可能会报错    
            if (!DataBaseHelper.ExistColumn("CIV_PATROL_ATT_REPORT", "来源", out errMsg))
            {
                // This is the same guard as for the project table, applied here to the report
                // table, whose inserts below name 来源.
                DataBaseHelper.InsertColumn(new string[] { "CIV_PATROL_ATT_REPORT" }, new string[] { "来源" }, new string[] { "varchar(50)" }, out errMsg);
            }
            for (int i = 0; i < pointRows.Count; i++)
            {
                DataRow dt = pointRows[i];
                DataTable dtPoints = dt.Table;
                // A sheet may spell the coordinate columns 坐标 or 座标, so the name is chosen from
                // this row's own table. ValidPoint has already required one spelling for each
                // axis.
                string strX = dtPoints.Columns.Contains("横坐标") ? "横坐标" : "横座标";
                string strY = dtPoints.Columns.Contains("纵坐标") ? "纵坐标" : "纵座标";

                //新增管点          
                string LayerSearch = DBTool.ToString(dt["组分类型"]);

                string Geom = "";
                // The parse only checks that both coordinates are numbers, and the stored geometry
                // uses the original cell text rather than the parsed doubles. A failure returns at
                // once and leaves the points already inserted for the caller's DelCreatePoj to
                // flag.
                try
                {
                    double x = Convert.ToDouble(dt[strX]);
                    double y = Convert.ToDouble(dt[strY]);

                }
                catch (Exception ex)
                {
                    errMsg = $"{DBTool.ToString(dt[strX])},{DBTool.ToString(dt[strY])}。坐标数据不正确，请检查！" + ex.Message;
                    return false;
                }
                // Example: cells 500123.4 and 3000456.7 give Geom "500123.4,3000456.7".
                Geom = DBTool.ToString(dt[strX]) + "," + DBTool.ToString(dt[strY]);
                string matchID = DBTool.ToString(dt["本点号"]);
                // The project ID is looked up by event number for every row. pojName goes into the
                // filter as it is, and it is built only from DXB and digits.
                string PojId = DBTool.ToString(DataBaseHelper.ExecuteScalar("select ID from CIV_PATROL_ATT_PROJECT where 事件编号 = '" + pojName + "'"));

                string OldGeom = "";
                string strAttr = "";
                //遍历获取属性，分割符使用逗号
                for (int j = 0; j < dtPoints.Columns.Count; j++)
                {
                    // Lists every column of the row's own sheet as name:value, joined by commas.
                    // Example: 本点号:P1,横坐标:10,纵坐标:20,组分类型:T1. Trim then removes the trailing comma.
                    strAttr = strAttr + $"{dtPoints.Columns[j]}:{DBTool.ToString(dt[dtPoints.Columns[j]])},";
                }
                strAttr = strAttr.Trim(',');
                OldGeom = strAttr;
                // The attribute string fills both OldAtt and NewAtt, OldGeom is empty, NewGeom
                // gets the point text, and 组分类型 becomes LayerName. FieldName and FieldValue stay
                // empty for an added feature.
                var sql = $@"insert into CIV_PATROL_ATT_REPORT(事件编号,更新时间,ProjectID,Operation,GeomType,OldGeom,OldAtt,NewGeom,NewAtt,
                                LayerName,FieldName,FieldValue,来源) 
                                values ('{EscapeSql(matchID)}','{DateTimeNow}','{PojId}','新增','管点','','{EscapeSql(OldGeom)}','{EscapeSql(Geom)}','{EscapeSql(strAttr)}','{EscapeSql(LayerSearch)}','','','点线表导入')";
                // A row counts only when ExecuteNonQuery reports an affected row. A failed insert
                // does not stop the loop; it only keeps success below total.
                if (DataBaseHelper.ExecuteNonQuery(sql) > 0)
                {
                    success++;
                }
            }

            //新增管线
            for (int i = 0; i < lineRows.Count; i++)
            {
                DataRow dt = lineRows[i];
                DataTable dtLines = dt.Table;
                // Without a 管段图层名称 column, every segment of the sheet is stored under this literal
                // layer name.
                string layerName = "管段";//默认的管段图层名
                if (dtLines.Columns.Contains("管段图层名称"))
                {
                    layerName = DBTool.ToString(dt["管段图层名称"]);
                }

                // Indexing [0] relies on ValidLine having already confirmed that 上点号 exists as a
                // 本点号 in one of the point tables. A segment with no matching point would throw here.
                DataRow snRows = pointDts.SelectMany(item => item.Select("本点号='" + DBTool.ToString(dt["上点号"]) + "'")).ToArray()[0];
                // benRows is the segment's own end point, found the same way. When a 本点号 exists in
                // more than one point table, the table that comes first in parse order supplies
                // the coordinates.
                DataRow benRows = pointDts.SelectMany(item => item.Select("本点号='" + DBTool.ToString(dt["本点号"]) + "'")).ToArray()[0];

                // The geometry runs from the upstream point to this point. If 上点号 P1 sits at 10,20
                // and 本点号 P2 at 30,40, drawWKT is "10,20|30,40".
                string drawWKT = PointXY(snRows) + "|" + PointXY(benRows);
                // Example: 本点号 P2 with 上点号 P1 gives matchID P2-P1.
                string matchID = DBTool.ToString(dt["本点号"]) + "-" + DBTool.ToString(dt["上点号"]);
                string PojId = DBTool.ToString(DataBaseHelper.ExecuteScalar("select ID from CIV_PATROL_ATT_PROJECT where 事件编号 = '" + pojName + "'"));
                string OldGeom = "";
                string strAttr = "";
                //遍历获取属性，分割符使用逗号
                for (int j = 0; j < dtLines.Columns.Count; j++)
                {
                    // 管段图层名称 is left out of the attributes because its value is stored as
                    // LayerName.
                    if (dtLines.Columns[j].ColumnName == "管段图层名称")
                    {
                        continue;
                    }
                    strAttr = strAttr + $"{dtLines.Columns[j]}:{DBTool.ToString(dt[dtLines.Columns[j]])},";
                }
                strAttr = strAttr.Trim(',');
                OldGeom = strAttr;
                string sql = $@"insert into CIV_PATROL_ATT_REPORT
                                (事件编号,更新时间,ProjectID,Operation,GeomType,OldGeom,OldAtt,NewGeom,NewAtt,LayerName,FieldName,FieldValue,来源) 
                                values ('{EscapeSql(matchID)}','{DateTimeNow}','{PojId}', '新增', '管线', '', '{EscapeSql(OldGeom)}','{EscapeSql(drawWKT)}', '{EscapeSql(strAttr)}', '{EscapeSql(layerName)}', '', '','点线表导入')";

                if (DataBaseHelper.ExecuteNonQuery(sql) > 0)
                {
                    success++;
                }
            }
            // Example: 3 points and 2 segments give total 5. One insert with no affected row
            // leaves success at 4 and returns false, which the caller reports as 0005.
            return success == total;
        }

        /// <summary>
        /// 管点的坐标"x,y"，取其所在表的坐标列
        /// </summary>
        private static string PointXY(DataRow row)
        {
            // The spelling is chosen per row's own table, as in the point loop, so a segment's two
            // ends may come from sheets that spell the columns differently.
            string strX = row.Table.Columns.Contains("横坐标") ? "横坐标" : "横座标";
            string strY = row.Table.Columns.Contains("纵坐标") ? "纵坐标" : "纵座标";
            return DBTool.ToString(row[strX]) + "," + DBTool.ToString(row[strY]);
        }

        /// <summary>
        /// 转义SQL字符串中的单引号
        /// </summary>
        /// <param name="value"></param>
        /// <returns></returns>
        private static string EscapeSql(string value)
        {
            // Doubles each single quote so the value stays inside its quoted SQL literal: a'b
            // becomes a''b. Null becomes an empty string.
            return value == null ? "" : value.Replace("'", "''");
        }

        /// <summary>
        /// 删除创建的工程
        /// </summary>
        /// <param name="name"></param>
        private void DelCreatePoj(string name)
        {
            // Flags the project through 是否删除=1 rather than removing the row. name is the DXB event
            // number.
            string sql = "update [CIV_PATROL_ATT_PROJECT] set 是否删除=1 where 事件编号= '" + name + "'";

            DataBaseHelper.ExecuteNonQuery(sql);
        }
        /// <summary>
        /// 校验点线Excel的格式
        /// </summary>
        /// <param name="filePath"></param>
        /// <returns></returns>
        public void ExcelFile2DataTable(string filePath, string filepathLine, string client, out List<HisExcelData> hisExcelDatas, out string errMsg)
        {
            // Only the point file's extension chooses the reader, and that reader opens the line
            // file as well, so both uploads need the same Excel format. Any extension other than
            // .xls, in any letter case, goes to the XSSF reader.
            errMsg = "";
            hisExcelDatas = null;
            try//加异常处理，使用css转table登录时调用此方法会报：枚举尚未开始
            {
                if (Path.GetExtension(filePath).ToLower() == ".xls")
                {
                    ExcelFile2DataTable07(filePath, filepathLine, client, out hisExcelDatas, out errMsg);
                }
                else
                {
                    ExcelFile2DataTable07After(filePath, filepathLine, client, out hisExcelDatas, out errMsg);
                }
            }
            catch (Exception ex)
            {
                // Exceptions become errMsg instead of being thrown. A message containing 枚举尚未开始 is
                // replaced with a request to delete blank sheets; any other message is kept as it
                // is.
                if (ex.Message.Contains("枚举尚未开始"))
                {
                    errMsg = "每个sheet页里面必须有值，请删除空白的sheet页！";
                }
                else
                {
                    errMsg = ex.Message;
                }
            }
        }
        public void ExcelFile2DataTable07(string filePath, string filepathLine, string client, out List<HisExcelData> hisExcelDatas, out string errMsg)
        {
            // Reads both .xls workbooks with HSSF and adds one HisExcelData for each sheet that
            // has data rows. On any rule break it returns at once with errMsg set, and
            // hisExcelDatas holds the sheets finished so far.
            hisExcelDatas = new List<HisExcelData>();
            errMsg = "";
            HSSFWorkbook hssfworkbook = new HSSFWorkbook();//点
            HSSFWorkbook hssfworkbookLine = new HSSFWorkbook();//线
            // Each workbook is fully loaded while its stream is open, and the streams close before
            // any sheet is read.
            using (FileStream file = new FileStream(filePath, FileMode.Open, FileAccess.Read))
            {
                hssfworkbook = new HSSFWorkbook(file);
            }
            using (FileStream file = new FileStream(filepathLine, FileMode.Open, FileAccess.Read))
            {
                hssfworkbookLine = new HSSFWorkbook(file);
            }
            //原CityWorkFlow数据字典
            var hisLayers = new HisExcelData();
            var hisLayersLine = new HisExcelData();
            // The default segment layer is 管段 unless the 通用配置 dictionary has a 点线表管段图层名 entry,
            // whose NODEVALUE then replaces it. This value is used only to check line sheets that
            // lack a 管段图层名称 column.
            List<CityWorkFlow.Entity.DataDict> dataDict = WorkFlowSupport.getDataDict("通用配置");
            string layerName = "管段";
            if (dataDict.Find(item => item.NODENAME == "点线表管段图层名") != null)
            {
                layerName = dataDict.Find(item => item.NODENAME == "点线表管段图层名").NODEVALUE;
            }
            // These three indexes carry over across all sheets of both workbooks, and each is
            // reset when a sheet of its kind is classified. FindIndex gives -1 for an absent
            // column, which no cell position matches, so the character check is then skipped.
            var hssPonintIndex = 0;//点表的本点号索引
            var hssLineIndex = 0;//线表的本点号索引
            var hssPonintLeaderIndex = 0;//线表的上点号索引
            #region 点
            // The same steps run for each sheet: build the columns from the header, classify the
            // sheet, check the layer, copy the rows. A sheet's role comes from its header, not
            // from which file it is in.
            for (int i = 0; i < hssfworkbook.NumberOfSheets; i++)
            {
                var sheet = hssfworkbook.GetSheetAt(i);
                var sheetName = sheet.SheetName;
                IEnumerator rows = sheet.GetRowEnumerator();
                DataTable dt = new DataTable();
                HSSFRow headerRow;
                try
                {
                    // A sheet is skipped when reading its first row throws.
                    rows.MoveNext();
                    headerRow = (HSSFRow)rows.Current;
                }
                catch
                {
                    continue;
                }
                // colmns keeps each header name once, in order, and is the list VaildLayerField
                // checks, so a repeated header name is checked only once.
                List<int> deleteColumnIndex = new List<int>();//Excel中属性重复的列
                List<string> colmns = new List<string>();//Excel中所有属性
                //从第一行开始
                //写入列
                int lastCell = sheet.GetRow(0).LastCellNum;
                bool IsNetworkClassContained = false;//表中有没有【管段图层名称】列，默认否
                for (int j = 0; j < lastCell; j++)
                {
                    string columnName = (headerRow.GetCell(j)).ToString();
                    if (columnName == "管段图层名称")
                    {
                        IsNetworkClassContained = true;
                    }

                    // A repeated header name keeps only its first column, and later positions go
                    // into deleteColumnIndex so their cells are dropped. Example: headers 本点号, 管径,
                    // 管径, 组分类型 give columns 本点号, 管径, 组分类型 and deleteColumnIndex [2].
                    if (!dt.Columns.Contains(columnName))
                    {
                        dt.Columns.Add(columnName);
                        colmns.Add(columnName);
                    }
                    else
                    {
                        deleteColumnIndex.Add(j);
                    }
                }
                // A 上点号 header makes the sheet a line table. Every other sheet is a point table
                // and must have a 组分类型 column.
                if (colmns.Contains("上点号"))
                {
                    dt.TableName = "管线数据";
                    //【线表】中非  【管线数据】模板，包含【上点号】不包含【管段图层名称】
                    if (!IsNetworkClassContained)
                    {
                        //是否包含管段这个图层
                        errMsg = VaildLayerField(colmns, layerName, client);
                        if (!string.IsNullOrWhiteSpace(errMsg))
                        {
                            if (errMsg.Contains("【"))
                            {
                                return;
                            }
                            errMsg = $"【{layerName}】中不存在【{errMsg}】属性";
                            return;
                        }
                    }

                    //保存指定列的索引，用于验证指定列是否存在
                    hssLineIndex = colmns.FindIndex(item => item == "本点号");
                    hssPonintLeaderIndex = colmns.FindIndex(item => item == "上点号");
                }
                else
                {
                    if (!colmns.Contains("组分类型"))
                    {
                        errMsg = "点表中的组分类型不存在";
                        return;
                    }
                    hssPonintIndex = colmns.FindIndex(item => item == "本点号");
                    dt.TableName = "管点数据";
                }
                // Each later row is copied into a new DataRow. drIndex advances only for kept
                // columns, so cells after a dropped duplicate move left into the matching
                // DataTable column.
                while (rows.MoveNext())
                {
                    headerRow = (HSSFRow)rows.Current;
                    DataRow drNew = dt.NewRow();
                    int inRowNumber = 0;
                    int allRowNumber = 0;
                    int drIndex = 0;
                    while (allRowNumber < lastCell)
                    {
                        if (deleteColumnIndex.Contains(allRowNumber))
                        {
                            //如果重复
                            //列重复的过滤
                        }
                        else
                        {
                            ICell cell = headerRow.GetCell(allRowNumber);
                            // The columns are added without a type, so they hold strings and each
                            // cell is stored as its text. Point numbers, and both point numbers of
                            // a segment, must pass CheckCode, and the first value that fails stops
                            // the whole parse.
                            drNew[drIndex] = DBTool.ToString(cell);//其中cell是单元格中的值，这个类型各种获取方式都有
                            //额外的管点验证
                            if (hssPonintIndex == allRowNumber && dt.TableName == "管点数据")
                            {
                                //中文下了*时，MAC电脑的标志为“半宽片假名ﾟ”,EXCEL文件实际占 2个字节长度。
                                //③不同输入法输入特殊字符   整角号段 F0A1-F0FE 比如①②
                                if (!CheckCode(DBTool.ToString(cell)))
                                {
                                    errMsg = $"点表中本点号：【{DBTool.ToString(cell)}】中存在特殊字符！";
                                    return;
                                }
                            }
                            else if (dt.TableName == "管线数据" && (hssLineIndex == allRowNumber || hssPonintLeaderIndex == allRowNumber))
                            {
                                if (!CheckCode(DBTool.ToString(cell)))
                                {
                                    errMsg = $"线表中本点号、上点号：【{DBTool.ToString(cell)}】中存在特殊字符！";
                                    return;
                                }
                            }
                            drIndex++;

                            // inRowNumber counts empty kept cells. The row is skipped below only
                            // when this count reaches lastCell, for example 4 empty cells in a
                            // 4-column sheet.
                            if (String.IsNullOrEmpty(DBTool.ToString(cell)))
                                inRowNumber++;
                            //排除colums为空的
                        }
                        allRowNumber++;
                    }
                    if (inRowNumber == lastCell)
                    {
                        continue;
                    }
                    //图层验证点表在过滤掉空行之后执行验证
                    if (dt.TableName == "管点数据")
                    {
                        // Point rows are checked after blank rows are dropped. Each needs a 组分类型
                        // value, and the sheet's columns are checked against that value's layer,
                        // so rows naming different layers are each checked against their own
                        // layer.
                        var layerPj = DBTool.ToString(drNew["组分类型"]);
                        if (string.IsNullOrWhiteSpace(layerPj))
                        {
                            errMsg = "【点表】中的组分类型有空值";
                            return;
                        }
                        errMsg = VaildLayerField(colmns, layerPj, client);
                        if (!string.IsNullOrWhiteSpace(errMsg))
                        {
                            if (errMsg.Contains("【"))
                            {
                                return;
                            }
                            errMsg = $"【{layerPj}】中不存在【{errMsg}】属性";
                            return;
                        }
                    }
                    //如果是线表
                    else if (IsNetworkClassContained)
                    {
                        // With a 管段图层名称 column, the same per-row check uses that column's value as
                        // the layer to check against.
                        var layerPj = DBTool.ToString(drNew["管段图层名称"]);
                        if (string.IsNullOrWhiteSpace(layerPj))
                        {
                            errMsg = "【线表】中的管段图层名称有空值";
                            return;
                        }
                        errMsg = VaildLayerField(colmns, layerPj, client);
                        if (!string.IsNullOrWhiteSpace(errMsg))
                        {
                            if (errMsg.Contains("【"))
                            {
                                return;
                            }
                            errMsg = $"【{layerPj}】中不存在【{errMsg}】属性";
                            return;
                        }
                    }
                    // Only rows that passed every check get here, because any failure has already
                    // returned.
                    dt.Rows.Add(drNew);
                }
                // A sheet with only a header adds nothing. geomType mirrors TableName, and
                // VerifyGatherExcel uses it to choose the check for each table.
                if (dt.Rows.Count > 0)
                {
                    HisExcelData dics = new HisExcelData();
                    dics.dt = dt;
                    dics.geomType = dt.TableName == "管线数据" ? "管线" : "管点";
                    hisExcelDatas.Add(dics);
                }
            }
            #endregion
            #region 线
            // The line workbook goes through the same steps. A point sheet found here becomes a
            // point table, just as a line sheet in the point workbook becomes a line table.
            for (int i = 0; i < hssfworkbookLine.NumberOfSheets; i++)
            {
                var sheet = hssfworkbookLine.GetSheetAt(i);
                var sheetName = sheet.SheetName;
                IEnumerator rows = sheet.GetRowEnumerator();
                DataTable dt = new DataTable();
                HSSFRow headerRow;
                try
                {
                    rows.MoveNext();
                    headerRow = (HSSFRow)rows.Current;
                }
                catch
                {
                    continue;
                }
                List<int> deleteColumnIndex = new List<int>();//Excel中属性重复的列
                int lastCell = sheet.GetRow(0).LastCellNum;
                List<string> colmns = new List<string>();//Excel中所有属性
                bool IsNetworkClassContained = false;//表中有没有【管段图层名称】列，默认否
                for (int j = 0; j < lastCell; j++)
                {
                    string columnName = (headerRow.GetCell(j)).ToString();
                    if (columnName == "管段图层名称")
                    {
                        IsNetworkClassContained = true;
                    }
                    if (!dt.Columns.Contains(columnName))
                    {
                        dt.Columns.Add(columnName);
                        colmns.Add(columnName);
                    }
                    else
                    {
                        deleteColumnIndex.Add(j);
                    }
                }
                if (colmns.Contains("上点号"))
                {
                    dt.TableName = "管线数据";
                    //【线表】中非  【管线数据】模板，包含【上点号】不包含【管段图层名称】
                    if (!IsNetworkClassContained)
                    {
                        errMsg = VaildLayerField(colmns, layerName, client);
                        if (!string.IsNullOrWhiteSpace(errMsg))
                        {
                            if (errMsg.Contains("【"))
                            {
                                return;
                            }
                            errMsg = $"【{layerName}】中不存在【{errMsg}】";
                            return;
                        }
                    }
                    //保存指定列的索引，用于验证指定列是否存在
                    hssLineIndex = colmns.FindIndex(item => item == "本点号");
                    hssPonintLeaderIndex = colmns.FindIndex(item => item == "上点号");
                }
                else
                {
                    if (!colmns.Contains("组分类型"))
                    {
                        errMsg = "点表中的组分类型不存在";
                        return;
                    }
                    hssPonintIndex = colmns.FindIndex(item => item == "本点号");
                    dt.TableName = "管点数据";
                }
                while (rows.MoveNext())
                {
                    headerRow = (HSSFRow)rows.Current;
                    DataRow drNew = dt.NewRow();
                    int inRowNumber = 0;
                    int allRowNumber = 0;
                    int drIndex = 0;
                    while (allRowNumber < lastCell)
                    {
                        if (deleteColumnIndex.Contains(allRowNumber))
                        {
                            //如果重复
                            //列重复的过滤
                        }
                        else
                        {
                            ICell cell = headerRow.GetCell(allRowNumber);
                            drNew[drIndex] = DBTool.ToString(cell);//其中cell是单元格中的值，这个类型各种获取方式都有
                            //额外的管点验证
                            if (hssPonintIndex == allRowNumber && dt.TableName == "管点数据")
                            {
                                //中文下了*时，MAC电脑的标志为“半宽片假名ﾟ”,EXCEL文件实际占 2个字节长度。
                                //③不同输入法输入特殊字符   整角号段 F0A1-F0FE 比如①②
                                if (!CheckCode(DBTool.ToString(cell)))
                                {
                                    errMsg = $"点表中本点号：【{DBTool.ToString(cell)}】中存在特殊字符！";
                                    return;
                                }
                            }
                            else if (dt.TableName == "管线数据" && (hssLineIndex == allRowNumber || hssPonintLeaderIndex == allRowNumber))
                            {
                                if (!CheckCode(DBTool.ToString(cell)))
                                {
                                    errMsg = $"线表中本点号、上点号：【{DBTool.ToString(cell)}】中存在特殊字符！";
                                    return;
                                }
                            }
                            drIndex++;
                            if (String.IsNullOrEmpty(DBTool.ToString(cell)))
                                inRowNumber++;
                            //排除colums为空的
                        }
                        allRowNumber++;
                    }
                    if (inRowNumber == lastCell)
                    {
                        continue;
                    }
                    //图层验证点表在过滤掉空行之后执行验证
                    if (dt.TableName == "管点数据")
                    {
                        var layerPj = DBTool.ToString(drNew["组分类型"]);
                        if (string.IsNullOrWhiteSpace(layerPj))
                        {
                            errMsg = "【点表】中的组分类型有空值";
                            return;
                        }
                        errMsg = VaildLayerField(colmns, layerPj, client);
                        if (!string.IsNullOrWhiteSpace(errMsg))
                        {
                            if (errMsg.Contains("【"))
                            {
                                return;
                            }
                            errMsg = $"【{layerPj}】中不存在【{errMsg}】";
                            return;
                        }
                    }
                    //如果是线表
                    else if (IsNetworkClassContained)
                    {
                        var layerPj = DBTool.ToString(drNew["管段图层名称"]);
                        if (string.IsNullOrWhiteSpace(layerPj))
                        {
                            errMsg = "【线表】中的管段图层名称有空值";
                            return;
                        }
                        errMsg = VaildLayerField(colmns, layerPj, client);
                        if (!string.IsNullOrWhiteSpace(errMsg))
                        {
                            if (errMsg.Contains("【"))
                            {
                                return;
                            }
                            errMsg = $"【{layerPj}】中不存在【{errMsg}】属性";
                            return;
                        }
                    }
                    dt.Rows.Add(drNew);
                }
                if (dt.Rows.Count > 0)
                {
                    HisExcelData dics = new HisExcelData();
                    dics.dt = dt;
                    dics.geomType = dt.TableName == "管线数据" ? "管线" : "管点";
                    hisExcelDatas.Add(dics);
                }
            }
            #endregion
        }
        public void ExcelFile2DataTable07After(string filePath, string filepathLine, string client, out List<HisExcelData> hisExcelDatas, out string errMsg)
        {
            // Does the same work as the .xls reader, using XSSF workbooks and IRow.
            hisExcelDatas = new List<HisExcelData>();
            errMsg = "";
            XSSFWorkbook hssfworkbook = new XSSFWorkbook();
            XSSFWorkbook hssfworkbookLine = new XSSFWorkbook();
            using (FileStream file = new FileStream(filePath, FileMode.Open, FileAccess.Read))
            {
                hssfworkbook = new XSSFWorkbook(file);
            }
            using (FileStream file = new FileStream(filepathLine, FileMode.Open, FileAccess.Read))
            {
                hssfworkbookLine = new XSSFWorkbook(file);
            }
            //原CityWorkFlow数据字典
            List<CityWorkFlow.Entity.DataDict> dataDict = WorkFlowSupport.getDataDict("通用配置");
            string layerName = "管段";
            if (dataDict.Find(item => item.NODENAME == "点线表管段图层名") != null)
            {
                layerName = dataDict.Find(item => item.NODENAME == "点线表管段图层名").NODEVALUE;
            }
            var hssPonintIndex = 0;//点表的本点号索引
            var hssLineIndex = 0;//线表的本点号索引
            var hssPonintLeaderIndex = 0;//线表的上点号索引
            #region 点
            for (int i = 0; i < hssfworkbook.NumberOfSheets; i++)
            {
                var sheet = hssfworkbook.GetSheetAt(i);
                var sheetName = sheet.SheetName;
                IEnumerator rows = sheet.GetRowEnumerator();
                DataTable dt = new DataTable();
                IRow headerRow;
                try
                {
                    rows.MoveNext();
                    headerRow = (IRow)rows.Current;
                }
                catch
                {
                    continue;
                }
                int lastCell = sheet.GetRow(0).LastCellNum;
                List<int> deleteColumnIndex = new List<int>();//Excel中属性重复的列 
                //从第一行开始
                //写入列
                List<string> colmns = new List<string>();
                bool IsNetworkClassContained = false;//表中有没有【管段图层名称】列，默认否
                for (int j = 0; j < lastCell; j++)
                {
                    string columnName = (headerRow.GetCell(j)).ToString();
                    if (columnName == "管段图层名称")
                    {
                        IsNetworkClassContained = true;
                    }
                    if (!dt.Columns.Contains(columnName))
                    {
                        colmns.Add(columnName);
                        dt.Columns.Add(columnName);
                    }
                    else
                    {
                        deleteColumnIndex.Add(j);
                    }
                }
                if (colmns.Contains("上点号"))
                {
                    dt.TableName = "管线数据";
                    //【线表】中非  【管线数据】模板，包含【上点号】不包含【管段图层名称】
                    if (!IsNetworkClassContained)
                    {
                        errMsg = VaildLayerField(colmns, layerName, client);
                        if (!string.IsNullOrWhiteSpace(errMsg))
                        {
                            if (errMsg.Contains("【"))
                            {
                                return;
                            }
                            errMsg = $"【{layerName}】中不存在【{errMsg}】";
                            return;
                        }
                    }

                    //保存指定列的索引，用于验证指定列是否存在
                    hssLineIndex = colmns.FindIndex(item => item == "本点号");
                    hssPonintLeaderIndex = colmns.FindIndex(item => item == "上点号");
                }
                else
                {
                    if (!colmns.Contains("组分类型"))
                    {
                        errMsg = "点表中的组分类型不存在";
                        return;
                    }
                    dt.TableName = "管点数据";
                    hssPonintIndex = colmns.FindIndex(item => item == "本点号");
                }
                // Data rows are copied column by column as in the .xls reader, but every row is
                // kept without an empty-cell count. A blank point row reaches the 组分类型 check and
                // ends the parse with 【点表】中的组分类型有空值. A blank row in a line sheet without 管段图层名称 is
                // kept and later fails ValidLine's empty 本点号 check.
                while (rows.MoveNext())
                {
                    headerRow = (IRow)rows.Current;
                    DataRow drNew = dt.NewRow();
                    int allRowNumber = 0;
                    int drIndex = 0;
                    while (allRowNumber < lastCell)
                    {
                        if (deleteColumnIndex.Contains(allRowNumber))
                        {
                            //如果重复
                        }
                        else
                        {
                            ICell cell = headerRow.GetCell(allRowNumber);
                            drNew[drIndex] = DBTool.ToString(cell);//其中cell是单元格中的值，这个类型各种获取方式都有
                            if (hssPonintIndex == allRowNumber && dt.TableName == "管点数据")
                            {
                                if (!CheckCode(DBTool.ToString(cell)))
                                {
                                    errMsg = $"点表中本点号：【{DBTool.ToString(cell)}】中存在特殊字符！";
                                    return;
                                }
                            }
                            else if (dt.TableName == "管线数据" && (hssLineIndex == allRowNumber || hssPonintLeaderIndex == allRowNumber))
                            {
                                if (!CheckCode(DBTool.ToString(cell)))
                                {
                                    errMsg = $"线表中本点号、上点号：【{DBTool.ToString(cell)}】中存在特殊字符！";
                                    return;
                                }
                            }
                            drIndex++;
                        }
                        allRowNumber++;
                    }
                    if (dt.TableName == "管点数据")
                    {
                        var layerPj = DBTool.ToString(drNew["组分类型"]);
                        if (string.IsNullOrWhiteSpace(layerPj))
                        {
                            errMsg = "【点表】中的组分类型有空值";
                            return;
                        }
                        errMsg = VaildLayerField(colmns, layerPj, client);
                        if (!string.IsNullOrWhiteSpace(errMsg))
                        {
                            if (errMsg.Contains("【"))
                            {
                                return;
                            }
                            errMsg = $"【{layerPj}】中不存在【{errMsg}】";
                            return;
                        }
                    }
                    //如果是线表
                    else if (IsNetworkClassContained)
                    {
                        var layerPj = DBTool.ToString(drNew["管段图层名称"]);
                        if (string.IsNullOrWhiteSpace(layerPj))
                        {
                            errMsg = "【线表】中的管段图层名称有空值";
                            return;
                        }
                        errMsg = VaildLayerField(colmns, layerPj, client);
                        if (!string.IsNullOrWhiteSpace(errMsg))
                        {
                            if (errMsg.Contains("【"))
                            {
                                return;
                            }
                            errMsg = $"【{layerPj}】中不存在【{errMsg}】属性";
                            return;
                        }
                    }
                    dt.Rows.Add(drNew);
                }
                if (dt.Rows.Count > 0)
                {
                    HisExcelData dics = new HisExcelData();
                    dics.dt = dt;
                    dics.geomType = dt.TableName == "管线数据" ? "管线" : "管点";
                    hisExcelDatas.Add(dics);
                }
            }
            #endregion
            #region 线
            // Line workbook, read with the same steps as the point workbook above.
            for (int i = 0; i < hssfworkbookLine.NumberOfSheets; i++)
            {
                var sheet = hssfworkbookLine.GetSheetAt(i);
                var sheetName = sheet.SheetName;
                IEnumerator rows = sheet.GetRowEnumerator();
                DataTable dt = new DataTable();
                IRow headerRow;
                try
                {
                    rows.MoveNext();
                    headerRow = (IRow)rows.Current;
                }
                catch
                {
                    continue;
                }
                int lastCell = sheet.GetRow(0).LastCellNum;
                List<int> deleteColumnIndex = new List<int>();//Excel中属性重复的列
                List<string> colmns = new List<string>();//Excel中所有属性
                bool IsNetworkClassContained = false;//表中有没有【管段图层名称】列，默认否
                for (int j = 0; j < lastCell; j++)
                {
                    string columnName = (headerRow.GetCell(j)).ToString();
                    if (columnName == "管段图层名称")
                    {
                        IsNetworkClassContained = true;
                    }
                    if (!dt.Columns.Contains(columnName))
                    {
                        dt.Columns.Add(columnName);
                        colmns.Add(columnName);
                    }
                    else
                    {
                        deleteColumnIndex.Add(j);
                    }
                }
                if (colmns.Contains("上点号"))
                {
                    dt.TableName = "管线数据";
                    //【线表】中非  【管线数据】模板，包含【上点号】不包含【管段图层名称】
                    if (!IsNetworkClassContained)
                    {
                        errMsg = VaildLayerField(colmns, layerName, client);
                        if (!string.IsNullOrWhiteSpace(errMsg))
                        {
                            errMsg = $"【{layerName}】中不存在【{errMsg}】";
                            return;
                        }
                    }
                    //保存指定列的索引，用于验证指定列是否存在
                    hssLineIndex = colmns.FindIndex(item => item == "本点号");
                    hssPonintLeaderIndex = colmns.FindIndex(item => item == "上点号");
                }
                else
                {
                    if (!colmns.Contains("组分类型"))
                    {
                        errMsg = "点表中的组分类型不存在";
                        return;
                    }
                    dt.TableName = "管点数据";
                    hssPonintIndex = colmns.FindIndex(item => item == "本点号");
                }
                while (rows.MoveNext())
                {
                    headerRow = (IRow)rows.Current;
                    DataRow drNew = dt.NewRow();
                    int allRowNumber = 0;
                    int drIndex = 0;
                    while (allRowNumber < lastCell)
                    {
                        if (deleteColumnIndex.Contains(allRowNumber))
                        {
                            //如果重复
                            //列重复的过滤
                        }
                        else
                        {
                            ICell cell = headerRow.GetCell(allRowNumber);
                            drNew[drIndex] = DBTool.ToString(cell);//其中cell是单元格中的值，这个类型各种获取方式都有
                            //额外的管点验证
                            if (hssPonintIndex == allRowNumber && dt.TableName == "管点数据")
                            {
                                //中文下了*时，MAC电脑的标志为“半宽片假名ﾟ”,EXCEL文件实际占 2个字节长度。
                                //③不同输入法输入特殊字符   整角号段 F0A1-F0FE 比如①②
                                if (!CheckCode(DBTool.ToString(cell)))
                                {
                                    errMsg = $"点表中本点号：【{DBTool.ToString(cell)}】中存在特殊字符！";
                                    return;
                                }
                            }
                            else if (dt.TableName == "管线数据" && (hssLineIndex == allRowNumber || hssPonintLeaderIndex == allRowNumber))
                            {
                                if (!CheckCode(DBTool.ToString(cell)))
                                {
                                    errMsg = $"线表中本点号、上点号：【{DBTool.ToString(cell)}】中存在特殊字符！";
                                    return;
                                }
                            }
                            drIndex++;
                        }
                        allRowNumber++;
                    }
                    if (dt.TableName == "管点数据")
                    {
                        var layerPj = DBTool.ToString(drNew["组分类型"]);
                        if (string.IsNullOrWhiteSpace(layerPj))
                        {
                            errMsg = "【点表】中的组分类型有空值";
                            return;
                        }
                        errMsg = VaildLayerField(colmns, layerPj, client);
                        if (!string.IsNullOrWhiteSpace(errMsg))
                        {
                            errMsg = $"【{layerPj}】中不存在【{errMsg}】";
                            return;
                        }
                    }
                    //如果是线表
                    else if (IsNetworkClassContained)
                    {
                        var layerPj = DBTool.ToString(drNew["管段图层名称"]);
                        if (string.IsNullOrWhiteSpace(layerPj))
                        {
                            errMsg = "【线表】中的管段图层名称有空值";
                            return;
                        }
                        errMsg = VaildLayerField(colmns, layerPj, client);
                        if (!string.IsNullOrWhiteSpace(errMsg))
                        {
                            if (errMsg.Contains("【"))
                            {
                                return;
                            }
                            errMsg = $"【{layerPj}】中不存在【{errMsg}】属性";
                            return;
                        }
                    }
                    dt.Rows.Add(drNew);
                }
                if (dt.Rows.Count > 0)
                {
                    HisExcelData dics = new HisExcelData();
                    dics.dt = dt;
                    dics.geomType = dt.TableName == "管线数据" ? "管线" : "管点";
                    hisExcelDatas.Add(dics);
                }

            }
            #endregion
        }
        private bool VerifyGatherExcel(List<HisExcelData> hisExcelDatas, string userID, out string errMsg)
        {
            // Checks the parsed tables in list order: line tables with ValidLine against all point
            // tables, and point tables with ValidPoint. The first failure ends the check with its
            // message. The point tables are selected up front, so a line sheet listed before the
            // point sheets still finds them.
            errMsg = "";
            var pointCount = 0;
            var pointsLayerDt = hisExcelDatas.FindAll(item => item.geomType == "管点");
            // pointDts is a deferred query over the FindAll result. It runs again each time it is
            // enumerated and yields the same tables every time.
            var pointDts = from n in pointsLayerDt select n.dt;
            foreach (var dicdt in hisExcelDatas)
            {
                DataTable dt = dicdt.dt;
                var layerNmae = dt.TableName;
                // geomType, set by the readers from TableName, decides which check runs, and only
                // point tables add to the point total.
                var isLine = dicdt.geomType == "管线";
                if (isLine)
                {
                    if (!ValidLine(layerNmae, dt, pointDts, out errMsg))
                    {
                        return false;
                    }
                }
                else
                {
                    if (!ValidPoint(layerNmae, dt, out errMsg))
                    {
                        return false;
                    }
                    pointCount += dt.Rows.Count;//使用叠加法则计算总点数
                }
            }
            //使用叠加法则计算总点数比使用系统表查询的方式要更加方便快速准确
            if (pointCount > 9999)
            {
                // Example: point sheets of 6000 and 4000 rows give 10000 and fail, while a total
                // of exactly 9999 is accepted.
                errMsg = $"当前工程设备点数为【{pointCount}】;超过了最大限制【9999】";
                return false;
            }
            // Repeats are counted one table at a time, so a 本点号 found more than once in any single
            // point table fails. A value found once in each of two tables counts 1 in each and
            // passes this loop.
            foreach (DataTable dt in pointDts)
            {
                foreach (DataRow model in dt.Rows)
                {
                    string strDBH = DBTool.ToString(model["本点号"]);
                    foreach (DataTable dti in pointDts)
                    {
                        // strDBH can go inside the quoted filter because the readers allowed only
                        // letters and digits in 本点号.
                        if (dti.Select($"本点号='{strDBH}'").Length > 1)
                        {
                            errMsg = $"本点号{strDBH}重复，请检查数据";
                            return false;
                        }
                    }
                }
            }
            return true;
        }
        public bool ValidLine(string layerName, DataTable dt, IEnumerable<DataTable> dts, out string errMsg)
        {
            // Checks one line table. Both point-number columns must exist and never be empty, no
            // segment may join a point to itself, and both ends must exist as a 本点号 in some point
            // table.
            errMsg = "";

            DataColumnCollection dtc = dt.Columns;
            if (!(dtc.Contains("本点号")))
            {
                errMsg = $"【线表中】不存在【本点号】列，请检查数据";
                return false;
            }
            if (!(dtc.Contains("上点号")))
            {
                errMsg = $"【线表中】不存在【上点号】列，请检查数据";
                return false;
            }

            // Cells are stored as text, so a blank cell is '' and this filter finds it. A cell
            // holding only spaces does not match ''.
            if (dt.Select("本点号=''").Length != 0)
            {
                errMsg = $"【线表中】存在【本点号】为空的列，请检查数据";
                return false;
            }
            if (dt.Select("上点号=''").Length != 0)
            {
                errMsg = $"【线表中】存在【上点号】为空的列，请检查数据";
                return false;
            }
            foreach (DataRow dataRow in dt.Rows)
            {
                // Values are compared as the text read from the sheet, so P01 and P1 are different
                // points. Example: 本点号 P1 with 上点号 P1 fails.
                var benDh = DBTool.ToString(dataRow[("本点号")]);
                var snDh = DBTool.ToString(dataRow[("上点号")]);
                if (benDh == snDh)
                {
                    errMsg = $"【线表中】存在【上点号】和【本点号】相同的列（{benDh}），请检查数据";
                    return false;
                }
                bool benFlag = false;
                bool snFlag = false;
                // The scan over the point tables stops once both ends are found, and each end may
                // sit in a different table.
                foreach (DataTable item in dts)
                {
                    if (benFlag && snFlag)
                    {
                        break;
                    }
                    if (item.Select($"本点号='{benDh}'").Length != 0)
                    {
                        benFlag = true;
                    }
                    if (item.Select($"本点号='{snDh}'").Length != 0)
                    {
                        snFlag = true;
                    }
                }
                if (!benFlag)
                {
                    errMsg = $"【线表中】的【本点号】【{benDh}】在点表中不存在，请检查数据";
                    return false;
                }
                if (!snFlag)
                {
                    errMsg = $"【线表中】的【上点号】【{snDh}】在点表中不存在，请检查数据";
                    return false;
                }
            }
            return true;
        }
        public bool ValidPoint(string layerName, DataTable dt, out string errMsg)
        {
            // Checks one point table. It needs the 本点号 and 组分类型 columns and one spelling of each
            // coordinate column, and none of those may hold an empty value.
            errMsg = "";
            DataColumnCollection dtc = dt.Columns;
            if (!(dtc.Contains("本点号")))
            {
                errMsg = $"【点表中】不存在【本点号】列，请检查数据";
                return false;
            }
            // Either the 坐标 or the 座标 spelling is accepted, so a sheet may use one spelling for x
            // and the other for y.
            if (!(dtc.Contains("横坐标") || dtc.Contains("横座标")))
            {
                errMsg = $"【点表中】不存在【横坐标】列，请检查数据";
                return false;
            }
            if (!(dtc.Contains("纵坐标") || dtc.Contains("纵座标")))
            {
                errMsg = $"【点表中】不存在【纵坐标】列，请检查数据";
                return false;
            }
            if (!(dtc.Contains("组分类型")))
            {
                errMsg = $"【点表中】不存在【组分类型】列，请检查数据";
                return false;
            }
            if (dt.Select("本点号=''").Length != 0)
            {
                errMsg = $"【点表中】存在【本点号】为空的列，请检查数据";
                return false;
            }
            if (dt.Select("组分类型=''").Length != 0)
            {
                errMsg = $"【点表中】存在【组分类型】为空的列，请检查数据";
                return false;
            }
            // An empty-value check runs for each spelling present, so a sheet with both spellings
            // is checked for both.
            if (dtc.Contains("横坐标"))
            {
                if (dt.Select("横坐标=''").Length != 0)
                {
                    errMsg = $"【点表中】存在【横坐标】为空的列，请检查数据";
                    return false;
                }
            }
            if (dtc.Contains("纵坐标"))
            {
                if (dt.Select("纵坐标=''").Length != 0)
                {
                    errMsg = $"【点表中】存在【纵坐标】为空的列，请检查数据";
                    return false;
                }
            }
            if (dtc.Contains("横座标"))
            {
                if (dt.Select("横座标=''").Length != 0)
                {
                    errMsg = $"【点表中】存在【横坐标】为空的列，请检查数据";
                    return false;
                }
            }
            if (dtc.Contains("纵座标"))
            {
                if (dt.Select("纵座标=''").Length != 0)
                {
                    errMsg = $"【点表中】存在【纵坐标】为空的列，请检查数据";
                    return false;
                }
            }
            return true;
        }
        public string VaildLayerField(List<string> list, string layerName, string client)
        {
            // Checks a sheet's column names against one layer of a GIS map service. Returns an
            // empty string when every column fits or when no service info is found, and a full
            // message containing 【 when the layer is missing. Otherwise it returns only the first
            // unknown column name, which callers wrap into their own message.
            string errMsg = "";
            // The service name starts as the MapServerName app setting, or an empty string when
            // that is blank. It is replaced only when client names a website whose map config can
            // be read.
            string mapServerName = string.IsNullOrWhiteSpace(ConfigurationManager.AppSettings["MapServerName"]) ? "" : ConfigurationManager.AppSettings["MapServerName"];
            if (!string.IsNullOrWhiteSpace(client))
            {
                XmlDocument doc = new XmlDocument();
                XmlReaderSettings settings = new XmlReaderSettings();
                settings.IgnoreComments = true;
                // Web4Config.xml is read from the solution's folder under the config centre. The
                // first website whose client text matches supplies mapSelect, which stays empty
                // when that website has no mapSelect node.
                string path = AppHome.ConfigCenter + "\\" + AppConfigXml.SolutionName + "\\Web4Config.xml";
                using (XmlReader reader = XmlReader.Create(path, settings))
                {
                    doc.Load(reader);
                }
                XmlNodeList xnl = doc.SelectNodes("/configuration/website");
                string mapSelect = "";
                foreach (XmlNode xn in xnl)
                {
                    if (client == xn.SelectSingleNode("client").InnerText.Trim())
                    {
                        if (xn.SelectSingleNode("mapSelect") != null)
                            mapSelect = xn.SelectSingleNode("mapSelect").InnerText.Trim();
                        break;
                    }
                }
                //获取资源目录服务名
                try
                {
                    // The CIV_MAPCONFIGS row titled mapSelect holds JSON, and the service name is
                    // the last '/' part of the URL of its first 2D layer; a URL ending in
                    // /services/Pipe gives Pipe. Any failure in this block, such as no matching
                    // row, is swallowed and the earlier name stays.
                    var jsonText = DBTool.ToString(DataBaseHelper.ExecuteDataTable($@"select * from CIV_MAPCONFIGS where Title = '{mapSelect}'").Rows[0]["ConfigJSON"]);

                    MapConfigNew mp = JsonConvert.DeserializeObject<MapConfigNew>(jsonText);
                    Config2d cf = mp.config2d;
                    string url = cf.layers[0].url;
                    mapServerName = url.Split('/')[url.Split('/').Length - 1];
                }
                catch { }
            }
            // A null MapServiceInfo skips the whole check, so the sheet passes.
            MapServiceInfo info = GISServerK9ClientUtils.GetMapServiceInfoByName(mapServerName);
            if (info != null)
            {
                LayerDetails ldetails = info.GetLayerDetails(layerName);
                if (ldetails is null)
                {
                    errMsg = "GIS管网里面没有【" + layerName + "】图层，请检查Excel的数据。";
                    return errMsg;
                }
                List<CityServer.DataTypes.Field> Fields = ldetails.fields;
                // Coordinate columns in either spelling and 管段图层名称 are accepted without a matching
                // layer field. Every other column must match a field name exactly.
                string[] xyList = new string[] { "横座标", "横坐标", "纵坐标", "纵座标" };
                for (int i = 0; i < list.Count; i++)
                {
                    if (list[i] == "管段图层名称") continue;
                    // Example: columns 本点号, 横坐标 and 管径, checked against a layer with fields 本点号
                    // and 材质, return 管径.
                    if (Fields.Find(item => item.name == list[i]) is null && !xyList.Contains(list[i]))
                    {
                        errMsg = list[i];
                        return errMsg;
                    }
                }
            }
            return errMsg;
        }
        /// <summary>
        /// 验证是否半宽片假名、整角号段等
        /// </summary>
        /// <returns></returns>
        public bool CheckCode(string code)
        {
            // 定义匹配：匹配0-9、a-z、A-Z  
            //非  ^[a-zA-Z0-9]+$
            //是  ^[^a-zA-Z0-9]+$
            Regex rg = new Regex("^[a-zA-Z0-9]+$");//表示除字母、数字之外的字符不让输入
            // Each character is matched alone against ^[a-zA-Z0-9]+$, so the whole value must be
            // ASCII letters and digits. P12 passes, P-12 fails at the hyphen, and a full-width
            // digit fails. An empty string passes because the loop never runs.
            for (int i = 0; i < code.Length; i++)
            {
                var c = code[i];
                string codeString = c.ToString();
                if (!rg.Match(codeString).Success)
                {
                    return false;
                }
            }
            return true;
        }
    }
}
