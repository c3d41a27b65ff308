/*
 * Imports an Excel ledger of maintenance equipment into a configured account table, and answers
 * the lookup and count queries around maintenance tasks. The import runs in order: configuration,
 * field schema, file location, optional coordinate back-fill from the GIS database through
 * UpdExcelTable, per-row defaults and checks, and then GetMergrSqlByFields, whose statements are
 * joined into one batch run in a single transaction. The query methods build SQL text over task,
 * area and user tables, escaping quoted values, checking table names with IsValidTableName and
 * turning status lists into IN clauses with ToSqlInList. Every public method reports through
 * statusCode and errMsg, with 0000 and an empty message meaning success, and returns an empty or
 * partial list on failure.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using TelnoDex.CaseManage;
using TelnoDex.DAL.CaseTemplate;
using Newtonsoft.Json.Linq;
using System.IO;
using TelnoDex.DAL.CaseSendToSMS;
using Newtonsoft.Json;
using System.Data.SqlClient;
using TelnoDex.Common;
using System.Reflection;
using System.Web;
using CityWorkFlow.Module;
using System.Data;
using System.Xml;
using System.Xml.Linq;
using Peldavia.MapGISCitySvr.Lawer.WorkFlow;
using RalveNia.DAL.Common_Model;
using Plug.Map.GISServerK9;
using Robot;
using DBTool = CityServer.Lawer.DBTool;
using Peldavia.MapgisK9.GisSever.Client;
using CityServer.FileDownload;
using MelveTec.EgovInterface;
using CitySupport;
using CityServer.LogManager;

namespace TelnoDex
{
    public partial class EquipmentMaintenance
    {
        /// <summary>
        /// 导入设备养护台账数据
        /// </summary>
        /// <param name="filePath"></param>
        /// <param name="statusCode"></param>
        /// <param name="errMsg"></param>
        /// <returns></returns>
        public List<string> ImportEquipmentMainTenancePlanList(string userID, string bizName, string dateFrom, string dateTo, string station, string area, string filePath, out string statusCode, out string errMsg)
        {
            // The caller reads the outcome from rst as well as the codes. A single empty string
            // means the batch committed, and the full SQL batch means it was rolled back. The text
            // 导入失败 marks a coordinate format error, and an empty list means an earlier failure.
            statusCode = "0000";
            errMsg = "";
            List<string> rst = new List<string>();
            try
            {
                // InitConfig supplies the account table, its field list and allowEditAccount for
                // this user and business; any message it returns stops the import with whatever
                // statusCode it set.
                MaintenanceConfigMng configMng = new MaintenanceConfigMng();
                configMng.InitConfig(userID, bizName, "", "", out statusCode, out errMsg);
                if (!string.IsNullOrEmpty(errMsg))
                {
                    return rst;
                }
                //获取表名和字段集
                string accountTable = configMng.accountTable;
                string accountFields = "";
                // Each configured field name is wrapped in quotes for the IN list, so a setting of
                // 名称,类型 becomes '名称','类型' once the trailing comma is trimmed.
                List<string> fields = configMng.accountFields.Split(',').ToList();
                for (int i = 0; i < fields.Count; i++)
                {
                    accountFields += string.Format("'{0}',", fields[i]);
                }
                accountFields = accountFields.Trim(',');
                string sql = string.Format("SELECT * FROM [工单表字段配置表] WHERE [表名] = '{0}' AND [字段名] IN ({1}) ORDER BY [显示顺序] ASC", accountTable, accountFields);
                DataTable dataType = DatabaseHelper.Instance.ExecuteDataTable(sql, out errMsg);
                // An empty result also counts as failure, because without schema rows no sheet
                // column could be mapped to a table field.
                if (dataType == null || errMsg != "" || dataType.Rows.Count <= 0)
                {
                    statusCode = "1005";
                    errMsg += ",查询工单表字段配置表失败";
                    return rst;
                }
                List<FieldSchema> fieldSchemaList = new List<FieldSchema>();
                foreach (DataRow dr in dataType.Rows)
                {
                    // The alias is the sheet header to read, and the field name is the table
                    // column to write.
                    FieldSchema fild = new FieldSchema { Alias = dr["别名"].ToString(), FieldName = dr["字段名"].ToString(), TableName = dr["表名"].ToString(), Type = dr["类型"].ToString(), Shape = dr["形态"].ToString() };
                    fieldSchemaList.Add(fild);
                }
                // Added by hand because every imported row gets the business name written into it;
                // this entry makes GetMergrSqlByFields include that column.
                FieldSchema bizFild = new FieldSchema { Alias = "业务名称", FieldName = "业务名称", Type = "文本", Shape = "文本" };
                fieldSchemaList.Add(bizFild);
                //获取导入文件在服务器中的路径
                string fileFullPath = "";
                // Directory.GetParent on a path with a trailing separator returns that same
                // folder, so a base directory such as D:\site\bin\ gives D:\site.
                string solutionPath = Directory.GetParent(Directory.GetParent(AppDomain.CurrentDomain.BaseDirectory).FullName).FullName;
                string webUploadPath = solutionPath + @"\BufFile\OutFiles\UpLoadFiles\";
                //获取上传文件全路径
                string filefullname = webUploadPath + filePath;
                // GetFullPath resolves any .. segments before the prefix test, so a filePath that
                // climbs out of the upload folder returns 1009 before any file is opened.
                if (!Path.GetFullPath(filefullname).StartsWith(Path.GetFullPath(webUploadPath), StringComparison.OrdinalIgnoreCase))
                {
                    statusCode = "1009";
                    errMsg = "获取excel数据失败";
                    return rst;
                }
                // The solution name read from ConfCenter\app.xml picks the CityTemp subfolder
                // checked next; GetXmlValue throws if the node is missing, and the outer catch
                // turns that into 0004.
                string globalFile = solutionPath + @"\ConfCenter\app.xml";
                string globalShowVlaue = GetXmlValue(globalFile, "/configuration/solutionname");
        
                string filefullname2 = solutionPath + @"\CityTemp\" + globalShowVlaue + @"\" + filePath;

                fileFullPath = filefullname;
                // A copy under CityTemp\<solution name> wins over the upload folder whenever it
                // exists.
                if (File.Exists(filefullname2))
                {
                    fileFullPath = filefullname2;
                }
                //获取excel数据
                DataTable excelData = ImportOper.ExcelToDataTableNPOI(fileFullPath, out errMsg);
                if (excelData == null || errMsg != "")
                {
                    statusCode = "1009";
                    errMsg += ",获取excel数据失败";
                    return rst;
                }
                string SFCName = "";
                bool hasGisLacation = false;
                //检查是否有坐标
                if (excelData.Columns.Contains("GIS图层") && excelData.Columns.Contains("GIS编号") && excelData.Columns.Contains("坐标位置"))
                {
                    foreach (DataRow row in excelData.Rows)
                    {
                        if (!string.IsNullOrEmpty(DBTool.ToString(row["GIS图层"])))
                        {
                            SFCName = DBTool.ToString(row["GIS图层"]);
                        }

                        if (string.IsNullOrEmpty(DBTool.ToString(row["坐标位置"])))
                        {
                            hasGisLacation = true;
                        }
                    }
                }

                // The GIS database is queried only when a layer name exists and at least one row
                // lacks coordinates. Any status, message or null table from UpdExcelTable is
                // reported as 1010, with its message kept.
                if (SFCName != "" && hasGisLacation)
                {
                    excelData = UpdExcelTable(excelData, SFCName, out statusCode, out errMsg);

                    if (statusCode != "0000" || errMsg != "" || excelData == null)
                    {
                        statusCode = "1010";
                        errMsg += ",更新excel中没有坐标的数据失败";
                        return rst;
                    }
                }

                // Added so every row can carry bizName and the 业务名称 schema entry finds a matching
                // column.
                if (!excelData.Columns.Contains("业务名称"))
                {
                    excelData.Columns.Add("业务名称");
                }
                //获取excel中操作数据
                string acctID = "";

                string userBelongStation = "";
                // Rows without a station take the first station returned for the user, or an empty
                // string when there is none. This call's status and message are not checked, so a
                // failure here does not stop the import.
                List<string> myStations = GetUserStations(userID, out statusCode, out errMsg);
                if (myStations.Count > 0)
                {
                    userBelongStation = myStations[0];
                }

                int rowIndex = 0;
                foreach(DataRow row in excelData.Rows)
                {
                    rowIndex++;
                    // int.TryParse writes 0 into accountId when ID is empty or not a number, so
                    // such rows are keyed on ID 0. A sheet without an ID column throws here and
                    // ends in 0004.
                    int accountId = -1;
                    // gisLayer and gisCode keep the placeholder a when either GIS column is
                    // absent, and that value then goes into the MERGE source row.
                    string gisLayer = "a";
                    string gisCode = "a";
                    row["业务名称"] = bizName;
                    int.TryParse(row["ID"].ToString(), out accountId);
                    // Blank status, station and area cells are filled in place with 启用, the user's
                    // first station and the area argument. This happens before the row becomes
                    // SQL, so the defaults are what get stored.
                    if (excelData.Columns.Contains("状态"))
                    {
                        string status = DBTool.ToString(row["状态"]);
                        if (string.IsNullOrEmpty(status))
                        {
                            row["状态"] = "启用";
                        }
                    }
                    if (excelData.Columns.Contains("所属站点"))
                    {
                        //新增时需要获取用户站点
                        string epbelongStation = DBTool.ToString(row["所属站点"]);
                        if (string.IsNullOrEmpty(epbelongStation))
                        {                            
                            row["所属站点"] = userBelongStation;                           
                        }
                    }
                    if (excelData.Columns.Contains("区域名称"))
                    {
                        string regionName = DBTool.ToString(row["区域名称"]);
                        if (string.IsNullOrEmpty(regionName))
                        {
                            row["区域名称"] = area;
                        }
                    }
                    if (excelData.Columns.Contains("GIS图层") && excelData.Columns.Contains("GIS编号"))
                    {
                        gisLayer = DBTool.ToString(row["GIS图层"]);
                        gisCode = DBTool.ToString(row["GIS编号"]);                        
                    }

                    // The coordinate rule covers only rows with a GIS code, and only when the data
                    // dictionary entry 养护台账导入坐标限制 holds 1; the entry is read again for each such
                    // row.
                    if (excelData.Columns.Contains("GIS编号") && row["GIS编号"] != null && !string.IsNullOrEmpty(row["GIS编号"].ToString()))
                    {
                        // The file name shown in messages is the segment after the first '/', so
                        // filePath must contain one; otherwise the index throws and the outer
                        // catch returns 0004.
                        string fileName = filePath.Split('/')[1];
                        string setSql = @"select nodeValue from SYSDATADICTIONARY where nodename = '养护台账导入坐标限制'";
                        object isLimit = DatabaseHelper.Instance.ExecuteScalar(setSql, out errMsg);
                        if (string.IsNullOrEmpty(errMsg) && isLimit != null && isLimit.ToString() == "1")
                        {
                            if (!excelData.Columns.Contains("坐标位置"))
                            {
                                statusCode = "1009";
                                errMsg = "导入失败，文件“" + fileName + "”中不包含坐标列“" + isLimit.ToString() + "”,请检查修改后重新导入。";
                                return rst;
                            }
                            string locates = DBTool.ToString(row["坐标位置"]);
                            // A value such as 113.2,23.1 passes this test. One without a comma
                            // fails with 1008 and adds 导入失败 to rst, while a missing column or
                            // unparsable numbers return 1009 with rst empty.
                            if (!locates.Contains(","))
                            {
                                statusCode = "1008";
                                errMsg = "导入失败，文件“" + fileName + "”中第" + rowIndex + "行，列“坐标位置”数据格式不正确,请检查修改后重新导入。";
                                rst.Add("导入失败");
                                return rst;
                            }
                            try
                            {
                                string[] locatesPoint = locates.Split(',');
                                double x = Convert.ToDouble(locatesPoint[0]);
                                double y = Convert.ToDouble(locatesPoint[1]);

                            }
                            catch
                            {
                                statusCode = "1009";
                                errMsg = "导入失败，文件“" + fileName + "”中第" + rowIndex + "行，列“坐标位置”数据格式不正确,请检查修改后重新导入。";
                                return rst;
                            }
                        }
                    }

                    // acctID collects one statement per row, each ending in a semicolon, so the
                    // whole sheet is sent as one batch instead of row by row.
                    acctID += GetMergrSqlByFields(row, fieldSchemaList, accountId.ToString(), gisLayer, gisCode, configMng.allowEditAccount, accountTable);
                }
                //更新设备台账表
                var conn = DatabaseHelper.Instance.DefaultConnection;
                conn.Open();
                var cmd = conn.CreateCommand();
                cmd.CommandTimeout = 900;
                var tran = conn.BeginTransaction();
                cmd.Transaction = tran;

                try
                {
                    cmd.CommandText = acctID;
                    cmd.ExecuteNonQuery();
                    tran.Commit();                  
                    rst.Add("");
                    
                }
                catch (Exception ex)
                {
                    tran.Rollback();
                    
                    statusCode = "11001";
                    errMsg += ex.Message;
                    // On rollback, the whole batch goes back to the caller and into the log,
                    // alongside code 11001.
                    rst.Add(acctID);
                    Logger.Append(DateTime.Now, "台账导入失败", "ImportEquipmentMainTenancePlanList", 1, "台账导入失败", "失败原因：" + errMsg + "；" + acctID, DBTool.GetClientIP());
                } finally { conn.Close(); }

                // This sync runs after the finally block, whether the batch committed or rolled
                // back.
                DAL.Xa.CommercialOper _commercialOper = new DAL.Xa.CommercialOper();
                _commercialOper.SyncCommericalTable(bizName, accountTable);
                return rst;
            }
            catch(Exception ex)
            {
                statusCode = "0004";
                errMsg += ex.Message;
                return rst;
            }

        }

        /// <summary>
        /// 更新excel中没有坐标的数据
        /// </summary>
        /// <param name="excelData"></param>
        /// <param name="userSFCls"></param>
        /// <param name="statusCode"></param>
        /// <param name="errMsg"></param>
        /// <returns></returns>
        protected static DataTable UpdExcelTable(DataTable excelData, string userSFCls, out string statusCode, out string errMsg)
        {
            // Fills empty 坐标位置 cells from the GIS database. It finds the feature class named
            // userSFCls, reads every feature's number and lower-left corner, and writes x,y into
            // rows whose GIS编号 matches. It returns the same table, or null with 1009 when
            // configuration, connection or class lookup fails.
            statusCode = "0000";
            errMsg = "";
            string connString;
            if (!GetConfigString("Connection", out connString) || string.IsNullOrEmpty(connString))
            {
                statusCode = "1009";
                errMsg = "没有获取到服务配置项：Connection。";
                return null;
            }

            DataTable gis = new DataTable();
            using (SqlConnection conn = new SqlConnection(connString))
            {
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
                string schemaName;
                using (SqlCommand command = new SqlCommand())
                {
                    command.Connection = conn;
                    // Finds which schema owns the MPDB_FCLS user table. If none does,
                    // ExecuteScalar returns null, ToString throws, and the exception leaves this
                    // method for the caller's catch.
                    command.CommandText = @"select s.[name] from [sys].[objects] o, [sys].[schemas] s where o.[type] = 'u' and o.[name] = 'MPDB_FCLS' and o.schema_id = s.schema_id";
                    schemaName = command.ExecuteScalar().ToString();
                }
                string FCLSID;
                using (SqlCommand command = new SqlCommand())
                {
                    command.Connection = conn;
                    try
                    {
                        // The class name is passed as a parameter. A name with no match gives a
                        // null scalar, whose ToString throws into the catch below and yields 1009.
                        command.CommandText = string.Format(@"select FCLSID from [{0}].[MPDB_FCLS] where Name = @name", schemaName);
                        command.Parameters.AddWithValue("@name", (object)userSFCls ?? DBNull.Value);
                        FCLSID = command.ExecuteScalar().ToString();
                    }
                    catch
                    {
                        statusCode = "1009";
                        errMsg = "配置的表名不存在，请检查：UserSFCls/GroupSFCls/UserOCls。";
                        return null;
                    }
                }
                using (SqlCommand command = new SqlCommand())
                {
                    command.Connection = conn;
                    // Feature tables are named after the class id: FCLSID 37 reads MF37 joined to
                    // MA37 on FID = OID. XMIN and YMIN become the x and y of each feature numbered
                    // 编号.
                    command.CommandText = string.Format(@"select ma.编号,mf.XMIN x, mf.YMIN y from MF{0} mf, MA{0} ma where mf.FID = ma.OID", FCLSID);

                    using (SqlDataAdapter da2 = new SqlDataAdapter(command))
                    {
                        da2.Fill(gis);
                    }
                }
            }

            // Only rows with an empty coordinate and a GIS code are changed; rows that already
            // have coordinates keep them.
            for (int i = 0; i < excelData.Rows.Count; i++)
            {
                if (string.IsNullOrEmpty(DBTool.ToString(excelData.Rows[i]["坐标位置"])) && !string.IsNullOrEmpty(DBTool.ToString(excelData.Rows[i]["GIS编号"])) && !string.IsNullOrEmpty(DBTool.ToString("GIS图层")))
                {
                    DataRow[] dataRows = null;
                    try 
                    {
                        // Quotes in the code are doubled for DataTable filter syntax. A filter
                        // error is stored in errMsg while the loop goes on, and the caller treats
                        // any message as failure.
                        dataRows = gis.Select(" 编号 = '" + DBTool.ToString(excelData.Rows[i]["GIS编号"]).Replace("'", "''") + "'");
                    }
                    catch (Exception ex)
                    {
                        errMsg = ex.Message;
                    }

                    if (dataRows != null && dataRows.Length > 0)
                    {
                        // The first matching feature wins. A code whose feature has x 500.5 and y
                        // 320 stores 500.5,320, the comma form the import's coordinate check
                        // expects.
                        excelData.Rows[i]["坐标位置"] = DBTool.ToString(dataRows[0]["x"]) + "," + DBTool.ToString(dataRows[0]["y"]);
                    }

                }
            }
            return excelData;
        }

        protected static string GetDllFullName()
        {
            string location = Assembly.GetExecutingAssembly().CodeBase;
            return location.Replace(@"file:///", "");
        }

        /// <summary>
        /// 获取配置项参数值
        /// </summary>
        /// <param name="key"></param>
        /// <param name="value"></param>
        /// <returns></returns>
        protected static bool GetConfigString(string key, out string value)
        {
            // The file sits under the city interface's Conf folder, in a subfolder named after
            // this assembly without its extension, for example Conf\X\Config.xml. The value is the
            // text of the root's child element named key.
            var path = Peldavia.MapGISCitySvr.Lawer.Base.EnvironmentTool.ConfCenterCityInterface + "\\Conf\\" + Path.GetFileNameWithoutExtension(GetDllFullName()) + @"\" + "Config.xml";
            try
            {
                XDocument document = XDocument.Load(path);
                value = document.Root.Element(key).Value;
            }
            catch
            {
                // A missing file, unreadable XML or missing element all end here, so callers only
                // ever see false and a null value.
                value = null;
                return false;
            }
            return true;
        }

        /// <summary>
        /// 获取 XML 文件指定节点信息。
        /// </summary>
        /// <param name="path">XML 文件全路径。</param>
        /// <param name="xmlStr">xml 节点</param>
        /// <returns>指定节点的 XML 字符串。</returns>
        public string GetXmlValue(string path, string xmlStr)
        {
            var xmlDoc = new XmlDocument();

            // Comments in the file are skipped while loading, so a commented-out node cannot be
            // selected.
            var readSetting = new XmlReaderSettings { IgnoreComments = true };
            XmlReader reader = XmlReader.Create(path, readSetting);
            xmlDoc.Load(reader);

            // The XPath must select a node; when it selects none, rootNode is null and reading
            // InnerXml throws. InnerXml keeps any child markup, while a plain text node yields
            // just its text.
            XmlNode rootNode = xmlDoc.SelectSingleNode(xmlStr);
            return rootNode.InnerXml;
        }

        /// <summary>
        /// 根据字段精度生成merge sql
        /// </summary>
        /// <param name="row"></param>
        /// <param name="fields"></param>
        /// <param name="ID"></param>
        /// <param name="GisLayer"></param>
        /// <param name="GisCode"></param>
        /// <param name="allowEdit"></param>
        /// <param name="tableName"></param>
        /// <returns></returns>
        public string GetMergrSqlByFields(DataRow row, List<FieldSchema> fields, string ID, string GisLayer, string GisCode, int allowEdit, string tableName)
        {
            //设备的台账,有服务配置项 ’允许修改台账‘,默认值是 1
            //1)选择 允许修改台账时, 表信息的列：允许修改台账,GIS 数据与已关联数据不一致时 均为Y 时，台账才允许修改；
            //2)选择 不允许修改台账时, 已有的台账，导入只修改 ‘GIS’开头的字段的值。
            var sql = "MERGE INTO {0} t USING (SELECT {1} ID, '{3}' GIS编号) s ON (t.ID = s.ID) WHEN matched THEN {4} WHEN NOT matched THEN {5};";
            // Three lists are built in the same field order: insert column names, quoted values,
            // and name='value' pairs for the update.
            string insertColumns = "";
            string values = "";
            string fieldValue = "";

            foreach (FieldSchema field in fields)
            {

                // Read-only fields are never written, and fields with no matching sheet column are
                // skipped, so a sheet may hold any subset of the configured columns.
                if (field.ReadOnly == 1)
                {
                    continue;
                }

                // The sheet column is found by alias first, and by field name when the alias is
                // empty.
                string key = field.Alias;
                if(string.IsNullOrEmpty(key))
                {
                    key = field.FieldName;
                }
                if (!row.Table.Columns.Contains(key))
                {
                    continue;
                }
                string value = "";
                // Every space is removed from columns whose header contains 养护人, so 张 三 is stored
                // as 张三.
                if (key.Contains("养护人"))
                {
                    value = row[key].ToString().Replace(" ", "");

                }
                else
                {
                    value = row[key].ToString();
                }

                // Time, date and time-only fields are formatted by DBTool.ToDateString instead of
                // plain ToString.
                if (field.Type == "时间" || field.Type == "日期" || field.Type == "仅时间")
                {
                    value = DBTool.ToDateString(row[key]);
                }
                
                // Single quotes are removed rather than doubled, so a'b is stored as ab; this
                // keeps each value inside its quoted literal.
                if (value.Contains("'"))
                {
                    value = value.Replace("'", "");
                }
                insertColumns += string.Format("{0},", field.FieldName);
                values += string.Format("'{0}',", value);
                fieldValue += string.Format("{0}='{1}',", field.FieldName, value);
            }

            insertColumns = insertColumns.Trim(',');
            values = values.Trim(',');
            fieldValue = fieldValue.Trim(',');
            // Every update also sets 是否删除=0, so importing a row that matches a deleted record
            // restores it.
            fieldValue += ",是否删除=0 ";
            string insert = string.Format("insert ({0}) values ({1})", insertColumns, values);
            string update = string.Format("update set {0}", fieldValue);

            string mergeSql = "";
  
            //修改台账，需要更具精度修改
            if (allowEdit <= 0)
            {
                // With allowEdit at 0 or below, only an UPDATE by ID is produced. Sheet rows whose
                // ID matches nothing change nothing, and no record is added.
                mergeSql = string.Format("update {0} set {1} where ID={2};", tableName, fieldValue, ID);
            }

            //编辑状态下，需要更加精度修改
            if (allowEdit > 0)
            {
                // With allowEdit above 0, a MERGE keys on ID. For example, ID 12 with fields 名称
                // and 类型 holding 泵A and 阀 becomes MERGE INTO T t USING (SELECT 12 ID, 'G1' GIS编号)
                // s ON (t.ID = s.ID) WHEN matched THEN update set 名称='泵A',类型='阀',是否删除=0 WHEN NOT
                // matched THEN insert (名称,类型) values ('泵A','阀');
                mergeSql = string.Format(sql, tableName, ID, GisLayer, (GisCode ?? "").Replace("'", "''"), update, insert);
            }

            return mergeSql;

        }

        /// <summary>
        /// 获取用户站点所属区域
        /// </summary>
        /// <param name="userID"></param>
        /// <param name="station"></param>
        /// <param name="statusCode"></param>
        /// <param name="errMsg"></param>
        /// <returns></returns>
        public List<string> GetAreaRelationToStation(string userID, string station, out string statusCode, out string errMsg)
        {
            // Returns the distinct area names of rows in 设备养护区域表 with isExist=1, optionally
            // limited to one station, in the order the rows come back. A blank userID returns
            // 1001, and a query failure returns 1002.
            statusCode = "0000";
            errMsg = "";
            List<string> rst = new List<string>();

            if (string.IsNullOrWhiteSpace(userID))
            {
                statusCode = "1001";
                errMsg = "用户未登录或已退出";
                return rst;
            }

            string sql = "SELECT * FROM [设备养护区域表] where 1=1 and isExist=1";

            if (!string.IsNullOrWhiteSpace(station))
            {
                // The station, wrapped in commas, is tested against the 站点 column used as the LIKE
                // pattern. A stored value such as %,北站,% matches station 北站, while a bare 北站 does
                // not.
                sql += string.Format(" and ',{0},' like 站点", station.Replace("'", "''"));
            }

            DataTable result = DatabaseHelper.Instance.ExecuteDataTable(sql, out errMsg);
            if (result == null || errMsg != "")
            {
                statusCode = "1002";
                return rst;
            }
            foreach (DataRow dr in result.Rows)
            {
                string areaName = dr["区域名称"].ToString();
                // Duplicates are dropped by a Contains check, keeping each name where it first
                // appears.
                if (!rst.Contains(areaName))
                {
                    rst.Add(areaName);
                }
            }
            return rst;
        }

        /// <summary>
        /// 获取工作单养护人列表
        /// </summary>
        /// <param name="userID"></param>
        /// <param name="status"></param>
        /// <param name="taskTableName"></param>
        /// <param name="statusCode"></param>
        /// <param name="errMsg"></param>
        /// <returns></returns>
        public List<string> GetTaskCureMan(string userID, string status, string taskTableName, out string statusCode, out string errMsg)
        {
            // Lists every distinct maintenance person named in the task table's 任务养护人 column,
            // limited to tasks the user's stations may see and to the given approval states,
            // sorted by name.
            statusCode = "0000";
            errMsg = "";
            List<string> rst = new List<string>();
            if (string.IsNullOrWhiteSpace(userID))
            {
                statusCode = "1001";
                errMsg = "用户未登录或已退出";
                return rst;
            }
            // The table name is put into the SQL text as is, so it must pass IsValidTableName
            // first; failure returns 1002.
            if (!IsValidTableName(taskTableName))
            {
                statusCode = "1002";
                errMsg = "任务表名不正确";
                return rst;
            }
            // 判断 是存在现有表
            bool isHaveExist = DatabaseHelper.Instance.ExistColumn(taskTableName, "是否存在", out errMsg);
            string sql = string.Format(@"SELECT * FROM {0} where 1=1 and 任务养护人 is not null and 任务养护人 != ''", taskTableName);
            // 判断 如果有这字段 判断此字段 必须为1
            if (isHaveExist) sql += " and 是否存在 = 1";

            // 处理 站点权限
            if (!string.IsNullOrWhiteSpace(userID))
            {
                // 处理站点权限
                string isLimit = WorkFlowSupport.getDataDictValue("养护台账忽略站点");
                //是否有站点权限,isLimit=1,表示忽略站点忽略站点权限，其他表示不忽略，再sql根据站点权限限制
                if ("1" != isLimit)
                {
                    // Station groups are the user's level-1 groups whose name contains 站点_; [_]
                    // makes the underscore literal in LIKE.
                    List<string> stationList = new List<string>();
                    string sqlOrg = @"select
	                            groups.名称
                           from
	                            flow_users users,
	                            flow_user_role roles,
	                            flow_groups groups
                           where
	                            users.用户id = roles.用户id
                           and roles.机构id = groups.机构id
                           and groups.级别 = 1
                           and users.用户id = '" + userID.Replace("'", "''") + @"'
                           and groups.名称 like '%站点[_]%'";
                    DataTable orgDt = DatabaseHelper.Instance.ExecuteDataTable(sqlOrg);
                    foreach (DataRow row in orgDt.Rows)
                    {
                        stationList.Add("所属站点 like '%" + DBTool.ToString(row["名称"]) + "%'");
                    }

                    // A task is visible when 所属站点 contains any of the user's station names or is
                    // empty or null. With no stations, the clause reduces to 所属站点 = '' or 所属站点 is
                    // null.
                    sql += " and (" + string.Join(" or ", stationList.ToArray()) + (stationList.Count > 0 ? " or " : "") + "所属站点 = '' or 所属站点 is null)";
                }
            }

            if (!string.IsNullOrWhiteSpace(status))
            {
                // status is a comma list turned into quoted literals, so 已分派,已完成 keeps only those
                // two states.
                sql += string.Format(" and 审核状态 in ( {0} ) ", ToSqlInList(status));
            }

            DataTable result = DatabaseHelper.Instance.ExecuteDataTable(sql, out errMsg);
            if (result == null || errMsg != "")
            {
                statusCode = "1002";
                return rst;
            }
            foreach (DataRow dr in result.Rows)
            {
                string cureMan = dr["任务养护人"].ToString();
                if (!string.IsNullOrEmpty(cureMan))
                {
                    // One cell can name several people separated by commas. Parts are added
                    // untrimmed, so 张三, 李四 yields 张三 and a name with a leading space.
                    rst.AddRange(cureMan.Split(',').ToList());
                }
            }
            rst = rst.Distinct().ToList();
            // Substring(0) returns the whole string, so the list is ordered by full name using the
            // default string comparer.
            rst = rst.OrderBy(a => a.Substring(0)).ToList();
            return rst;
        }

        /// <summary>
        /// 获取工作单养护人列表
        /// </summary>
        /// <param name="userID"></param>
        /// <param name="status"></param>
        /// <param name="taskTableName"></param>       
        /// <returns></returns>
        public List<ManTree> GetTaskCureManAndDepart(string userID, string status, string taskTableName, out string statusCode, out string errMsg)
        {
            // Returns each maintenance person found in the task table paired with every type-1
            // group they belong to, ordered by group name, so someone in two departments appears
            // twice.
            statusCode = "0000";
            errMsg = "";
            List<ManTree> rst = new List<ManTree>();

            if (string.IsNullOrWhiteSpace(userID))
            {
                statusCode = "1001";
                errMsg = "用户未登录或已退出";
                return rst;
            }

            if (!IsValidTableName(taskTableName))
            {
                statusCode = "1002";
                errMsg = "任务表名不正确";
                return rst;
            }

            string sql = string.Format(@"SELECT distinct 任务养护人  FROM {0} where 1=1 and 任务养护人 is not null and 任务养护人 != ''", taskTableName);

            if (!string.IsNullOrWhiteSpace(userID))
            {
                string isLimit = WorkFlowSupport.getDataDictValue("养护台账忽略站点");
                // ignoreCondition becomes 1=1 when the dictionary entry 养护台账忽略站点 is 1, which makes
                // the station clause true for every row; otherwise 1=0 leaves the decision to the
                // subquery. Unlike GetTaskCureMan, 所属站点 must equal a station group name exactly.
                string ignoreCondition = "1=0";
                if (isLimit == "1")
                {
                    ignoreCondition = "1=1";
                }
                // 处理站点权限
                sql += string.Format(@" and ({1} or 所属站点 in (
                           select
	                            groups.名称
                           from
	                            flow_users users,
	                            flow_user_role roles,
	                            flow_groups groups
                           where
	                            users.用户id = roles.用户id
                           and roles.机构id = groups.机构id
                           and groups.级别 = 1
                           and users.用户id = '{0}'
                           and groups.名称 like '%站点[_]%' ) or 所属站点 = '' or 所属站点 is null)", userID.Replace("'", "''"), ignoreCondition);
            }

            if (!string.IsNullOrWhiteSpace(status))
            {
                sql += string.Format(" and 审核状态 in ( {0} ) ", ToSqlInList(status));
            }

            DataTable result = DatabaseHelper.Instance.ExecuteDataTable(sql, out errMsg);
            if (result == null || errMsg != "")
            {
                statusCode = "1002";
                return rst;
            }

            string man = "";
            foreach (DataRow dr in result.Rows)
            {
                string cureMan = dr["任务养护人"].ToString();

                if (!string.IsNullOrWhiteSpace(cureMan))
                {
                    // Names are split on commas and quoted with any quotes doubled, so 张三,李四
                    // becomes '张三','李四' for the IN list below.
                    string[] cureManArr = cureMan.Split(',');
                    for (int i = 0; i < cureManArr.Length; i++)
                    {
                        man += "'" + cureManArr[i].Replace("'", "''") + "',";
                    }

                }
            }
            man = man.Trim(',');
            // With no names there is no second query: the list is empty and statusCode stays 0000.
            if (man == "")
            {
                return rst;
            }

            // Users are matched by 名称, so two users sharing a name both appear; distinct removes
            // repeated user and group pairs.
            sql = string.Format(@"select distinct users.名称 as 任务养护人,groups.名称 from FLOW_USERS users 
                                        join FLOW_USER_ROLE userRole on users.用户ID = userRole.用户ID 
                                        join FLOW_GROUPS groups on userRole.机构ID = groups.机构ID and groups.类型 = 1
                                        where users.名称 in ({0}) order by groups.名称", man);

            DataTable cureMans = DatabaseHelper.Instance.ExecuteDataTable(sql, out errMsg);
            if (cureMans == null || errMsg != "")
            {
                statusCode = "1002";
                return rst;
            }
            foreach (DataRow dr in cureMans.Rows)
            {
                ManTree man2 = new ManTree { departName = dr["名称"].ToString(), userName = dr["任务养护人"].ToString() };
                rst.Add(man2);
            }

            return rst;
        }

        /// <summary>
        /// 判断表名是否只包含合法的标识符字符
        /// </summary>
        /// <param name="name"></param>
        /// <returns></returns>
        private static bool IsValidTableName(string name)
        {
            // char.IsLetterOrDigit accepts Chinese characters too, so 设备任务表 and dbo.[设备任务表] pass,
            // while any space, quote or semicolon fails.
            return !string.IsNullOrWhiteSpace(name) && name.All(c => char.IsLetterOrDigit(c) || c == '_' || c == '.' || c == '[' || c == ']');
        }

        /// <summary>
        /// 将逗号分隔的值列表转换为 SQL IN 子句中的字符串常量列表
        /// </summary>
        /// <param name="values"></param>
        /// <returns></returns>
        private static string ToSqlInList(string values)
        {
            // Accepts bare or already quoted items: 已分派, '已完成' yields '已分派','已完成'. Quoted items
            // are unwrapped and their doubled quotes collapsed first, then every item is escaped
            // once. An empty part gives ''.
            List<string> items = new List<string>();
            foreach (string part in values.Split(','))
            {
                string item = part.Trim();
                if (item.Length >= 2 && item.StartsWith("'") && item.EndsWith("'"))
                {
                    item = item.Substring(1, item.Length - 2).Replace("''", "'");
                }
                items.Add("'" + item.Replace("'", "''") + "'");
            }
            return string.Join(",", items.ToArray());
        }

        /// <summary>
        /// 获取任务盒子统计数据
        /// </summary>
        /// <param name="userID"></param>
        /// <param name="cureMan"></param>
        /// <param name="taskInfo"></param>
        /// <param name="pageSize"></param>
        /// <param name="pageIndex"></param>
        /// <param name="sortFields"></param>
        /// <param name="direction"></param>
        /// <param name="bizName"></param>
        /// <param name="dateFrom"></param>
        /// <param name="dateTo"></param>
        /// <param name="endDateFrom"></param>
        /// <param name="endDateTo"></param>
        /// <param name="checkState"></param>
        /// <param name="station"></param>
        /// <param name="area"></param>
        /// <param name="gisCode"></param>
        /// <param name="notStartTime"></param>
        /// <param name="statusCode"></param>
        /// <param name="errMsg"></param>
        /// <returns></returns>
        public List<EventItemState> GetTaskBoxStateNum(string userID, string planType, string cureMan, string taskInfo, int pageSize, int pageIndex, string sortFields, string direction, string bizName, string dateFrom, string dateTo, string endDateFrom, string endDateTo, string checkState, string station, string area, string gisCode, int notStartTime, string typeValve, string pageType, string taskField, out int totalNum, out string statusCode, out string errMsg)
        {
            // Counts tasks per approval state for the task box. It first marks overdue assigned
            // tasks as 超时, then wraps the query from GetTaskSql in a GROUP BY on 审核状态. It returns
            // nine fixed states plus 全部.
            statusCode = "0000";
            errMsg = "";
            totalNum = 0;
            List<EventItemState> rst = new List<EventItemState>();
            if (string.IsNullOrWhiteSpace(userID) || string.IsNullOrWhiteSpace(bizName))
            {
                statusCode = "1001";
                errMsg = "用户未登录或设备类型不能为空";
                return rst;
            }

            try
            {
                MaintenanceConfigMng configMng = new MaintenanceConfigMng();
                configMng.InitConfig(userID, bizName, "", "", out statusCode, out errMsg);
                if (!string.IsNullOrWhiteSpace(errMsg))
                {
                    statusCode = "1002";
                    errMsg = "配置信息存在错误";
                    return rst;
                }
                string table = configMng.accountTable;
                string taskTableName = configMng.taskTable;

                // The sort argument is replaced with 审核状态 before GetTaskSql builds the base query.
                sortFields = "审核状态";
                string sql = @"update " + taskTableName + @" set 审核状态 = '超时' where
                                                结束时间 < getdate() and 审核状态 = '已分派'";
                // This changes stored data on every call: tasks still 已分派 after their 结束时间 become
                // 超时, so the counts below already include them. Its result is not checked.
                DatabaseHelper.Instance.ExecuteNonQuery(sql);

                string extraPar = "";
                string sqlGetBase = GetTaskSql(userID, sortFields, taskTableName, table, extraPar, dateFrom, dateTo, endDateFrom, endDateTo, planType, station, area, gisCode, cureMan, taskInfo, pageType, taskField, "");


                string sqlGet = string.Format(@"
                            select 审核状态, COUNT(*) as 数量 from ({0}) T
                            group by 审核状态", sqlGetBase);
                DataTable dt = DatabaseHelper.Instance.ExecuteDataTable(sqlGet, out errMsg);
                if (dt == null)
                {
                    // A failed query throws into the catch below, which returns 1000 with the
                    // message and an empty list, since no state has been added yet.
                    throw new Exception(errMsg);
                }

                // The fixed states are added first, so each one appears even when it has no tasks,
                // always in this order.
                rst.Add(new EventItemState { Status = "未审核", Num = 0 });
                rst.Add(new EventItemState { Status = "退单", Num = 0 });
                rst.Add(new EventItemState { Status = "待审核", Num = 0 });
                rst.Add(new EventItemState { Status = "待确认", Num = 0 });
                rst.Add(new EventItemState { Status = "待分派", Num = 0 });
                rst.Add(new EventItemState { Status = "已分派", Num = 0 });
                rst.Add(new EventItemState { Status = "已完成", Num = 0 });
                rst.Add(new EventItemState { Status = "未通过", Num = 0 });
                rst.Add(new EventItemState { Status = "超时", Num = 0 });

                if (dt.Rows.Count > 0)
                {
                    foreach (DataRow dr in dt.Rows)
                    {
                        string status = dr["审核状态"].ToString();
                        foreach (EventItemState item in rst)
                        {
                            if (item.Status == status)
                            {
                                item.Num = Convert.ToInt32(dr["数量"]);
                            }
                        }
                    }
                    // 全部 is the sum of the listed states only. With counts 已分派 3, 超时 2 and an
                    // unlisted state of 1, it is 5.
                    int All = rst.Select(a => a.Num).Sum();
                    rst.Add(new EventItemState { Status = "全部", Num = All });
                }
                else
                {
                    rst.Add(new EventItemState { Status = "全部", Num = 0 });
                }
            }
            catch (Exception er)
            {
                statusCode = "1000";
                errMsg = er.Message.ToString();
            }
            return rst;

        }

        /// <summary>
        /// 获取场站任务统计情况
        /// </summary>
        /// <param name="userID"></param>
        /// <param name="cureMan"></param>
        /// <param name="taskInfo"></param>
        /// <param name="pageSize"></param>
        /// <param name="pageIndex"></param>
        /// <param name="sortFields"></param>
        /// <param name="direction"></param>
        /// <param name="bizName"></param>
        /// <param name="stationType"></param>
        /// <param name="equipmentType"></param>
        /// <param name="partType"></param>
        /// <param name="dateFrom"></param>
        /// <param name="dateTo"></param>
        /// <param name="station"></param>
        /// <param name="totalNum"></param>
        /// <param name="statusCode"></param>
        /// <param name="errMsg"></param>
        /// <returns></returns>
        public List<EventItemState> GetStationTaskBoxStateNum(string userID, string cureMan, string taskInfo, string pageSize, string pageIndex, string sortFields, string direction, string bizName, string stationType, string equipmentType, string partType, string dateFrom, string dateTo, string station, string checkState, string stationName, string periodTypes, out int totalNum, out string statusCode, out string errMsg)
        {
            // Counts station tasks per approval state by joining the station, equipment, account
            // and task tables. The status outputs of the three lookups overwrite one another, so
            // only GetEquipmentAccountConfigInfo's result decides whether the method stops early.
            statusCode = "0000";
            errMsg = "";
            totalNum = 0;
            List<EventItemState> rst = new List<EventItemState>();
            if (string.IsNullOrWhiteSpace(userID) || string.IsNullOrWhiteSpace(bizName))
            {
                statusCode = "1001";
                errMsg = "用户未登录或设备类型不能为空";
                return rst;
            }
            // 台账表
            string stationTable = GetTableByLevel(bizName, 1, out statusCode, out errMsg);
            // 养护信息表
            string equipmentTable = GetTableByLevel(bizName, 2, out statusCode, out errMsg);

            //获取设备养护台账配置表
            DataRow configDr = GetEquipmentAccountConfigInfo(userID, bizName, "", "", out statusCode, out errMsg);
            // A missing config row returns an empty list with the codes set by
            // GetEquipmentAccountConfigInfo.
            if (configDr == null)
            {
                return rst;
            }

            string accountTable = configDr["设备台账表"].ToString();
            string taskTable = configDr["设备任务表"].ToString();
            string accountFields = configDr["任务显示字段集"].ToString();
            if (string.IsNullOrWhiteSpace(taskTable) || string.IsNullOrWhiteSpace(accountFields))
            {
                statusCode = "1002";
                errMsg = "未配置设备任务表或未配置任务审核列表字段";
                return rst;
            }

            List<string> fieldList = new List<string>();
            fieldList.AddRange(new string[] { "场站名称", "场站类型", "设备名称", "设备类型", "设备编号", "部件名称", "部件类型", "养护内容", "养护周期", "任务编号" });
            accountFields = accountFields.Trim(',');
            List<string> fields2 = accountFields.Split(',').ToList();

            // Configured task fields already in the fixed column list are skipped. A setting of
            // 任务编号,完成时间 adds only t4.完成时间, giving t4.ID,t4.完成时间.
            string fields3 = "t4.ID";
            foreach (string fs in fields2)
            {
                if (!fieldList.Contains(fs))
                {
                    fieldList.Add(fs);
                    fields3 += string.Format(",t4.{0}", fs);
                }
            }
            fields3 = fields3.Trim(',');

            // Station rows own equipment rows by PID. Equipment rows own account rows by PID and
            // the same device type. Tasks point at account rows by 设备ID. Only tasks of this
            // business whose 是否存在 is null or not 0 are counted.
            string sql = @"SELECT t1.名称 场站名称,t1.设备类型 场站类型,t2.名称 设备名称,t2.编号 as 设备编号,t2.设备类型,t2.部件名称,t2.部件类型,t3.养护内容,t3.养护周期,t4.任务编号,t4.审核状态,{0} 
                  FROM {1} t1,{2} t2,{3} t3,{4} t4
                  WHERE t1.ID = t2.PID AND t2.ID = t3.PID 
                  AND t2.[设备类型] = t3.[设备类型] AND t3.[ID] = t4.设备ID AND t3.业务名称='{5}' and (t4.是否存在 is null or t4.是否存在 <> 0)";
            sql = string.Format(sql, fields3, stationTable, equipmentTable, accountTable, taskTable, bizName.Replace("'", "''"));

            // GetStationTaskCondition appends the filters for types, dates, person, station name,
            // task text and periods.
            sql += GetStationTaskCondition("", stationType, equipmentType, partType, "", dateTo, dateFrom, cureMan, "", stationName, taskInfo, periodTypes);
            // The codes are cleared here, so a successful call reports an empty statusCode rather
            // than 0000.
            statusCode = "";
            errMsg = "";
            List<EventItemState> retList = new List<EventItemState>();

            string sqlGet = string.Format(@"
                        select 审核状态, COUNT(*) as 数量 from ( {0} ) T
                        group by 审核状态", sql);
            try
            {
                DataTable dt = DatabaseHelper.Instance.ExecuteDataTable(sqlGet);
                // Eight fixed entries, including 全部, are created before counting. Unlike
                // GetTaskBoxStateNum, there is no 超时 or 待确认 entry, so those states count toward no
                // entry and not toward the total.
                retList.Add(new EventItemState { Status = "未审核", Num = 0 });
                retList.Add(new EventItemState { Status = "待审核", Num = 0 });
                retList.Add(new EventItemState { Status = "待分派", Num = 0 });
                retList.Add(new EventItemState { Status = "已分派", Num = 0 });
                retList.Add(new EventItemState { Status = "已完成", Num = 0 });
                retList.Add(new EventItemState { Status = "退单", Num = 0 });
                retList.Add(new EventItemState { Status = "未通过", Num = 0 });
                retList.Add(new EventItemState { Status = "全部", Num = 0 });


                if (dt.Rows.Count > 0)
                {
                    foreach (DataRow dr in dt.Rows)
                    {
                        string status = dr["审核状态"].ToString();
                        foreach (EventItemState item in retList)
                        {
                            if (item.Status == status)
                            {
                                item.Num = Convert.ToInt32(dr["数量"]);
                            }
                        }
                    }
                    // The sum includes 全部 itself, which is still 0 at this point, so the total
                    // equals the other seven counts.
                    int All = retList.Select(a => a.Num).Sum();
                    retList.First(a => a.Status == "全部").Num = All;
                }
                else
                {
                    retList.First(a => a.Status == "全部").Num = 0;
                }
            }
            catch (Exception er)
            {
                // A failure after the list is built keeps whatever counts were already set.
                statusCode = "1000";
                errMsg = er.Message.ToString();
            }
            return retList;

        }

    }
}
