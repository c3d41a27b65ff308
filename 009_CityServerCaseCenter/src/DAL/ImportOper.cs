/*
 * Loads uploaded files into business tables. The ledger import reads a spreadsheet into a
 * DataTable, fills blank status, station and area cells, and checks coordinates when a dictionary
 * flag is set. It then builds one MERGE or UPDATE per row from the field configuration and runs
 * the whole batch in a single transaction. The area imports read comma-separated text files line
 * by line and build INSERT statements with embedded polygon JSON. Every import resolves the upload
 * through CombineUnderBase and GetXmlValue, preferring the solution's temp copy, and reports its
 * outcome through the statusCode and errMsg out parameters.
 */
using CityServer.LogManager;
using System;
using System.Collections.Generic;
using System.Data.Common;
using System.Data.SqlClient;
using System.Linq;
using System.Text;
using System.Xml;
using MelveTec.WorkFlowDotNet;
using System.IO;
using CityServer.FileDownload;
using System.Data;
using CityServer.Lawer;
using NPOI.HSSF.UserModel;
using NPOI.SS.UserModel;
using NPOI.XSSF.UserModel;
using CitySupport;
using NPOI.HSSF.Util;
using static CityServer.CaseCenter.Model.ImportModel;
using FieldSchema = CityServer.CaseCenter.Model.ImportModel.FieldSchema;
using MaintenanceConfigMng = CityServer.CaseCenter.Model.ImportModel.MaintenanceConfigMng;
using TelnoDex;
using Robot;

