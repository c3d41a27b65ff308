/*
 * Reads project audit and uploaded-file records from the proGis database, and turns a project's
 * stored point and line geometry into CSV files that a GIS editing service imports. DrawData2Gis
 * draws nothing itself: after checking the user, the geometry and that no record exists for the
 * project and network, it inserts a row into PORJECT_DATA2GISINFO. IISDrawData2Gis later takes the
 * rows whose toGISTime is empty and loads their geometry through GetProjectGisDataDtV2. It builds
 * the layer map with CreateStrLayerMapForPL and the point and line tables with
 * CreateImport2GisData, writes both CSVs and passes their paths to EditREST.OuterDataImport. Each
 * processed row gets its doCounts raised and either a toGISTime, which removes it from later runs,
 * or a FailedReason. The query methods return null with status EX1001 on a database error, and
 * otherwise map each row to a model.
 */
using CityServer.Lawer;
using CityServer.LogManager;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Data.SqlClient;
using System.IO;
using CityServer.GISProject;
using Peldavia.MapGISCitySvr.Edit;
using CityWorkFlow.Module;

namespace CityServer.FenlaVo
{
    public partial class ProManageOper
    {
        /// <summary>
        /// 判断路径是否位于指定目录内
        /// </summary>
        /// <param name="baseDir"></param>
        /// <param name="path"></param>
        /// <returns></returns>
        private static bool IsPathUnderFolder(string baseDir, string path)
        {
            // GetFullPath resolves "." and ".." segments before the comparison. The separator
            // added after trimming stops a sibling folder from matching as a prefix: with base
            // C:\T\Exp the prefix is C:\T\Exp\, so C:\T\Exp2\a.csv fails while C:\T\Exp\x\a.csv
            // passes. Case is ignored.
            string fullBase = Path.GetFullPath(baseDir).TrimEnd('\\', '/') + Path.DirectorySeparatorChar;
            string fullPath = Path.GetFullPath(path);
            return fullPath.StartsWith(fullBase, StringComparison.OrdinalIgnoreCase);
        }

        /// <summary>
        /// 获取上报信息
        /// </summary>
        /// <param name="proCode"></param>
        /// <param name="proNode"></param>
        /// <param name="statusCode"></param>
        /// <param name="errMsg"></param>
        /// <returns></returns>
        public List<ProSubmitModel> GetProSubmitInfo(String proCode, string proNode, out String statusCode, out String errMsg)
        {
            // Status "0000" and an empty message mean success; they are overwritten only when the
            // query reports an error.
            statusCode = "0000";
            errMsg = "";
            List<ProSubmitModel> resultModel = new List<ProSubmitModel>();

            string connStr = ConnectionStringManager.GetConnString("proGis");

            // Sorting by ID ascending fixes the order of the returned list.
            string sqlStr = "SELECT * FROM PROJECT_AUDITOR_INFO WHERE ProjectCode = '" + EscapeSqlValue(proCode) + "' AND ProjectNode = '"+ EscapeSqlValue(proNode) + "' ORDER BY ID ASC";
            DataTable dtTab = DataBaseHelper.ExecuteDataTable(sqlStr, connStr, out errMsg);
            // A failed query shows up as a non-blank errMsg from ExecuteDataTable; the caller then
            // gets null rather than an empty list, together with EX1001 and the prefixed message.
            if (!String.IsNullOrWhiteSpace(errMsg))
            {
                statusCode = "EX1001";
                errMsg = "获取地图信息失败：" + errMsg;
                return null;
            }
            else
            {
                // A query that matches no rows yields an empty list with status 0000.
                foreach (DataRow dr in dtTab.Rows)
                {
                    ProSubmitModel proSubmitModel = new ProSubmitModel();
                    proSubmitModel.id = DBTool.ToString(dr["ID"]);
                    proSubmitModel.proCode = DBTool.ToString(dr["ProjectCode"]);
                    proSubmitModel.submitter = DBTool.ToString(dr["Submitter"]);
                    proSubmitModel.submitteDate = DBTool.ToDateString(dr["SubmitteDate"], "yyyy-MM-dd");
                    proSubmitModel.submitteOpinion = DBTool.ToString(dr["SubmitteOpinion"]);
                    proSubmitModel.projectFile = DBTool.ToString(dr["ProjectFile"]);
                    proSubmitModel.actualAuditor = DBTool.ToString(dr["ActualAuditor"]);
                    // AuditoDate goes through ToString before date formatting, while SubmitteDate
                    // is passed as the raw value.
                    proSubmitModel.auditoDate = DBTool.ToDateString(DBTool.ToString(dr["AuditoDate"]), "yyyy-MM-dd");
                    proSubmitModel.auditoOpinion = DBTool.ToString(dr["AuditoOpinion"]);
                    proSubmitModel.auditoOperation = DBTool.ToString(dr["AuditoOperation"]);
                    resultModel.Add(proSubmitModel);
                }
                return resultModel;
            }
        }