namespace CityServer.CaseCenter.DAL
{
    /// <summary>
    /// Holds no fields, so each call computes its own paths, connections and SQL, and calls share
    /// no state.
    /// </summary>
    class ImportOper
    {
        /// <summary>
        /// 导入养护台账数据
        /// </summary>
        /// <param name="userID">上传人ID</param>
        /// <param name="bizName">台账类型</param>
        /// <param name="dateFrom">上传开始日期</param>
        /// <param name="dateTo">上传结束日期</param>
        /// <param name="station">上传站点</param>
        /// <param name="area">上传区域</param>
        /// <param name="filePath">上传文件路径（相对CityTemp目录的路径）</param>
        /// <param name="statusCode">返回错误码：0000成功</param>
        /// <param name="errMsg">返回错误信息</param>
        /// <returns></returns>
        public List<string> ImportEquipmentMainTenancePlanList(string userID, string bizName, string dateFrom, string dateTo, string station, string area, string filePath, out string statusCode, out string errMsg)
        {
            // The out values start as success, and each failure branch below overwrites statusCode
            // and appends to errMsg before returning early.
            statusCode = "0000";
            errMsg = "";
            // The returned list signals the outcome: one empty string after a committed batch, the
            // failed SQL after a rollback, "导入失败" after a 1008 coordinate error, and empty on
            // every other early return.
            List<string> dmaIDList = new List<string>();
            try
            {
                MaintenanceConfigMng mcMng = new MaintenanceConfigMng();
                // Supplies accountTable, accountFields and allowEditAccount, which are used below;
                // a non-empty errMsg from it ends the import with whatever statusCode it set.
                mcMng.InitConfig(userID, bizName, "", "", out statusCode, out errMsg);
                if (!String.IsNullOrEmpty(errMsg))
                {
                    return dmaIDList;
                }
                string accountTable = mcMng.accountTable;
                string fieldWhere = "";
                // Turns the comma list into a quoted IN list; for example, accountFields "A,B"
                // becomes "'A','B',", which the Trim below reduces to "'A','B'".
                List<string> fieldList = mcMng.accountFields.Split(',').ToList();
                for (int i = 0; i < fieldList.Count; i++)
                {
                    fieldWhere += string.Format("'{0}',", fieldList[i]);
                }
                fieldWhere = fieldWhere.Trim(',');
                // Ordering by 显示顺序 fixes the column order of the generated INSERT and UPDATE
                // clauses.
                string sqlFrame = string.Format("SELECT * FROM [工单表字段配置表] WHERE [表名] = '{0}' AND [字段名] IN ({1}) ORDER BY [显示顺序] ASC", accountTable, fieldWhere);
                DataTable schemaTable = DatabaseHelper.Instance.ExecuteDataTable(sqlFrame, out errMsg);
                if (schemaTable == null || errMsg != "" || schemaTable.Rows.Count == 0)
                {
                    statusCode = "1005";
                    errMsg += errMsg + ",查询工单表字段配置表失败";
                    return dmaIDList;
                }
                List<FieldSchema> fields = new List<FieldSchema>();
                foreach (DataRow row in schemaTable.Rows)
                {
                    FieldSchema field = new FieldSchema()
                    {
                        Alias = row["别名"].ToString(),
                        FieldName = row["字段名"].ToString(),
                        TableName = row["表名"].ToString(),
                        Type = row["类型"].ToString(),
                        Shape = row["形态"].ToString(),
                    };
                    fields.Add(field);
                }
                FieldSchema bizNameField = new FieldSchema()
                {
                    Alias = "业务名称",
                    FieldName = "业务名称",
                    Type = "文本",
                    Shape = "文本"
                };
                fields.Add(bizNameField);
                string excelFile = "";
                string HTML_ROOT_DIR = Directory.GetParent(Directory.GetParent(AppDomain.CurrentDomain.BaseDirectory).FullName).FullName;//html根目录
                string UpLoadFilePath = HTML_ROOT_DIR + "\\" + "BufFile" + "\\" + "OutFiles" + "\\" + "UpLoadFiles" + "\\";
                // Throws if filePath climbs out of the upload folder; the outer catch then reports
                // 0004.
                string fileOut = CombineUnderBase(UpLoadFilePath, filePath);
                string appXMLFile = HTML_ROOT_DIR + "\\" + "ConfCenter" + "\\app.xml";
                string solutionName = GetXmlValue(appXMLFile, "/configuration/solutionname");
                string tempPath = HTML_ROOT_DIR + "\\" + "CityTemp" + "\\" + solutionName + "\\";
                string tempfileOut = CombineUnderBase(tempPath, filePath);
                excelFile = fileOut;
                // The copy under CityTemp\<solutionname> wins whenever it exists, and the upload
                // folder copy is only a fallback.
                if (File.Exists(tempfileOut))
                {
                    excelFile = tempfileOut;
                }
                DataTable dt = CitySupport.ImportOper.ExcelToDataTableNPOI(excelFile, out errMsg);
                if (dt == null || errMsg != "")
                {
                    statusCode = "1009";
                    errMsg += errMsg + ",获取excel数据失败";
                    return dmaIDList;
                }
                if (!dt.Columns.Contains("业务名称"))
                {
                    dt.Columns.Add("业务名称");
                }
                string sqlFields = "";
                List<string> idList = new List<string>();
                List<string> notExistIdList = new List<string>();
                List<string> errorIdList = new List<string>();
                string userStation = "";
                string stationStatusCode;
                string stationErrMsg;
                // Only the first station of the uploader is used, as the default for blank 所属站点
                // cells; the lookup's own status and message are ignored.
                List<string> userStations = GetUserStations(userID, out stationStatusCode, out stationErrMsg);
                if (userStations.Count > 0)
                {
                    userStation = userStations[0];
                }
                int rowIndex = 0;
                foreach (DataRow row in dt.Rows)
                {
                    rowIndex += 1;
                    int id = -1;
                    // "a" stays as the layer and code only when the sheet lacks either GIS column.
                    string gisLayer = "a";
                    string gisCode = "a";
                    row["业务名称"] = bizName;
                    int.TryParse(row["ID"].ToString(), out id);
                    if (dt.Columns.Contains("状态"))
                    {
                        string statusStr = DBTool.ToString(row["状态"]);
                        if (string.IsNullOrEmpty(statusStr))
                        {
                            row["状态"] = "启用";
                        }
                    }
                    if (dt.Columns.Contains("所属站点"))
                    {
                        string stationStr = DBTool.ToString(row["所属站点"]);
                        if (string.IsNullOrEmpty(stationStr))
                        {
                            row["所属站点"] = userStation;//登录站点
                        }
                    }
                    if (dt.Columns.Contains("区域名称"))
                    {
                        string areaStr = DBTool.ToString(row["区域名称"]);
                        if (string.IsNullOrEmpty(areaStr))
                        {
                            row["区域名称"] = area;//登录区域
                        }
                    }
                    if (dt.Columns.Contains("GIS图层") && dt.Columns.Contains("GIS编号"))
                    {
                        gisLayer = DBTool.ToString(row["GIS图层"]);
                        gisCode = DBTool.ToString(row["GIS编号"]);
                    }



                    #region 增加校验
                    if (dt.Columns.Contains("GIS编号"))
                    {
                        if (row["GIS编号"] != null && !string.IsNullOrEmpty(row["GIS编号"].ToString()))
                        {
                            // Takes the segment after the first '/' for messages; a filePath with
                            // no '/' throws here and ends the import through the outer catch with
                            // 0004.
                            string pathrow = filePath.Split('/')[1]; //filepath:dafafa/行政执法案件台账_20230525162959.xls
                            string zb = "select nodeValue from SYSDATADICTIONARY where nodename = '养护台账导入坐标限制'";
                            // Runs once per row that has a GIS编号 value; only a stored value of
                            // exactly "1" turns the coordinate checks on.
                            object rkh = DatabaseHelper.Instance.ExecuteScalar(zb, ref errMsg);
                            if (string.IsNullOrEmpty(errMsg) && rkh != null)
                            {
                                if (rkh.ToString() == "1")
                                {
                                    //先判断是否存在指定的列
                                    bool hasColumn = dt.Columns.Contains("坐标位置");
                                    if (!hasColumn)
                                    {
                                        statusCode = "1009";
                                        errMsg += "导入失败，文件“" + pathrow + "”中不包含坐标列“" + rkh.ToString() + "”,请检查修改后重新导入。";
                                        return dmaIDList;
                                    }
                                    //校验

                                    string coordinatePosition = DBTool.ToString(row["坐标位置"]);
                                    // Example: "120.5,30.2" passes this test, while "120.5" stops
                                    // the whole import with 1008 on the first such row.
                                    if (!coordinatePosition.Contains(","))
                                    {
                                        statusCode = "1008";
                                        errMsg += "导入失败，文件“" + pathrow + "”中第" + rowIndex + "行，列“坐标位置”数据格式不正确,请检查修改后重新导入。";
                                        dmaIDList.Add("导入失败");
                                        return dmaIDList;
                                    }
                                    try
                                    {
                                        // Both parts are parsed only to validate them, using the
                                        // current culture, and the numbers are discarded; "abc,1"
                                        // lands in the catch with 1009.
                                        string[] arrxzb = coordinatePosition.Split(',');
                                        double xvalue = Convert.ToDouble(arrxzb[0]);
                                        double yvalue = Convert.ToDouble(arrxzb[1]);
                                    }
                                    catch
                                    {
                                        statusCode = "1009";
                                        errMsg += "导入失败，文件“" + pathrow + "”中第" + rowIndex + "行，列“坐标位置”数据格式不正确,请检查修改后重新导入。";

                                        return dmaIDList;
                                    }

                                }
                            }

                        }
                    }
                    #endregion

                    if (!idList.Contains(id.ToString()))
                    {
                        idList.Add(id.ToString());
                    }
                    if (id < 1 && !string.IsNullOrEmpty(gisCode))
                    {
                        notExistIdList.Add(gisCode);
                    }
                    // Appends one semicolon-terminated statement per row, so sqlFields grows into
                    // a single batch covering the whole sheet.
                    sqlFields += GetMergrSqlByFields(row, fields, id.ToString(), gisLayer, gisCode, mcMng.allowEditAccount, accountTable);
                }
                SqlConnection conn = DatabaseHelper.Instance.DefaultConnection as SqlConnection;
                conn.Open();
                SqlCommand cmd = conn.CreateCommand();
                // Allows up to 900 seconds because the entire sheet goes to the server as one
                // command.
                cmd.CommandTimeout = 900;
                SqlTransaction transaction = conn.BeginTransaction();
                cmd.Transaction = transaction;
                try
                {
                    cmd.CommandText = sqlFields;
                    cmd.ExecuteNonQuery();
                    // Commit happens only after every row statement succeeds, so a single failing
                    // row rolls back all rows in the batch.
                    transaction.Commit();
                    dmaIDList.Add("");
                }
                catch (Exception ex)
                {
                    transaction.Rollback();
                    statusCode = "11001";//未知原因导致导入失败，请联系管理员
                    errMsg += errMsg + ex.Message;
                    // The full failed SQL is returned to the caller and also written to the log,
                    // together with the client IP.
                    dmaIDList.Add(sqlFields);
                    Logger.Append(DateTime.Now, "台账导入失败", "ImportEquipmentMainTenancePlanList", 1.0, "台账导入失败", "失败原因：" + errMsg + "；" + sqlFields, DBTool.GetClientIP());
                }
                finally
                {
                    conn.Close();
                }
                // This sync runs after the transaction block whether the batch committed or rolled
                // back.
                TelnoDex.DAL.Xa.CommercialOper comer = new TelnoDex.DAL.Xa.CommercialOper();
                comer.SyncCommericalTable(bizName, accountTable);//一张图台账同步

            }
            catch (Exception ex)
            {
                // Reached for any exception not handled inside, including path rejection, file
                // reading and connection errors.
                statusCode = "0004";
                errMsg += errMsg + ex.Message;
            }
            return dmaIDList;
        }

        /// <summary>
        /// MPD导入dma
        /// </summary>
        /// <param name="filePath"></param>
        /// <param name="parentID"></param>
        /// <param name="station"></param>
        /// <returns></returns>
        public List<string> ImportDmaList(string filePath, string parentID, string station, string areaType, string businessType, out string statusCode, out string errMsg)
        {
            statusCode = "0000";
            errMsg = "";
            List<string> dmaIDList = new List<string>();
            string excelFile = "";
            string HTML_ROOT_DIR = Directory.GetParent(Directory.GetParent(AppDomain.CurrentDomain.BaseDirectory).FullName).FullName;//html根目录
            string UpLoadFilePath = HTML_ROOT_DIR + "\\" + "BufFile" + "\\" + "OutFiles" + "\\" + "UpLoadFiles" + "\\";
            // CombineUnderBase has no catch around it here, so a path escaping the folder throws
            // to the caller.
            string fileOut = CombineUnderBase(UpLoadFilePath, filePath);
            string appXMLFile = HTML_ROOT_DIR + "\\" + "ConfCenter" + "\\app.xml";
            string solutionName = GetXmlValue(appXMLFile, "/configuration/solutionname");
            string tempPath = HTML_ROOT_DIR + "\\" + "CityTemp" + "\\" + solutionName + "\\";
            string tempfileOut = CombineUnderBase(tempPath, filePath);
            excelFile = fileOut;
            if (File.Exists(tempfileOut))
            {
                excelFile = tempfileOut;
            }
            StreamReader sr = new StreamReader(excelFile);
            string line = "";
            List<string[]> result = new List<string[]>();
            // The first line is treated as a header and discarded; processing starts at the second
            // line.
            line = sr.ReadLine();//读取行
            line = sr.ReadLine();
            string sql = "";
            if (areaType == "DMA区域")
            {
                if (parentID == "" || parentID == null)
                {
                    parentID = "-1";
                }
                while (line != null)
                {
                    // Column 0 is the area name and column 1 the coordinates, with '-' standing in
                    // for commas inside the field; for example, "[[[10-20]]]" becomes
                    // {"rings":[[[10,20]]]}.
                    string[] arrXzb = line.Split(',');
                    string geomJson = "{\"rings\":";
                    string xzb = arrXzb[1].Replace("-", ",");
                    geomJson += xzb + "}";
                    // Statements are concatenated without separators into one batch, and ParentID
                    // falls back to -1 when none is given.
                    sql += string.Format("insert into CIV_DMA_AREA (ParentID,Geometry,区域名称,所属站点,是否删除) VALUES ('{0}','{1}','{2}','{3}','1')", EscapeSql(parentID), EscapeSql(geomJson), EscapeSql(arrXzb[0]), EscapeSql(station));
                    line = sr.ReadLine();//读取行
                }

            }
            if (areaType == "巡检区域")
            {
                if (parentID == "" || parentID == null)
                {
                    parentID = "-1";
                }
                while (line != null)
                {
                    string[] arrXzb = line.Split(',');
                    string geomJson = "{\"rings\":";
                    string xzb = arrXzb[1].Replace("-", ",");
                    geomJson += xzb + "}";
                    sql += string.Format("insert into CIV_PATROL_AREA (ParentID,AreaPolygon,Name,station,IsExist) VALUES ('{0}','{1}','{2}','{3}','1')", EscapeSql(parentID), EscapeSql(geomJson), EscapeSql(arrXzb[0]), EscapeSql(station));
                    line = sr.ReadLine();//读取行
                }
            }
            if (areaType == "养护区域")
            {
                if (parentID == "" || parentID == null)
                {
                    parentID = "-1";
                }
                // ID	上级区域ID	区域坐标	区域名称	站点	区域类型	IsExist	业务名称
                while (line != null)
                {
                    string[] arrXzb = line.Split(',');
                    string geomJson = "{\"rings\":";
                    string xzb = arrXzb[1].Replace("-", ",");
                    geomJson += xzb + "}";
                    sql += string.Format("insert into 设备养护区域表 (上级区域ID,区域坐标,区域名称,站点,IsExist,业务名称) VALUES ('{0}','{1}','{2}','{3}','1','{4}')", EscapeSql(parentID), EscapeSql(geomJson), EscapeSql(arrXzb[0]), EscapeSql(station), EscapeSql(businessType));
                    line = sr.ReadLine();//读取行
                }
            }
            if (areaType == "地图注记")
            {
                if (parentID == "" || parentID == null)
                {
                    parentID = "-1";
                }
                // ctreateTime is the number of milliseconds since the Unix epoch in UTC, and every
                // row of the file shares it.
                TimeSpan cha = DateTime.Now.ToUniversalTime() - new DateTime(1970, 1, 1);
                long ctreateTime = (long)cha.TotalMilliseconds;
                while (line != null)
                {
                    string[] arrXzb = line.Split(',');
                    string geomJson = "{\"rings\":";
                    string xzb = arrXzb[1].Replace("-", ",");
                    // Unlike the other area types, the geometry JSON here also carries a
                    // spatialReference object.
                    geomJson += xzb + ",\"spatialReference\":{\"wkid\":1}}";
                    sql += string.Format("insert into WebMapMarkTBL (geometry,markName,站点,ctreateTime,permission,geometryType) VALUES ('{0}','{1}','{2}','{3}','公有','civGeometryPolygon')", EscapeSql(geomJson), EscapeSql(arrXzb[0]), EscapeSql(station), ctreateTime);
                    line = sr.ReadLine();//读取行
                }
            }
            sr.Close();
            // An areaType matching none of the four cases leaves sql empty and lands here, with
            // statusCode still 0000.
            if (sql == "")
            {
                errMsg = "未在上传文件中找到区域数据";
                return dmaIDList;
            }
            // The whole batch runs in one call, and any error from it comes back only through
            // errMsg; the returned list is always empty.
            int rows = DataBaseHelper.ExecuteNonQuery(sql, out errMsg);
            return dmaIDList;
        }