        /// <summary>
        /// 绘制数据到图上（已弃用， IIS执行无法检测到进程关闭，改用GIS开启计划任务的方式）
        /// </summary>
        /// <param name="userId"></param>
        /// <param name="mapServerName"></param>
        /// <param name="netName"></param>
        /// <param name="proCode"></param>
        /// <param name="ip"></param>
        /// <param name="port"></param>
        /// <param name="statusCode"></param>
        /// <param name="errMsg"></param>
        public void DrawData2Gis(string userId,string mapServerName, string netName, string proCode, string ip, string port, out String statusCode, out String errMsg)
        {
            // Status 0000 here means the request was queued; the GIS import itself happens later
            // in IISDrawData2Gis.
            statusCode = "0000";
            errMsg = "";

            string connStr = ConnectionStringManager.GetConnString("proGis");
            // start is taken before any work, so that a caught exception can be measured against
            // it to decide whether it is reported.
            DateTime start = DateTime.Now;
            
            DateTime now = DateTime.Now;
                 
            //检查是否有同步记录
            
            try
            {
                // The user id must map to an existing user name; otherwise the call stops with
                // 0001 before the project data is read.
                string userName = WorkFlowSupport.GetUserNameByID(DBTool.ToInt(userId));
                if (String.IsNullOrWhiteSpace(userName))
                {
                    statusCode = "0001";
                    errMsg = "当前用户不存在";
                    return;
                }
                // At least one stored point or line is required for the project; a null or empty
                // table gives 0002 and nothing is queued.
                DataTable dt = GetProjectGisDataDtV2(proCode);
                if (dt == null || dt.Rows.Count == 0)
                {
                    statusCode = "0002";
                    errMsg = "没有点线数据";
                    return;
                }
                // Any existing record for this project and network name, sent or still pending,
                // makes the call return an empty status and message instead of 0000. A second call
                // for the same pair therefore adds no new row.
                DataTable dtExist = GetSyncGisRecord(proCode, netName);
                if (dtExist.Rows.Count >= 1)
                {
                    statusCode = "";
                    errMsg = "";
                    return;
                }

                //记录至数据库，由服务异步进行
                List<SqlParameter> paramlist = new List<SqlParameter>();
                // IISDrawData2Gis selects rows whose toGISTime is null or empty, and this insert
                // leaves that column out. Values go in as parameters, and applyTime is stored as a
                // yyyy-MM-dd HH:mm:ss string.
                paramlist.Add(new SqlParameter("@userId", userId));
                paramlist.Add(new SqlParameter("@toMapServerName", mapServerName));
                paramlist.Add(new SqlParameter("@toNetName", netName));
                paramlist.Add(new SqlParameter("@pojCode", proCode));
                paramlist.Add(new SqlParameter("@webIp", ip));
                paramlist.Add(new SqlParameter("@webPort", port));
                paramlist.Add(new SqlParameter("@applyTime", DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss")));
                string sql = "insert into [PORJECT_DATA2GISINFO](userId,toMapServerName,toNetName,pojCode,webIp,webPort,applyTime) values(@userId,@toMapServerName,@toNetName,@pojCode,@webIp,@webPort,@applyTime)";
                int ret = DataBaseHelper.ExecuteNonQuery(sql, connStr, paramlist.ToArray(), out errMsg);
                // Zero affected rows or a reported error both give 0001; errMsg keeps whatever
                // ExecuteNonQuery returned.
                if (ret < 1 || !String.IsNullOrWhiteSpace(errMsg))
                {
                    statusCode = "0001";
                    return;
                }
            }
            catch (Exception ex)
            {
                now = DateTime.Now;

                // Only exceptions caught within 120 minutes of start set 0006 and the exception
                // text. Later ones leave status 0000 and the message unchanged: an exception after
                // 5 minutes reports 0006, while one after 121 minutes returns as success.
                if ((now - start).TotalMinutes < 120)
                {
                    statusCode = "0006";
                    errMsg = ex.Message;
                }
            }
        }

        /// <summary>
        /// 绘制数据到图上(IIS程序调用)
        /// </summary>
        /// <param name="pojCode"></param>
        /// <param name="statusCode"></param>
        /// <param name="errMsg"></param>
        public void IISDrawData2Gis(string pojCode, out String statusCode, out String errMsg)
        {

            // statusCode and errMsg describe the whole batch, not one row. errMsg is reused across
            // rows and rewritten by each row's update, and statusCode keeps the last failure code,
            // 0005 or 0006, set by any row.
            statusCode = "0000";
            errMsg = "";

            string connStr = ConnectionStringManager.GetConnString("proGis");
            DateTime start = DateTime.Now;
            DateTime now = DateTime.Now;

            // Pending work is every queued row whose toGISTime is still empty, and failed rows
            // keep it empty, so they are tried again on each run. A blank pojCode processes all
            // pending rows; otherwise only rows of that project are processed.
            string selSql = "select * from PORJECT_DATA2GISINFO where (toGISTime is null or toGISTime ='')";
            if (!string.IsNullOrWhiteSpace(pojCode))
            {
                selSql = selSql + " and pojCode='" + EscapeSqlValue(pojCode) + "'";
            }
            DataTable dtTab = DataBaseHelper.ExecuteDataTable(selSql, connStr, out errMsg);
            // A null table or no pending rows ends the call with status 0000 and errMsg as the
            // query left it.
            if (dtTab == null || dtTab.Rows.Count == 0)
            {
                return;
            }

            // id and doCounts live outside the loop so that the finally block can write them back
            // for the current row.
            int id = 0;
            int doCounts = 0;

            foreach (DataRow dr in dtTab.Rows)
            {
                try
                {
                    //判断
                    id = DBTool.ToInt(dr["ID"]);
                    // doCounts counts attempts: it is read here and raised by one in finally. A
                    // row that starts at 0 and fails on three runs therefore shows 3.
                    doCounts = DBTool.ToInt(dr["doCounts"]);
                    string pojCode2 = DBTool.ToString(dr["pojCode"]);
                    DataTable dt = GetProjectGisDataDtV2(pojCode2);
                    // A project without geometry still records its failure reason, because
                    // continue inside try runs the finally block.
                    if (dt == null || dt.Rows.Count == 0)
                    {
                        errMsg = "没有点线数据";
                        continue;
                    }
                    int userId = DBTool.ToInt(dr["userId"]);
                    string userName = WorkFlowSupport.GetUserNameByID(userId);
                    string ip = DBTool.ToString(dr["webIp"]);
                    string port = DBTool.ToString(dr["webPort"]);

                    string mapServerName = DBTool.ToString(dr["toMapServerName"]);
                    string netName = DBTool.ToString(dr["toNetName"]);
                    string serviceIP = "5";
                    string servicePort = "1";
                    // A fresh GUID folder for each row keeps the CSV files of repeated attempts
                    // for the same project apart.
                    string guid = Guid.NewGuid().ToString();
                    string ptFilePath = AppHome.CityTemp + "\\DownLoadFiles\\ExportCSV\\GIS绘制\\" + pojCode2 + "\\" + guid + "\\点合并.csv";
                    string plFilePath = AppHome.CityTemp + "\\DownLoadFiles\\ExportCSV\\GIS绘制\\" + pojCode2 + "\\" + guid + "\\线合并.csv";
                    string exportBase = AppHome.CityTemp + "\\DownLoadFiles\\ExportCSV\\GIS绘制\\";
                    // pojCode2 comes from the table and becomes part of the folder path. A code
                    // that resolves, for example through "..", to a place outside the export base
                    // throws, and the throw is recorded as this row's failure.
                    if (!IsPathUnderFolder(exportBase, ptFilePath) || !IsPathUnderFolder(exportBase, plFilePath))
                    {
                        throw new Exception("工程编号无效");
                    }
                    string strLayerMap = "";

                    List<string> ptheads = new List<string>();
                    List<List<string>> ptdatas = new List<List<string>>();
                    List<string> plheads = new List<string>();
                    List<List<string>> pldatas = new List<List<string>>();

                    // The layer map is built from the combined point and line table, so it
                    // describes every layer of the project. The point and line tables are then
                    // built separately from the same rows; CreateImport2GisData filters by
                    // GeomType, so each CSV holds one geometry type.
                    strLayerMap = CreateStrLayerMapForPL(dt);
                    //创建点数据及线数据
                    if (!CreateImport2GisData(userName, dt, "civGeometryPoint", out ptheads, out ptdatas))
                    {
                        throw new Exception("构造点数据失败");
                    }

                    if (!CreateImport2GisData(userName, dt, "civGeometryPolyline", out plheads, out pldatas))
                    {
                        throw new Exception("构造线数据失败");
                    }
                    // Both files are written to the local temp paths before those variables are
                    // replaced by URLs below; after the replacement the variables no longer point
                    // at disk.
                    ProjectExportOper.CreateCsvFile(plheads, pldatas, plFilePath);
                    ProjectExportOper.CreateCsvFile(ptheads, ptdatas, ptFilePath);

                    // When web ip and port are both stored on the queued row, the GIS server
                    // receives HTTP addresses under CityTemp. When either is blank, it receives
                    // the local file paths.
                    if (!String.IsNullOrWhiteSpace(ip) && !String.IsNullOrWhiteSpace(port))
                    {
                        ptFilePath = "http://" + ip + ":" + port + "\\CityTemp\\DownLoadFiles\\ExportCSV\\GIS绘制\\" + pojCode2 + "\\" + guid + "\\点合并.csv";
                        plFilePath = "http://" + ip + ":" + port + "\\CityTemp\\DownLoadFiles\\ExportCSV\\GIS绘制\\" + pojCode2 + "\\" + guid + "\\线合并.csv";
                    }
                    OuterDataImportResult outImport = new EditREST().OuterDataImport(mapServerName, ptFilePath, plFilePath, serviceIP, netName, strLayerMap, servicePort);
                    // The import counts as successful only when the service returns an object
                    // whose message is exactly "1". Otherwise status 0005 is set, and the message
                    // is stored as FailedReason in finally.
                    if (outImport == null || outImport.message != "1")
                    {
                        statusCode = "0005";
                        errMsg = "GIS服务器返回错误:" + (outImport == null ? "" : outImport.message);
                    }
                }
                catch (Exception ex)
                {
                    now = DateTime.Now;
                    errMsg = ex.Message;

                    // The status code uses the same 120-minute window as DrawData2Gis, measured from
                    // the start of the whole batch, not from this row.
                    if ((now - start).TotalMinutes < 120)
                    {
                        statusCode = "0006";
                        errMsg = ex.Message;
                    }
                }

                finally
                {
                    // This block runs for every row, including skipped and failed ones. A blank
                    // errMsg marks success and sets toGISTime, which removes the row from later
                    // runs. Otherwise FailedReason is saved and toGISTime stays empty, so the row
                    // is tried again next time. errMsg then holds the update's own result, and the
                    // next row starts with it.
                    doCounts++;
                    if (String.IsNullOrWhiteSpace(errMsg))
                    {
                        selSql = string.Format("update PORJECT_DATA2GISINFO set doCounts={0}, toGISTime='{1}' where ID={2}", doCounts, DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss"), id);
                        DataBaseHelper.ExecuteNonQuery(selSql, connStr, out errMsg);
                    }
                    else
                    {
                        selSql = string.Format("update PORJECT_DATA2GISINFO set doCounts={0},FailedReason='{1}' where ID={2}", doCounts, EscapeSqlValue(errMsg), id);
                        DataBaseHelper.ExecuteNonQuery(selSql, connStr, out errMsg);
                    }
                }
            }
        }

        /// <summary>
        /// 获取工程数据（数据库获取）
        /// </summary>
        /// <param name="proCode"></param>
        public DataTable GetProjectGisDataDtV2(string proCode)
        {
            // Points and lines come back in one table with the same columns, so callers tell them
            // apart by GeomType and by the shape of code.
            string connStr = ConnectionStringManager.GetConnString("proGis");
            string safeProCode = EscapeSqlValue(proCode);
            // UNION ALL keeps every row. For points, code is 本点号 and Distance is empty. For lines,
            // code is 上点号 and 本点号 joined with a hyphen, such as J1-J2, which CreateImport2GisData
            // later splits on '-'. ProjectName is looked up for each row from PROJECT_INFO_GIS.
            string sqlStr = @"SELECT 
                            (SELECT ProjectName
                            FROM PROJECT_INFO_GIS
                            WHERE ProjectCode = '" + safeProCode + @"') ProjectName,ProjectCode,本点号 code,LayerName,GeomType,Geometry,'' Distance,Remarks,FieldNames,FieldValues
                        FROM PROJECT_POINT_INFO
                        WHERE ProjectCode = '" + safeProCode + @"'
                        UNION
                        ALL
                        SELECT 
                            (SELECT ProjectName
                            FROM PROJECT_INFO_GIS
                            WHERE ProjectCode = '" + safeProCode + @"') ProjectName,ProjectCode,上点号 +'-' + 本点号 code,LayerName,GeomType,Geometry,Distance,Remarks,FieldNames,FieldValues
                        FROM PROJECT_LINE_INFO
                        WHERE ProjectCode = '" + safeProCode + @"'";

            string errMsg;
            // The query's error text is dropped; callers see only the table, which they check for
            // null or for no rows.
            DataTable dt = DataBaseHelper.ExecuteDataTable(sqlStr, connStr, out errMsg);

            return dt;
        }

        /// <summary>
        /// 获取数据提交记录
        /// </summary>
        /// <param name="proCode"></param>
        /// <param name="netName"></param>
        /// <returns></returns>
        public DataTable GetSyncGisRecord(string proCode, string netName)
        {
            string connStr = ConnectionStringManager.GetConnString("proGis");
            // Matching is on project code and network name only, so both sent and pending rows
            // count.
            string sqlStr = "SELECT * FROM PORJECT_DATA2GISINFO WHERE pojCode = '" + EscapeSqlValue(proCode) + "' AND toNetName = '" + EscapeSqlValue(netName) + "'";

            string errMsg;
            DataTable dt = DataBaseHelper.ExecuteDataTable(sqlStr, connStr, out errMsg);

            return dt;
        }

        /// <summary>
        /// Builds one entry for each distinct LayerName, in first-seen order, and joins the entries
        /// with '#'. Each entry is "layer,layer,2,t", with t 1 for civGeometryPolyline and 0
        /// otherwise. Then come ';' and one "field,field,0,2" item for each name in FieldNames,
        /// joined with '|'. For a line layer L with FieldNames "a,b", the entry is
        /// "L,L,2,1;a,a,0,2|b,b,0,2". An empty table gives an empty string.
        /// </summary>
        public string CreateStrLayerMapForPL(DataTable gisDatas)
        {
            List<string> geomTypes = new List<string>();
            // Duplicates are dropped by a list lookup, so the order follows the first row of each
            // layer.
            foreach (DataRow dataRow in gisDatas.Rows)
            {
                string layerName = DBTool.ToString(dataRow["LayerName"]);
                if (geomTypes.Contains(layerName))
                {
                    continue;
                }
                else
                {
                    geomTypes.Add(layerName);
                }
            }
            List<string> result = new List<string>();

            for (int i = 0; i < geomTypes.Count; i++)
            {
                //判断是否点或者线

                DataRow featureDr = gisDatas.Select("LayerName='" + EscapeSqlValue(geomTypes[i]) + "'")[0];
                // The field list and geometry type come from the first row of the layer, found
                // through a DataTable filter on LayerName; other rows of the same layer are not
                // consulted.
                string fieldNames = DBTool.ToString(featureDr["FieldNames"]);
                string GeomType = DBTool.ToString(featureDr["GeomType"]);


                string layerMine = geomTypes[i] + "," + geomTypes[i] + ",2," + (GeomType == "civGeometryPolyline" ? "1" : "0");//点位：0，线位1

                List<string> fieldMap = new List<string>();
                // A blank FieldNames still splits into one empty name, which gives the item
                // ",,0,2".
                for (int j = 0; j < fieldNames.Split(new char[] { ',' }).Length; j++)
                {
                    string field = fieldNames.Split(new char[] { ',' })[j];
                    fieldMap.Add(field + "," + field + ",0,2");
                }

                result.Add(layerMine + ";" + String.Join("|", fieldMap));
            }

            return String.Join("#", result);
        }

        /// <summary>
        /// Builds a header row, and one data row for each usable feature of the given geometry
        /// type, for a CSV file. Headers are GUID, then 组分类型 for polylines, then the FieldNames of
        /// the first matching row, with 工程名称, 工程编号 and 审核人员 appended when absent. Each kept row
        /// gets a braced upper-case GUID, the layer name for polylines, and one value for each
        /// header field.
        /// </summary>
        public bool CreateImport2GisData(
            string operUser, DataTable gisDatas, string geomType,
            out List<string> heads, out List<List<string>> datas)
        {
            // Both out lists are created before any return, so callers receive non-null lists,
            // which are empty when nothing matches.
            heads = new List<string>();
            datas = new List<List<string>>();

            heads.Add("GUID");
            if (geomType == "civGeometryPolyline")
            {
                heads.Add("组分类型");
            }

            List<string> headFields = new List<string>();

            List<string> layerNames = new List<string>();
            // This first pass only finds whether any row of the requested type exists.
            foreach (DataRow dataRow in gisDatas.Rows)
            {
                string layerName = DBTool.ToString(dataRow["LayerName"]);
                string tmpGeomType = DBTool.ToString(dataRow["GeomType"]);

                if (tmpGeomType != geomType)
                {
                    continue;
                }

                if (layerNames.Contains(layerName))
                {
                    continue;
                }
                layerNames.Add(layerName);
            }

            // Finding no row of this type is not an error: it is logged, and the call returns true
            // with only the fixed headers and no data. The caller then proceeds with a header-only
            // table.
            if (layerNames.Count == 0)
            {
                Logger.Append(DateTime.Now, "CreateImport2GisData", "CityServer.GISProject.dll", 0, "info", "无" + geomType + "数据", DBTool.GetClientIP());
                return true;
            }

            // For the two geometry types, the check above guarantees that this filter finds at
            // least one row; the header fields come from the first of them.
            DataRow[] pointDrs;
            if (geomType == "civGeometryPolyline")
            {
                pointDrs = gisDatas.Select("GeomType = 'civGeometryPolyline'");
            }
            else
            {
                pointDrs = gisDatas.Select("GeomType = 'civGeometryPoint'");
            }
            // Values are written in header order below. Fields that other rows have but this first
            // row lacks are dropped, and fields those rows lack become empty cells.
            string fieldNames = DBTool.ToString(pointDrs[0]["FieldNames"]);
            for (int j = 0; j < fieldNames.Split(new char[] { ',' }).Length; j++)
            {
                string field = fieldNames.Split(new char[] { ',' })[j];
                if (!headFields.Contains(field))
                {
                    headFields.Add(field);
                }
            }

            if (!headFields.Contains("工程名称"))
            {
                headFields.Add("工程名称");
            }
            if (!headFields.Contains("工程编号"))
            {
                headFields.Add("工程编号");
            }
            if (!headFields.Contains("审核人员"))
            {
                headFields.Add("审核人员");
            }
            // The final header order is GUID, then 组分类型 for polylines, then headFields; each data
            // row is built in the same order, so the columns line up.
            heads.AddRange(headFields);

            foreach (DataRow dataRow in gisDatas.Rows)
            {
                String layer = DBTool.ToString(dataRow["LayerName"]);
                String geomTypeData = DBTool.ToString(dataRow["GeomType"]);
                if (geomTypeData != geomType)
                {
                    continue;
                }

                String geo = DBTool.ToString(dataRow["Geometry"]);
                // Distance loses the character 长 here; units are stripped only when 管长 is filled
                // below.
                String len = DBTool.ToString(dataRow["Distance"]).Replace("长", string.Empty);
                String code = DBTool.ToString(dataRow["code"]);
                String[] FieldNames = DBTool.ToString(dataRow["FieldNames"]).Split(new char[] { ',' });
                String[] FieldValues = DBTool.ToString(dataRow["FieldValues"]).Split(new char[] { ',' });
                // Splitting on '-' gives one part for a point code and two for a line code; for
                // example, "J1-J2" becomes J1 and J2.
                String[] codes = code.Split(new char[] { '-' });
                string ProjectName = DBTool.ToString(dataRow["ProjectName"]);
                string ProjectCode = DBTool.ToString(dataRow["ProjectCode"]);

                // Rows with a blank layer, geometry or code are dropped without notice, so the CSV
                // can have fewer rows than the table.
                if (String.IsNullOrWhiteSpace(layer))
                {
                    continue;
                }
                if (String.IsNullOrWhiteSpace(geo))
                {
                    continue;
                }
                if (String.IsNullOrWhiteSpace(code))
                {
                    continue;
                }
                // A line needs exactly two code parts and a point exactly one, so a point code
                // that contains '-' is dropped.
                if (geomType == "civGeometryPolyline")
                {
                    if (codes.Length != 2)
                    {
                        continue;
                    }
                }
                if (geomType == "civGeometryPoint")
                {
                    if (codes.Length != 1)
                    {
                        continue;
                    }
                }

                List<string> data = new List<string>();
                // Format "B" wraps the GUID in braces, and ToUpper puts its hex digits in upper
                // case.
                data.Add(Guid.NewGuid().ToString("B").ToUpper());
                if (geomType == "civGeometryPolyline")
                {
                    data.Add(layer);
                }
                Dictionary<string, string> dicField = new Dictionary<string, string>();
                // FieldNames and FieldValues are paired by position. Blank values of some fields
                // are filled from the row itself, and a repeated field name keeps its last value.
                for (int k = 0; k < FieldNames.Length; k++)
                {
                    string field = FieldNames[k];
                    string fieldValue = FieldValues[k];
                    // A blank 管长 takes Distance with 米 removed or, when 米 is absent, with 公里
                    // removed. No unit conversion happens, so 12.5米 becomes 12.5 and 1.2公里 becomes
                    // 1.2.
                    if (field == "管长" && String.IsNullOrWhiteSpace(fieldValue))
                    {
                        if (len.IndexOf("米") > -1)
                        {
                            fieldValue = len.Replace("米", string.Empty);
                        }
                        else
                        {
                            fieldValue = len.Replace("公里", string.Empty);
                        }
                    }
                    // A blank 本点号 takes the last code part and a blank 上点号 the first; for a point,
                    // both are the single code.
                    if (field == "本点号" && String.IsNullOrWhiteSpace(fieldValue))
                    {
                        fieldValue = codes[codes.Length - 1];
                    }
                    if (field == "上点号" && String.IsNullOrWhiteSpace(fieldValue))
                    {
                        fieldValue = codes[0];
                    }
                    // Geometry is read as comma-separated label:value pairs: the first pair gives
                    // 横坐标 and the second 纵坐标. For "p:10,q:20", these are 10 and 20.
                    if ((field == "横坐标" || field == "横座标") && String.IsNullOrWhiteSpace(fieldValue))
                    {
                        fieldValue = geo.Split(new char[] { ',' })[0].Split(new char[] { ':' })[1];
                    }
                    if ((field == "纵坐标" || field == "纵座标") && String.IsNullOrWhiteSpace(fieldValue))
                    {
                        fieldValue = geo.Split(new char[] { ',' })[1].Split(new char[] { ':' })[1];
                    }
                    if (dicField.ContainsKey(field))
                    {
                        dicField[field] = fieldValue;
                    }
                    else
                    {
                        dicField.Add(field, fieldValue);
                    }
                }
                // 工程名称, 工程编号 and 审核人员 are filled from the row's ProjectName, its ProjectCode and
                // the operUser argument whenever they are missing or blank, so every row has
                // values for the three headers appended above.
                if (dicField.ContainsKey("工程名称"))
                {
                    string fieldValue = dicField["工程名称"];
                    if (String.IsNullOrWhiteSpace(fieldValue))
                    {
                        dicField["工程名称"] = ProjectName;
                    }
                }
                else
                {
                    dicField.Add("工程名称", ProjectName);
                }
                if (dicField.ContainsKey("工程编号"))
                {
                    string fieldValue = dicField["工程编号"];
                    if (String.IsNullOrWhiteSpace(fieldValue))
                    {
                        dicField["工程编号"] = ProjectCode;
                    }
                }
                else
                {
                    dicField.Add("工程编号", ProjectCode);
                }

                if (dicField.ContainsKey("审核人员"))
                {
                    string fieldValue = dicField["审核人员"];
                    if (String.IsNullOrWhiteSpace(fieldValue))
                    {
                        dicField["审核人员"] = operUser;
                    }
                }
                else
                {
                    dicField.Add("审核人员", operUser);
                }

                // 组分类型 also goes into the dictionary with the layer name. It reaches the output
                // only if it is among the header fields, because the polyline layer column was
                // already added right after the GUID.
                if (dicField.ContainsKey("组分类型"))
                {
                    string fieldValue = dicField["组分类型"];
                    if (String.IsNullOrWhiteSpace(fieldValue))
                    {
                        dicField["组分类型"] = layer;
                    }
                }
                else
                {
                    dicField.Add("组分类型", layer);
                }

                // Dictionary entries not named in the headers are dropped, and headers with no
                // entry get an empty cell.
                foreach (String head in headFields)
                {
                    if (dicField.ContainsKey(head))
                    {
                        data.Add(dicField[head]);
                    }
                    else
                    {
                        data.Add("");
                    }
                }
                datas.Add(data);
            }
            return true;
        }

        /// <summary>
        /// 获取上报竣工资料
        /// isCAD：是否竣工图
        /// isSurvey：是否测量报告
        /// </summary>
        /// <param name="proCode"></param>
        /// <param name="proNode"></param>
        /// <param name="statusCode"></param>
        /// <param name="errMsg"></param>
        /// <returns></returns>
        public List<ProFileModel> GetProFileData(String proCode, string proNode, int isCAD,int isSurvey, out String statusCode, out String errMsg)
        {
            statusCode = "0000";
            errMsg = "";
            // isCAD equal to 1 reads PROJECT_CAD_INFO; any other value reads
            // PROJECT_BUILD_RESULT_INFO.
            string tab = isCAD == 1 ? "PROJECT_CAD_INFO" : "PROJECT_BUILD_RESULT_INFO";

            List<ProFileModel> resultModel = new List<ProFileModel>();

            string connStr = ConnectionStringManager.GetConnString("proGis");
            string exeErrMsg;
            // The IsSurvey column is added to PROJECT_CAD_INFO when missing, whichever table this
            // call reads.
            if (!DataBaseHelper.ExistColumn("PROJECT_CAD_INFO", "IsSurvey", connStr, out exeErrMsg))
            {
                DataBaseHelper.InsertColumn(new string[] { "PROJECT_CAD_INFO" }, new string[] { "IsSurvey" }, new string[] { "int" }, proGis, out exeErrMsg);
            }
            string sqlStr = "";
            // Only the CAD table is filtered by IsSurvey; the result table ignores isSurvey. Both
            // queries sort by upload date, oldest first.
            if(isCAD == 1)
                sqlStr = String.Format("SELECT * FROM {0} WHERE ProjectCode = '{1}' AND ProjectNode = '{2}' AND IsSurvey='{3}'  ORDER BY UploadDate asc", tab, EscapeSqlValue(proCode), EscapeSqlValue(proNode), isSurvey);
            else
                sqlStr = "SELECT * FROM " + tab + " WHERE ProjectCode = '" + EscapeSqlValue(proCode) + "' AND ProjectNode = '" + EscapeSqlValue(proNode) + "' ORDER BY UploadDate asc";
            DataTable dtTab = DataBaseHelper.ExecuteDataTable(sqlStr, connStr, out errMsg);
            // A query error returns null with EX1001, as in GetProSubmitInfo.
            if (!String.IsNullOrWhiteSpace(errMsg))
            {
                statusCode = "EX1001";
                errMsg = "获取地图信息失败：" + errMsg;
                return null;
            }
            else
            {
                foreach (DataRow dr in dtTab.Rows)
                {
                    ProFileModel uploadFile = new ProFileModel();
                    uploadFile.ID = DBTool.ToString(dr["ID"]);
                    uploadFile.proCode = DBTool.ToString(dr["ProjectCode"]);
                    uploadFile.uploader = DBTool.ToString(dr["Uploader"]);
                    uploadFile.uploadDate = DBTool.ToDateString(dr["UploadDate"], "yyyy-MM-dd");
                    uploadFile.fielUrl = DBTool.ToString(dr["FielUrl"]);
                    uploadFile.pipeLength = DBTool.ToString(dr["PipeLength"]);

                    // ResultType is read only when isCAD is 0, so a value such as 2 reads the
                    // result table yet leaves resultType empty.
                    uploadFile.resultType = isCAD == 0 ? DBTool.ToString(dr["ResultType"]) : "";
                    resultModel.Add(uploadFile);
                }
                return resultModel;
            }
        }


        /// <summary>
        /// 获取提交完成成果资料
        /// </summary>
        /// <param name="proCode"></param>
        /// <param name="proNode"></param>
        /// <param name="statusCode"></param>
        /// <param name="errMsg"></param>
        /// <returns></returns>
        public List<BuildFileModel> GetBuildFileData(string userName, String proCode, string proNode, string dateStart, string dateEnd,string type,int isReview, out String statusCode, out String errMsg)
        {
            statusCode = "0000";
            errMsg = "";
            List<BuildFileModel> resultModel = new List<BuildFileModel>();

            string connStr = ConnectionStringManager.GetConnString("proGis");

            string exeErrMsg;
            // Missing columns are added before the query, because the row mapping below reads
            // SectionName, ProjectCheck, PictureUrl and the review check columns by name, and
            // DataRow throws on an unknown column.
            if (!DataBaseHelper.ExistColumn("PROJECT_BUILD_RESULT_RECORD", "SectionName", connStr, out exeErrMsg))
            {
                DataBaseHelper.InsertColumn(new string[] { "PROJECT_BUILD_RESULT_RECORD" }, new string[] { "SectionName" }, new string[] { "VarChar(50)" }, proGis, out exeErrMsg);
            }
            if (!DataBaseHelper.ExistColumn("PROJECT_BUILD_RESULT_RECORD", "IsReview", connStr, out exeErrMsg))
            {
                DataBaseHelper.InsertColumn(new string[] { "PROJECT_BUILD_RESULT_RECORD" }, new string[] { "IsReview" }, new string[] { "int" }, proGis, out exeErrMsg);
            }
            if (!DataBaseHelper.ExistColumn("PROJECT_BUILD_RESULT_RECORD", "ProjectCheck", connStr, out exeErrMsg))
            {
                DataBaseHelper.InsertColumn(new string[] { "PROJECT_BUILD_RESULT_RECORD" }, new string[] { "ProjectCheck" }, new string[] { "VarChar(20)" }, proGis, out exeErrMsg);
            }
            if (!DataBaseHelper.ExistColumn("PROJECT_BUILD_RESULT_RECORD", "Reviewers", connStr, out exeErrMsg))
            {
                DataBaseHelper.InsertColumn(new string[] { "PROJECT_BUILD_RESULT_RECORD" }, new string[] { "Reviewers" }, new string[] { "VarChar(MAX)" }, proGis, out exeErrMsg);
            }
            if (!DataBaseHelper.ExistColumn("PROJECT_INFO_GIS", "Reviewers", connStr, out exeErrMsg))
            {
                DataBaseHelper.InsertColumn(new string[] { "PROJECT_INFO_GIS" }, new string[] { "Reviewers" }, new string[] { "VarChar(MAX)" }, proGis, out exeErrMsg);
            }
            if (!DataBaseHelper.ExistColumn("PROJECT_BUILD_RESULT_RECORD", "PictureUrl", connStr, out exeErrMsg))
            {
                DataBaseHelper.InsertColumn(new string[] { "PROJECT_BUILD_RESULT_RECORD" }, new string[] { "PictureUrl" }, new string[] { "VarChar(500)" }, proGis, out exeErrMsg);
            }
            // Only BuildReviewCheck is checked, but BuildReviewCheck and ManageReviewCheck are
            // added together, so the code relies on the two columns existing as a pair.
            if (!DataBaseHelper.ExistColumn("PROJECT_BUILD_RESULT_RECORD", "BuildReviewCheck", connStr, out exeErrMsg))
            {
                DataBaseHelper.InsertColumn(new string[] { "PROJECT_BUILD_RESULT_RECORD", "PROJECT_BUILD_RESULT_RECORD" }, new string[] { "BuildReviewCheck", "ManageReviewCheck" }, new string[] { "VarChar(20)", "VarChar(20)" }, proGis, out exeErrMsg);
            }

            // WHERE 1=1 lets each optional filter be appended with a leading AND.
            string sqlStr = "SELECT * FROM PROJECT_BUILD_RESULT_RECORD WHERE 1=1 ";
            // type chooses the AuditStatus filter: 提交审核 and 审核 pick fixed status sets, while 未完成
            // combines status with AuditoType. Any other value adds no status filter.
            if (type=="提交审核")
            {
                sqlStr += " AND AuditStatus in ('未审核','已完成','驳回')";
            }
            else if (type == "审核")
            {
                sqlStr += " AND AuditStatus in ('待审核')";
            }
            else if (type == "未完成")
            {
                sqlStr += " AND ((AuditStatus in ('未审核','待审核','驳回') AND AuditoType = '成果审核') OR (AuditStatus in ('未审核') ) OR (AuditStatus in ('待审核','驳回','未审核') AND AuditoType = '成果修改审核'))";

            }
            // An isReview of 1 narrows the results to finished 成果审核 records and, below, matches
            // userName against Reviewers instead of Auditor.
            if (isReview==1)
            {
                sqlStr += " AND AuditStatus in ('已完成') AND AuditoType in ('成果审核')";
            }
            // Auditor and Reviewers are matched as text that contains the name followed by a
            // comma, so a stored list such as "a,b," matches b.
            if (!string.IsNullOrWhiteSpace(userName))
            {
                if(isReview == 1)
                    sqlStr += " AND Reviewers like '%" + EscapeSqlValue(userName) + ",%'";
                else
                    sqlStr += " AND Auditor like '%" + EscapeSqlValue(userName) + ",%'";
            }
            if (!string.IsNullOrWhiteSpace(proCode))
            {
                sqlStr += " AND ProjectCode = '" + EscapeSqlValue(proCode) + "'";
            }
            if (!string.IsNullOrWhiteSpace(proNode))
            {
                sqlStr += " AND ProjectNode = '" + EscapeSqlValue(proNode) + "'";
            }
            // The date range applies only when both ends are given. It covers whole days, from
            // 00:00:00 of dateStart to 23:59:59 of dateEnd.
            if (!string.IsNullOrWhiteSpace(dateStart) && !string.IsNullOrWhiteSpace(dateEnd))
            {
                sqlStr += " AND UploadDate >= '" + EscapeSqlValue(dateStart) + " 00:00:00' AND UploadDate <= '" + EscapeSqlValue(dateEnd) + " 23:59:59'";
            }
            // Braces are doubled before string.Format, which turns them back into single ones; for
            // example, a{b becomes a{{b and then a{b again. The format string has no placeholder,
            // so the result is the query with ORDER BY ProjectCode desc appended.
            sqlStr = string.Format(sqlStr.Replace("{", "{{").Replace("}", "}}") + " order by ProjectCode desc", "*");
            sqlStr += ";";
            DataTable dtTab;
            if (isReview == 1)
            {
                // For review lists, two UPDATE statements on ProjectCheck run before the select,
                // so the rows returned below already carry their result. They use PROJECT_INFO_GIS
                // joined by ProjectCode, and they are split on whether ProjectNode is 施工管理.
                string s = "UPDATE PROJECT_BUILD_RESULT_RECORD SET ProjectCheck='已完成' FROM PROJECT_INFO_GIS b LEFT JOIN PROJECT_BUILD_RESULT_RECORD a ON a.ProjectCode = b.ProjectCode AND b.ProjectNode!='施工管理';";
                s += "UPDATE PROJECT_BUILD_RESULT_RECORD SET ProjectCheck=b.AuditStatus FROM PROJECT_INFO_GIS b LEFT JOIN PROJECT_BUILD_RESULT_RECORD a ON a.ProjectCode = b.ProjectCode AND b.ProjectNode='施工管理'";
                DataTable dtTab2 = DataBaseHelper.ExecuteDataTable(s,connStr,out errMsg);
            }
            dtTab = DataBaseHelper.ExecuteDataTable(sqlStr, connStr, out errMsg);
            // Only the select's error decides failure, because that call overwrites errMsg.
            if (!String.IsNullOrWhiteSpace(errMsg))
            {
                statusCode = "EX1001";
                errMsg = "获取上传文件失败：" + errMsg;
                return null;
            }
            else
            {
                // Upload and review times are formatted as yyyy-MM-dd, while AuditoDate and
                // AuditInitiationTime are passed through as stored text.
                foreach (DataRow dr in dtTab.Rows)
                {
                    BuildFileModel uploadFile = new BuildFileModel();
                    uploadFile.ID = DBTool.ToString(dr["ID"]);
                    uploadFile.proCode = DBTool.ToString(dr["ProjectCode"]);
                    uploadFile.uploader = DBTool.ToString(dr["Uploader"]);
                    uploadFile.uploadDate = DBTool.ToDateString(dr["UploadDate"], "yyyy-MM-dd");
                    uploadFile.pointFielUrl = DBTool.ToString(dr["PointFielUrl"]);
                    uploadFile.lineFielUrl = DBTool.ToString(dr["LineFielUrl"]);
                    uploadFile.auditoType = DBTool.ToString(dr["AuditoType"]);
                    uploadFile.actualAuditor = DBTool.ToString(dr["ActualAuditor"]);
                    uploadFile.auditor = DBTool.ToString(dr["Auditor"]);
                    uploadFile.auditStatus = DBTool.ToString(dr["AuditStatus"]);
                    uploadFile.auditoDate = DBTool.ToString(dr["AuditoDate"]);
                    uploadFile.auditOpinion = DBTool.ToString(dr["AuditOpinion"]);
                    uploadFile.isEdit = DBTool.ToInt(dr["IsEdit"]);
                    uploadFile.InitiatingAuditor = DBTool.ToString(dr["InitiatingAuditor"]);
                    uploadFile.auditInitiationTime = DBTool.ToString(dr["AuditInitiationTime"]);
                    uploadFile.pipeLength = DBTool.ToString(dr["PipeLength"]);
                    uploadFile.sectionName = DBTool.ToString(dr["SectionName"]);
                    uploadFile.projectCheck = DBTool.ToString(dr["ProjectCheck"]);
                    uploadFile.reviewCheck = DBTool.ToString(dr["ReviewCheck"]);
                    uploadFile.buildReviewTime = DBTool.ToDateString(dr["BuildReviewTime"], "yyyy-MM-dd");
                    uploadFile.buildReviewOpinions = DBTool.ToString(dr["BuildReviewOpinions"]);
                    uploadFile.buildReviewer = DBTool.ToString(dr["BuildReviewer"]);
                    uploadFile.manageReviewTime = DBTool.ToDateString(dr["ManageReviewTime"], "yyyy-MM-dd");
                    uploadFile.manageReviewer = DBTool.ToString(dr["ManageReviewer"]);
                    uploadFile.manageReviewOpinions = DBTool.ToString(dr["ManageReviewOpinions"]);
                    uploadFile.pictureUrl = DBTool.ToString(dr["PictureUrl"]);
                    uploadFile.buildReviewCheck = DBTool.ToString(dr["BuildReviewCheck"]);
                    uploadFile.manageReviewCheck = DBTool.ToString(dr["ManageReviewCheck"]);
                    resultModel.Add(uploadFile);
                }
                return resultModel;
            }
        }
    }
}