        /// <summary>
        /// 读取配置文件
        /// </summary>
        /// <param name="path">配置文件路径</param>
        /// <param name="xmlStr">配置文件内容</param>
        /// <returns>返回解析结果</returns>
        public string GetXmlValue(string path, string xmlStr)
        {
            // Returns the inner XML of the first node matched by the XPath in xmlStr, for example
            // the solution name from app.xml; a missing node makes xn null and InnerXml throws.
            XmlDocument xmlDoc = new XmlDocument();

            XmlReaderSettings settings = new XmlReaderSettings();
            settings.IgnoreComments = true;//忽略文档里面的注释
            XmlReader reader = XmlReader.Create(path, settings);
            xmlDoc.Load(reader);
            XmlNode xn;

            xn = xmlDoc.SelectSingleNode(xmlStr);

            return xn.InnerXml;

        }

        /// <summary>
        /// 补充excelData中的坐标字段
        /// </summary>
        /// <param name="excelData"></param>
        /// <returns></returns>
        protected static DataTable UpdExcelTable(DataTable excelData, string userSFCls, out string statusCode, out string errMsg)
        {
            // Fills blank 坐标位置 cells of excelData in place from the GIS database and returns the
            // same table, or null with 1009 when the connection or layer lookup fails.
            statusCode = "0000";
            errMsg = "";
            DataTable dtrst = new DataTable();
            using (SqlConnection conn = new SqlConnection(ConnectionStringManager.GDBConnectionString))
            {
                DataTable attrTb = new DataTable();
                DataTable mfTb = new DataTable();
                try
                {
                    conn.Open();
                }
                catch
                {
                    statusCode = "1009";
                    errMsg = "连接 GIS 数据库失败。";
                    return null;
                }

                string sysName;
                using (SqlCommand gisCmd = new SqlCommand())
                {
                    gisCmd.Connection = conn;
                    // Finds the schema that owns the MPDB_FCLS table, so the layer query below can
                    // qualify the table name.
                    gisCmd.CommandText = "select s.[name] from [sys].[objects] o, [sys].[schemas] s where o.[type] = 'u' and o.[name] = 'MPDB_FCLS' and o.schema_id = s.schema_id";
                    sysName = gisCmd.ExecuteScalar().ToString();
                }
                string layerId;
                using (SqlCommand gisCmd = new SqlCommand())
                {
                    gisCmd.Connection = conn;
                    try
                    {
                        // Maps the configured layer name to its FCLSID, which selects the MF and
                        // MA table pair below; a missing row makes ExecuteScalar return null and
                        // ToString throw into the catch.
                        gisCmd.CommandText = string.Format("select FCLSID from [{0}].[MPDB_FCLS] where Name = '{1}'", sysName, EscapeSql(userSFCls));
                        layerId = gisCmd.ExecuteScalar().ToString();
                    }
                    catch
                    {
                        statusCode = "1009";
                        errMsg = "配置的表名不存在，请检查：UserSFCls/GroupSFCls/UserOCls。";
                        return null;
                    }
                }
                using (SqlCommand gisCmd = new SqlCommand())
                {
                    gisCmd.Connection = conn;
                    // Loads every feature of the layer as 编号 plus the XMIN and YMIN of its extent,
                    // which serve as the point coordinate.
                    gisCmd.CommandText = string.Format("select ma.编号,mf.XMIN x, mf.YMIN y from MF{0} mf, MA{0} ma where mf.FID = ma.OID", layerId);
                    using (SqlDataAdapter adapter = new SqlDataAdapter(gisCmd))
                    {
                        adapter.Fill(dtrst);
                    }
                }
            }

            for (int i = 0; i < excelData.Rows.Count; i++)
            {
                // Rows that already have a coordinate are left untouched.
                if (String.IsNullOrEmpty(DBTool.ToString(excelData.Rows[i]["坐标位置"])))
                {
                    if (!String.IsNullOrEmpty(DBTool.ToString(excelData.Rows[i]["GIS编号"])) && !String.IsNullOrEmpty(DBTool.ToString("GIS图层")))
                    {
                        DataRow[] rs = null;
                        try
                        {
                            // A GIS编号 containing characters that break the filter expression is
                            // caught here; errMsg is set and that row is skipped.
                            rs = dtrst.Select(" 编号 = '" + DBTool.ToString(excelData.Rows[i]["GIS编号"]) + "'");
                        }
                        catch (Exception e)
                        {
                            errMsg = e.Message;
                        }
                        if (rs != null && rs.Length > 0)
                        {
                            // Only the first match is used; for example, x 100 and y 200 are
                            // written as "100,200", the same format the ledger import validates.
                            excelData.Rows[i]["坐标位置"] = DBTool.ToString(rs[0]["x"]) + "," + DBTool.ToString(rs[0]["y"]);
                        }
                    }
                }
            }
            return excelData;
        }

        /// <summary>
        /// 获取登录用户的站点
        /// </summary>
        /// <param name="userID">用户ID</param>
        /// <param name="statusCode">返回错误码：0000成功</param>
        /// <param name="errMsg">返回错误信息</param>
        /// <returns></returns>
        public List<string> GetUserStations(string userID, out string statusCode, out string errMsg)
        {
            statusCode = "0000";
            errMsg = "";
            List<string> stationsNames = new List<string>();
            // The brackets in LIKE '站点[_]%' make the underscore a literal character, so only group
            // names that start with "站点_" match.
            string userStationSql = string.Format("SELECT groups.[名称] FROM FLOW_USER_ROLE role LEFT JOIN FLOW_GROUPS groups ON role.[机构ID] = groups.[机构ID] WHERE role.[用户ID] = '{0}' AND groups.[类型] = 2 AND groups.[名称] LIKE '站点[_]%'", EscapeSql(userID));
            DataTable userStationTable = DatabaseHelper.Instance.ExecuteDataTable(userStationSql, out errMsg);
            if (userStationTable == null || errMsg != "" || userStationTable.Rows.Count == 0)
            {
                // An empty result is reported the same way as a query error, so a user with no
                // station role gets 31001.
                statusCode = "31001";//用户角色异常
                errMsg = errMsg + errMsg + ",或人员未配置角色";
                return stationsNames;
            }
            foreach (DataRow stationRow in userStationTable.Rows)
            {
                // Removes duplicate names, because a user can reach the same station through
                // several roles; the query order is kept.
                if (!stationsNames.Contains(stationRow["名称"].ToString()))
                {
                    stationsNames.Add(stationRow["名称"].ToString());
                }
            }
            return stationsNames;
        }

        /// <summary>
        /// Builds the SQL for one sheet row. The template uses {0} for the table, {1} for the
        /// numeric ID, {3} for the GIS code, {4} for the update clause and {5} for the insert
        /// clause.
        /// </summary>
        public string GetMergrSqlByFields(DataRow row, List<FieldSchema> fields, string ID, string GisLayer, string GisCode, int allowEdit, string tableName)
        {
            string strMerge = "MERGE INTO {0} t USING (SELECT {1} ID, '{3}' GIS编号) s ON (t.ID = s.ID) WHEN matched THEN {4} WHEN NOT matched THEN {5};";
            string insertFields = "";
            string insertValues = "";
            string updateValues = "";
            //insert ({0}) values ({1}) [before matched]
            //update set {0} [after matched]

            foreach (FieldSchema field in fields)
            {
                // Read-only fields are left out of both the insert and the update clauses.
                if(field.ReadOnly == 1)
                {
                    continue;
                }
                // Sheet columns are matched by alias first, falling back to the field name; fields
                // with no matching sheet column are skipped rather than written as empty.
                string columnName = field.Alias;
                if (string.IsNullOrEmpty(columnName)) 
                {
                    columnName = field.FieldName;
                }
                if (!row.Table.Columns.Contains(columnName))
                {
                    continue;
                }
                string columnValue = "";
                if (columnName.Contains("养护人"))
                {
                    // Spaces are removed from 养护人 values, so "张 三" is stored as "张三".
                    columnValue = row[columnName].ToString().Replace(" ", "");
                }
                else
                {
                    columnValue = row[columnName].ToString();
                }
                if (field.Type == "时间" || field.Type == "日期" || field.Type == "仅时间")
                {
                    // Date and time fields are rewritten through DBTool.ToDateString whatever text
                    // the cell held.
                    columnValue = DBTool.ToDateString(row[columnName]);
                }

                if (columnValue.Contains("'"))
                {
                    // Single quotes are removed, not doubled, so "a'b" is stored as "ab".
                    columnValue = columnValue.Replace("'", "");
                }
                insertFields += string.Format("{0},", field.FieldName);
                insertValues += string.Format("'{0}',", columnValue);
                updateValues += string.Format("{0}='{1}',", field.FieldName, columnValue);
                
            }
            insertFields = insertFields.Trim(',');
            insertValues = insertValues.Trim(',');
            updateValues = updateValues.Trim(',');
            // Every update also sets 是否删除 to 0, while the insert clause does not include it.
            updateValues += ",是否删除=0 ";
            string insertSql = string.Format("insert ({0}) values ({1})", insertFields, insertValues);
            string updateSql = string.Format("update set {0}", updateValues);
            string sqlFields = "";
            // When editing is not allowed, only existing IDs are updated, so a row with ID 0
            // changes nothing; otherwise a MERGE inserts rows whose ID does not match.
            if (allowEdit <= 0)
            {
                sqlFields = string.Format("update {0} set {1} where ID={2};", tableName, updateValues, ID);
            }
            if (allowEdit > 0)
            {
                // Example with table T, ID 5, code G1 and field A = x: MERGE INTO T t USING
                // (SELECT 5 ID, 'G1' GIS编号) s ON (t.ID = s.ID) WHEN matched THEN update set
                // A='x',是否删除=0 WHEN NOT matched THEN insert (A) values ('x'); the trailing
                // semicolon is required by SQL Server MERGE.
                sqlFields = string.Format(strMerge, tableName, ID, GisLayer, EscapeSql(GisCode), updateSql, insertSql);
            }
            return sqlFields;
        }

        #region 区域导入
        /// <summary>
        /// 区域导入
        /// </summary>
        /// <param name="filePath"></param>
        /// <param name="parentID"></param>
        /// <param name="userID"></param>
        /// <param name="userName"></param>
        /// <param name="businessType"></param>
        /// <param name="isShowThree"></param>
        /// <param name="type"></param>
        /// <param name="statusCode"></param>
        /// <param name="errMsg"></param>
        /// <returns></returns>
        public List<string> ImportArea(string filePath, string parentID, string userID, string userName, string businessType, string isShowThree, string type, out string statusCode, out string errMsg)
        {
            statusCode = "0000";
            errMsg = "";
            List<string> dmaIDList = new List<string>();
            string excelFile = "";
            string HTML_ROOT_DIR = Directory.GetParent(Directory.GetParent(AppDomain.CurrentDomain.BaseDirectory).FullName).FullName;//html根目录
            string UpLoadFilePath = HTML_ROOT_DIR + "\\" + "BufFile" + "\\" + "OutFiles" + "\\" + "UpLoadFiles" + "\\";
            string fileOut = CombineUnderBase(UpLoadFilePath, filePath);
            string appXMLFile = HTML_ROOT_DIR + "\\" + "ConfCenter" + "\\app.xml";
            string solutionName = GetXmlValue(appXMLFile, "/configuration/solutionname");
            string tempPath = HTML_ROOT_DIR + "\\" + "CityTemp" + "\\" + solutionName + "\\";
            string tempfileOut = CombineUnderBase(tempPath, filePath);
            excelFile = fileOut;
            if (File.Exists(tempfileOut))
            {
                excelFile = tempfileOut;
            }
            StreamReader sr = new StreamReader(excelFile, Encoding.Default);
            string line = "";
            List<string[]> result = new List<string[]>();
            line = sr.ReadLine();//读取标题行
            line = sr.ReadLine();
            string parentareaType = "";
            int parentAreaisThree = -1;//父级分层
            // A root parent counts as level -1, so the level check below uses -1 plus the number
            // of new levels.
            if (parentID == "-1")
            {
                parentAreaisThree = -1;
            }
            else
            {
                switch (type)
                {
                    case "养护":
                        parentareaType = "select 区域类型 from 设备养护区域表 where ID='" + EscapeSql(parentID) + "' and IsExist='1' and 业务名称='" + EscapeSql(businessType) + "'";
                        break;
                    case "巡检":
                        parentareaType = "select AreaType from CIV_PATROL_AREA where ID='" + EscapeSql(parentID) + "' and IsExist='1'";
                        break;
                }
                // For a type other than 养护 or 巡检 the query text stays empty, and the parent level
                // is whatever DBTool.ToInt makes of the result.
                parentAreaisThree = DBTool.ToInt(DataBaseHelper.ExecuteScalar(parentareaType));
            }
            // Example: with isShowThree "true" the limit is 2, otherwise 1.
            int maxLevel = (isShowThree == "true" ? 2 : 1);
            List<string> areaName = new List<string>();
            int areaNewCount = 0;//累加导入令牌
            while (line != null)
            {
                string[] arr = line.Split(',');

                //计算总层数
                if (areaName.FindIndex(t => t == arr[4]) == -1)
                {
                    areaNewCount++;
                    areaName.Add(arr[4]);

                }
                string sqlString = "";
                switch (type)
                {
                    case "养护":
                        sqlString = "select ID from 设备养护区域表 where 区域名称='" + EscapeSql(arr[1]) + "' and IsExist='1' and 业务名称='" + EscapeSql(businessType) + "'";
                        break;
                    case "巡检":
                        sqlString = "select ID from CIV_PATROL_AREA where Name='" + EscapeSql(arr[1]) + "' and IsExist='1'";
                        break;
                }
                string countErrMsg;
                int count = DataBaseHelper.GetRecordCount(sqlString, out countErrMsg);
                // Names in column 1 that already exist among live areas are collected into errMsg;
                // errors from the count query are ignored.
                if (count > 0)//存在同名区域
                {
                    errMsg += arr[1] + ",";
                }
                line = sr.ReadLine();//读取行
            }
            // Checked before the duplicate-name check, so a level overflow is reported even when
            // names also clash. Example: parent level 1 plus 2 new levels gives 3, which exceeds
            // the limit of 2.
            if (parentAreaisThree + areaNewCount > maxLevel)
            {
                statusCode = "FJ0000";//导入数据分级超出限制
                errMsg = "导入数据分级超出限制，请更换导入位置或修改导入数据";
                sr.Close();
                return dmaIDList;
            }
            if (errMsg != "")
            {
                statusCode = "CM0000";//重名区域
                // Example: existing names A and B produce "A,B区域重名，请修改后重新进行上传".
                errMsg = errMsg.TrimEnd(',') + "区域重名，请修改后重新进行上传";
                sr.Close();
                return dmaIDList;
            }
            sr.Close();
            string sql = "";
            Results<string> stations = WorkFlowManageOper.GetStation(userID, "0", "业务系统");//获取站点
            // Station names are joined with a leading and trailing comma; for example, stations S1
            // and S2 give ",S1,S2,".
            string userStatio = ",";
            for (int s = 0; s < stations.getMe.Count; s++)
            {
                userStatio += stations.getMe[s] + ",";
            }
            sr = new StreamReader(new FileStream(excelFile, FileMode.Open, FileAccess.Read), Encoding.Default);
            line = sr.ReadLine();//读取标题行
            line = sr.ReadLine();
            List<string> areaNames = new List<string>();
            while (line != null)
            {
                string[] arr = line.Split(',');
                areaNames.Add(arr[1]);
                string arrxzb = "";
                // Columns from index 5 onward hold the coordinate JSON that the comma split broke
                // apart; they are rejoined with commas after '-' is turned into ',' and CSV
                // doubled quotes are collapsed.
                for (int i = 5; i < arr.Length; i++)
                {
                    string one = arr[i].Replace("-", ","); ;
                    one = one.Replace("\"\"", "\"");
                    one = one.Trim('"');
                    arrxzb += one + ",";
                }
                arrxzb = arrxzb.TrimEnd(',');
                arrxzb = arrxzb.Replace("\"\"", "\"");
                arrxzb = arrxzb.Trim('"');
                // Example: the pieces "{""rings"":[[[1-2]" and "[3-4]]]}" rejoin as
                // {"rings":[[[1,2],[3,4]]]}, which passes; a failure stops the import, and rows
                // inserted on earlier lines remain.
                if (!arrxzb.StartsWith("{\"rings\":[[[") || !arrxzb.EndsWith("]]]}"))
                {
                    statusCode = "GS0000";
                    errMsg = "导入数据区域坐标格式存在问题";
                    sr.Close();
                    return dmaIDList;
                }
                string tempParentID = "";
                int areaisThree = 0;
                switch (type)
                {
                    case "养护":
                        parentareaType = "select ID,区域类型 from 设备养护区域表 where 区域名称='" + EscapeSql(arr[3]) + "' and IsExist='1' and 业务名称='" + EscapeSql(businessType) + "'";
                        // For 养护 the business name is already the first value, so the shared value
                        // list below starts at the area name.
                        sql = string.Format("insert into 设备养护区域表 (业务名称,区域名称,路径坐标,区域坐标,区域类型,上级区域ID,站点,用户ID,用户名称,IsExist) VALUES ('{0}',", EscapeSql(businessType));
                        break;
                    case "巡检":
                        parentareaType = "select ID,AreaType from CIV_PATROL_AREA where Name='" + EscapeSql(arr[3]) + "' and IsExist='1'";
                        sql = "insert into CIV_PATROL_AREA (Name,PathPolygon,AreaPolygon,AreaType,ParentID,station,UserIDs,UserNames,IsExist) VALUES (";
                        break;
                }
                DataTable dt = DataBaseHelper.ExecuteDataTable(parentareaType);
                // Column 3 names the parent. When it matches a live area and also appears among
                // the names read so far, the new area hangs under that area one level deeper.
                if (dt.Rows.Count > 0 && areaNames.FindIndex(t => t == arr[3]) != -1)//上级区域已存在
                {
                    // Example: a parent whose 区域类型 is 1 gives the new area level 2.
                    areaisThree = DBTool.ToInt(dt.Rows[0][1]) + 1;
                    tempParentID = dt.Rows[0][0].ToString();
                    sql += string.Format(" '{0}','','{1}','{2}','{3}','{4}',',{5},',',{6},','1')", EscapeSql(arr[1]), EscapeSql(arrxzb),
                     areaisThree, EscapeSql(tempParentID), EscapeSql(userStatio), EscapeSql(userID), EscapeSql(userName));
                }
                else
                {
                    areaisThree = parentAreaisThree + 1;
                    // Otherwise the area goes under the chosen import parent, and a parent ID of
                    // "0" is stored as -1.
                    tempParentID = parentID == "0" ? "-1" : parentID;
                    sql += string.Format(" '{0}','','{1}','{2}','{3}','{4}',',{5},',',{6},','1')", EscapeSql(arr[1]), EscapeSql(arrxzb),
                    areaisThree, EscapeSql(tempParentID), EscapeSql(userStatio), EscapeSql(userID), EscapeSql(userName));
                }
                string rowErrMsg;
                // Each row is inserted on its own with no transaction; a failed row adds
                // "name:message;" to errMsg, sets 11001, and the loop continues.
                int rows = DataBaseHelper.ExecuteNonQuery(sql, out rowErrMsg);
                if (!string.IsNullOrEmpty(rowErrMsg))
                {
                    statusCode = "11001";//未知原因导致导入失败，请联系管理员
                    errMsg += arr[1] + ":" + rowErrMsg + ";";
                }
                line = sr.ReadLine();//读取行
            }
            sr.Close();

            return dmaIDList;
        }
        #endregion

        /// <summary>
        /// 转义SQL字符串中的单引号
        /// </summary>
        /// <param name="value">原始值</param>
        /// <returns>转义后的值</returns>
        private static string EscapeSql(string value)
        {
            // Doubles each single quote so a value can sit inside a quoted SQL literal; for
            // example, a'b becomes a''b, and null passes through as null.
            return value == null ? null : value.Replace("'", "''");
        }

        /// <summary>
        /// 拼接目录与相对路径，结果必须位于该目录之内
        /// </summary>
        private static string CombineUnderBase(string baseDir, string relativePath)
        {
            // GetFullPath resolves ".." segments, so the prefix test below compares real
            // locations.
            string baseFull = Path.GetFullPath(baseDir);
            if (!baseFull.EndsWith(Path.DirectorySeparatorChar.ToString()))
            {
                // The trailing separator stops a sibling folder such as "UpLoadFiles2" from
                // passing as a child of "UpLoadFiles".
                baseFull += Path.DirectorySeparatorChar;
            }
            // Plain concatenation, so baseDir must end with a separator, as every caller's path
            // does. Example: base C:\r\Up\ with "a/b.xls" gives C:\r\Up\a\b.xls, while "../x.xls"
            // gives C:\r\x.xls and throws.
            string full = Path.GetFullPath(baseDir + relativePath);
            if (!full.StartsWith(baseFull, StringComparison.OrdinalIgnoreCase))
            {
                throw new ArgumentException("文件路径无效", "filePath");
            }
            return full;
        }
    }
}
