/*
 * Exposes sample WCF REST endpoints that show the server's common tasks: plain JSON results, form
 * and multipart request bodies, SQL Server queries and updates, Json.NET round trips, NPOI .xls
 * reading and writing, temp-file downloads, logging, and a point identify query against a named
 * map server. IREST holds the routes and formats, and REST carries them out. The plain classes at
 * the end are the data shapes that these operations take in or send back. Files are read and
 * written under AppHome.CityTemp, and database work goes through
 * ConnectionStringManager.WorkflowConnectionString.
 */
using CityServer.Lawer;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Data.SqlClient;
using System.ServiceModel;
using System.ServiceModel.Web;
using System.ServiceModel.Channels;
using System.Text.RegularExpressions;
using NPOI.HSSF.UserModel;
using System.IO;
namespace CityServer.Sample
{
    // 注意: 如果更改此处的接口名称 "IREST"，也必须更新 Web.config 中对 "IREST" 的引用。
    [ServiceContract(Namespace = "http://www.gis-vendor.example/civ")]
    public interface IREST
    {
        // 要使用 HTTP GET，请添加 [WebGet] 属性。(默认 ResponseFormat 为 WebMessageFormat.Json)
        // 要创建返回 XML 的操作，
        //     请添加 [WebGet(ResponseFormat=WebMessageFormat.Xml)]，
        //     并在操作正文中包括以下行:
        //         WebOperationContext.Current.OutgoingResponse.ContentType = "text/xml";
        [OperationContract]
        [WebGet(ResponseFormat = WebMessageFormat.Json)]
        int Sample_1(int a, int b);
        /// <summary>
        /// Fields of the returned Student are serialized as JSON, and the Description attribute
        /// feeds the service help text.
        /// </summary>
        [OperationContract]
        [Description("第二个示例")]
        [WebGet(ResponseFormat = WebMessageFormat.Json)]
        Student Sample_2();
        /// <summary>
        /// The UriTemplate maps the query key break_Surface_As_Json onto the breakSurfaceAsJson
        /// parameter, so clients must use the underscored key.
        /// </summary>
        [OperationContract]
        [WebGet(UriTemplate = "{mapServerName}/breakSurface/execute?f={f}&break_Surface_As_Json={breakSurfaceAsJson}", ResponseFormat = WebMessageFormat.Json)]
        bool BreakSurfaceTask(string mapServerName, string f, string breakSurfaceAsJson);
        /// <summary>
        /// Shares its route with the GET form but takes the raw request body as a stream, so WCF
        /// hands over the body undecoded.
        /// </summary>
        [OperationContract]
        [WebInvoke(UriTemplate = "{mapServerName}/breakSurface/execute", Method = "POST", ResponseFormat = WebMessageFormat.Json)]
        bool BreakSurfaceTaskPost(string mapServerName, System.IO.Stream requestStream);

        /// <summary>
        /// The request body is deserialized into a CaseInfo before the method runs.
        /// </summary>
        [OperationContract]
        [Description("工作流-移交")]
        [WebInvoke(Method = "POST", UriTemplate="WorkFlow/CaseHandOver")]
        string CaseHandOver(CaseInfo caseInfo);

        /// <summary>
        /// Returning Message lets the method write its response body and content type itself
        /// instead of going through the serializer.
        /// </summary>
        [OperationContract]
        [WebGet(UriTemplate = "Login/CheckFile")]
        Message CheckFile();

        /// <summary>
        /// Each of these three endpoints runs one fixed SQL statement against the workflow
        /// database.
        /// </summary>
        [OperationContract]
        [WebGet(ResponseFormat = WebMessageFormat.Json)]
        int DatabaseOperation_1();
        [OperationContract]
        [WebGet(ResponseFormat = WebMessageFormat.Json)]
        string DatabaseOperation_2();
        [OperationContract]
        [WebGet(ResponseFormat = WebMessageFormat.Json)]
        int DatabaseOperation_3();

        /// <summary>
        /// Returns true only after the Json.NET round trip finishes; any exception surfaces as a
        /// fault instead.
        /// </summary>
        [OperationContract]
        [WebGet(ResponseFormat = WebMessageFormat.Json)]
        bool JsonOperation();
        [OperationContract]
        [WebGet(ResponseFormat = WebMessageFormat.Json)]
        bool ExcelOperation();

        /// <summary>
        /// With no arguments, WebInvoke uses POST and the method name as its route, and the Stream
        /// parameter receives the whole uploaded body.
        /// </summary>
        [OperationContract]
        [WebInvoke]
        BaseResult ImportDataDictionary(Stream requestStream);
        [OperationContract]
        [WebGet(ResponseFormat = WebMessageFormat.Json)]
        NoticeExportResult DownloadFile();

        /// <summary>
        /// sr and tolerance are bound as int, so a query value that does not parse as an integer
        /// fails binding before Identify runs.
        /// </summary>
        [OperationContract]
        [WebGet(UriTemplate = "{mapServerName}/identify?f={f}&geometry={geometry}&geometryType={geometryType}&sr={sr}&layerDefs={layerDefs}&time={time}&layerTimeOptions={layerTimeOptions}&layers={layers}&tolerance={tolerance}&mapExtent={mapExtent}&imageDisplay={imageDisplay}&returnGeometry={returnGeometry}&dynamicLayers={dynamicLayers}&returnZ={returnZ}&returnM={returnM}&gdbVersion={gdbVersion}&callback={callback}", ResponseFormat = WebMessageFormat.Json)]
        Message Identify(
            string mapServerName,
            string f,
            string geometry,
            string geometryType,
            int sr,
            string layerDefs,
            string time,
            string layerTimeOptions,
            string layers,
            int tolerance,
            string mapExtent,
            string imageDisplay,
            string returnGeometry,
            string dynamicLayers,
            string returnZ,
            string returnM,
            string gdbVersion,
            string callback);
        /// <summary>
        /// Writes two log entries and returns true.
        /// </summary>
        [OperationContract]
        [WebGet(ResponseFormat = WebMessageFormat.Json)]
        bool LogSample();
    }

    // 使用 REST 配置来启用此服务。请参阅: http://go.microsoft.com/?LinkId=9839763。
    public class REST : IREST
    {
        /// <summary>
        /// Overflow wraps silently unless the project turns on checked arithmetic, for example
        /// int.MaxValue + 1 gives int.MinValue.
        /// </summary>
        public int Sample_1(int a, int b)
        {
            return a + b;
        }
        /// <summary>
        /// Returns one fixed object, so the client always gets the same JSON.
        /// </summary>
        public Student Sample_2()
        {
            return new Student() { studentName = "张三", studentNo = "1234567890", age = 20 };
        }
        /// <summary>
        /// Every call returns true, whatever the arguments, and the POST variant funnels into it as
        /// well.
        /// </summary>
        public bool BreakSurfaceTask(string mapServerName, string f, string breakSurfaceAsJson)
        {
            return true;
        }
        /// <summary>
        /// Reads the body as form-urlencoded text and forwards it to the GET handler.
        /// </summary>
        public bool BreakSurfaceTaskPost(string mapServerName, System.IO.Stream requestStream)
        {
            // Decodes with the system default code page, not UTF-8, so non-ASCII form values
            // depend on the server's locale.
            using (var reader = new StreamReader(requestStream, System.Text.Encoding.Default))
            {
                // A missing key such as breakSurfaceAsJson comes back as null from the
                // NameValueCollection and is passed through as null.
                var nvc = System.Web.HttpUtility.ParseQueryString(reader.ReadToEnd());
                return this.BreakSurfaceTask(mapServerName, nvc["f"], nvc["breakSurfaceAsJson"]);
            }
        }
        /// <summary>
        /// Echoes the case number from the posted body, so for CaseNO "A-001" the response is
        /// "A-001".
        /// </summary>
        public string CaseHandOver(CaseInfo caseInfo)
        {
            return caseInfo.CaseNO;
        }
        /// <summary>
        /// The JSON text is sent exactly as written, with no serializer wrapping it in a string.
        /// </summary>
        public Message CheckFile()
        {
            string str = "{\"success\":true}";
            return WebOperationContext.Current.CreateTextResponse(str, "application/json; charset=utf-8");
        }
        /// <summary>
        /// Loads the whole flow_users table into memory and returns how many rows it has.
        /// </summary>
        public int DatabaseOperation_1()
        {
            DataTable datatable = new DataTable();
            // The using blocks close the adapter, command and connection before the DataTable is
            // read, and the table stays usable because Fill copies the rows into it.
            using (SqlConnection conn = new SqlConnection(ConnectionStringManager.WorkflowConnectionString))
            {
                conn.Open();
                using (SqlCommand comm = new SqlCommand("select * from flow_users", conn))
                {
                    using (SqlDataAdapter comm2 = new SqlDataAdapter(comm))
                    {
                        comm2.Fill(datatable);
                    }
                }
            }
            // Indexing Rows[0] throws when flow_users is empty, so the row count is never returned
            // in that case.
            string username = datatable.Rows[0]["名称"].ToString();
            return datatable.Rows.Count;
        }


        /// <summary>
        /// Returns the 名称 of the first flow_groups row with 机构ID 5, or "" when there is no such row
        /// or the column is NULL.
        /// </summary>
        public string DatabaseOperation_2()
        {
            string groupname = "";

            using (SqlConnection connection = new SqlConnection(ConnectionStringManager.WorkflowConnectionString))
            {
                connection.Open();
                using (SqlCommand command = new SqlCommand("select 名称 from flow_groups where 机构ID = 5", connection))
                {
                    var value = command.ExecuteScalar();
                    // ExecuteScalar gives null when the query returns no rows and DBNull.Value
                    // when the first cell is NULL, so both cases count as "no name".
                    if (value != null && value != DBNull.Value)
                        groupname = command.ExecuteScalar().ToString();
                    else
                        groupname = "";
                    return groupname;
                }
            }
        }
        /// <summary>
        /// Returns the number of rows changed, so 0 means no flow_groups row has 机构ID 5.
        /// </summary>
        public int DatabaseOperation_3()
        {
            using (SqlConnection connection = new SqlConnection(ConnectionStringManager.WorkflowConnectionString))
            {
                connection.Open();
                using (SqlCommand command = new SqlCommand("update flow_groups set 名称 = 'webgis管理员' where 机构ID = 5", connection))
                {
                    return command.ExecuteNonQuery();
                }
            }
        }

        /// <summary>
        /// Serializes a sample object to indented JSON, writes it as UTF-8 to a fixed temp file,
        /// which is overwritten on each call, then reads it back and deserializes it.
        /// </summary>
        public bool JsonOperation()
        {
            // The collection initializers for itemList and attributes call Add on the list and
            // dictionary the constructor already made, so they rely on that constructor running
            // first.
            JsonSampleClass obj = new JsonSampleClass()
            {
                objName = "name",
                objCount = 5,
                objLength = 3.1415926,
                objValid = true,
                itemList =
                {
                    new JsonSampleItem("甲"),
                    new JsonSampleItem("乙"),
                    new JsonSampleItem("丙"),
                    new JsonSampleItem("丁")
                },
                attributes =
                {
                    { "材质", "铁" },
                    { "时间", "2017-06-01 00:00:00" },
                    { "地址", "XXX路" }
                }
            };
            // Public fields are serialized, so the file holds objName, objCount, objLength,
            // objValid, the four item names and the three attribute pairs.
            string str = Newtonsoft.Json.JsonConvert.SerializeObject(obj, Newtonsoft.Json.Formatting.Indented);
            string file = AppHome.CityTemp + "\\JsonSampleClass.txt";
            System.IO.File.WriteAllText(file, str, System.Text.Encoding.UTF8);
            // JsonSampleItem has no parameterless constructor, so Json.NET builds each item
            // through its constructor, matching the itemName argument by name.
            JsonSampleClass obj2 = Newtonsoft.Json.JsonConvert.DeserializeObject<JsonSampleClass>(System.IO.File.ReadAllText(file, System.Text.Encoding.UTF8));
            return true;
        }

        /// <summary>
        /// Reads columns 0 to 3 of the first sheet of a fixed .xls file into list items, then
        /// writes the workbook back over the same file.
        /// </summary>
        public bool ExcelOperation()
        {
            List<DataDictionaryGetListItem> dataDictionaryList = new List<DataDictionaryGetListItem>();
            string path;
            path = AppHome.CityTemp + "\\数据字典列表.xls";
            HSSFWorkbook groupsWorkbook = null;
            // The stream is closed once the constructor returns, so all later sheet access works
            // on the workbook held in memory.
            using (FileStream fs3 = new FileStream(path, FileMode.Open, FileAccess.Read))
            {
                groupsWorkbook = new HSSFWorkbook(fs3);
            }

            HSSFSheet sheet = (HSSFSheet)groupsWorkbook.GetSheetAt(0);
            // LastRowNum is a zero-based index, so the loop bound rowCount + 1 includes the last
            // row, and rows 0 and 1 are never read.
            int rowCount = sheet.LastRowNum;
            for (int i = 2; i < rowCount + 1; i++)
            {
                DataDictionaryGetListItem tempItem = new DataDictionaryGetListItem();
                // A missing row still adds an item, with all four fields left null, whereas
                // missing or non-text cells in an existing row give "".
                if (sheet.GetRow(i) != null)
                {
                    if (sheet.GetRow(i).GetCell(0) != null)
                    {
                        // The same three-way check repeats for each column: text cells keep their
                        // string, numeric cells become double.ToString() (3 becomes "3", 2.5
                        // becomes "2.5" in an invariant-style culture), and any other cell type
                        // becomes "".
                        if (sheet.GetRow(i).GetCell(0).CellType == NPOI.SS.UserModel.CellType.String)
                        {
                            tempItem.nodeLevel = sheet.GetRow(i).GetCell(0).StringCellValue;
                        }
                        else if (sheet.GetRow(i).GetCell(0).CellType == NPOI.SS.UserModel.CellType.Numeric)
                        {
                            tempItem.nodeLevel = sheet.GetRow(i).GetCell(0).NumericCellValue.ToString();
                        }
                        else
                        {
                            tempItem.nodeLevel = "";
                        }
                    }
                    else
                    {
                        tempItem.nodeLevel = "";
                    }
                    if (sheet.GetRow(i).GetCell(1) != null)
                    {
                        if (sheet.GetRow(i).GetCell(1).CellType == NPOI.SS.UserModel.CellType.String)
                        {
                            tempItem.nodeID = sheet.GetRow(i).GetCell(1).StringCellValue;
                        }
                        else if (sheet.GetRow(i).GetCell(1).CellType == NPOI.SS.UserModel.CellType.Numeric)
                        {
                            tempItem.nodeID = sheet.GetRow(i).GetCell(1).NumericCellValue.ToString();
                        }
                        else
                        {
                            tempItem.nodeID = "";
                        }
                    }
                    else
                    {
                        tempItem.nodeID = "";
                    }
                    if (sheet.GetRow(i).GetCell(2) != null)
                    {
                        if (sheet.GetRow(i).GetCell(2).CellType == NPOI.SS.UserModel.CellType.String)
                        {
                            tempItem.nodeName = sheet.GetRow(i).GetCell(2).StringCellValue;
                        }
                        else if (sheet.GetRow(i).GetCell(2).CellType == NPOI.SS.UserModel.CellType.Numeric)
                        {
                            tempItem.nodeName = sheet.GetRow(i).GetCell(2).NumericCellValue.ToString();
                        }
                        else
                        {
                            tempItem.nodeName = "";
                        }
                    }
                    else
                    {
                        tempItem.nodeName = "";
                    }

                    if (sheet.GetRow(i).GetCell(3) != null)
                    {
                        if (sheet.GetRow(i).GetCell(3).CellType == NPOI.SS.UserModel.CellType.String)
                        {
                            tempItem.nodeValue = sheet.GetRow(i).GetCell(3).StringCellValue;
                        }
                        else if (sheet.GetRow(i).GetCell(3).CellType == NPOI.SS.UserModel.CellType.Numeric)
                        {
                            tempItem.nodeValue = sheet.GetRow(i).GetCell(3).NumericCellValue.ToString();
                        }
                        else
                        {
                            tempItem.nodeValue = "";
                        }
                    }
                    else
                    {
                        tempItem.nodeValue = "";
                    }
                }
                dataDictionaryList.Add(tempItem);
            }
            // Serializes the workbook to memory first and then overwrites the source .xls in one
            // WriteAllBytes call.
            var ms = new MemoryStream();
            groupsWorkbook.Write(ms);
            System.IO.File.WriteAllBytes(path, ms.ToArray());
            return true;
        }

        /// <summary>
        /// Reports in a BaseResult whether the uploaded multipart body holds a file that opens as
        /// an .xls workbook.
        /// </summary>
        public BaseResult ImportDataDictionary(Stream requestStream)
        {
            BaseResult result = new BaseResult();
            HttpMultipartParser parser;
            try
            {
                // A parse failure and an empty upload return early with different messages, so the
                // workbook step only runs on a non-trivial file.
                parser = new HttpMultipartParser(requestStream, "photo-path");
                // Fewer than 10 bytes is treated as no file chosen, so for example a 0-byte upload
                // gives the "请选择上传文件" message.
                if (parser.FileContents.Length < 10)
                {
                    result.success = false;
                    result.message = "请选择上传文件";
                    return result;
                }
            }
            catch (Exception ex)
            {
                result.success = false;
                result.message = "解析上传文件时遇到错误:" + ex.Message;
                return result;
            }

            // Kept in a separate try so that workbook errors carry their own message prefix, apart
            // from the multipart parse errors.
            try
            {
                // Opening the bytes as HSSF and reading sheet 0 checks that the upload is a
                // readable .xls with at least one sheet.
                HSSFWorkbook groupsWorkbook = new HSSFWorkbook(new MemoryStream(parser.FileContents));
                HSSFSheet groupsSheet = (HSSFSheet)groupsWorkbook.GetSheetAt(0);
            }
            catch (Exception ex)
            {
                result.success = false;
                result.message = "提取数据字典信息时遇到错误:" + ex.Message;
                return result;
            }

            result.success = true;
            return result;
        }

        /// <summary>
        /// Writes a fixed text file under CityTemp\&lt;SolutionName&gt;\NoticeExport\ and returns
        /// its name and subfolder, not its full path.
        /// </summary>
        public NoticeExportResult DownloadFile()
        {
            NoticeExportResult result = new NoticeExportResult();
            string fileServerPath = AppHome.CityTemp + "\\" + AppConfigXml.SolutionName + "\\NoticeExport\\";
            string fileName = "示例下载文件.txt";
            // Creates the folder on first use, and CreateDirectory also makes any missing parent
            // folders.
            if (!Directory.Exists(fileServerPath))
            {
                Directory.CreateDirectory(fileServerPath);
            }
            // An existing file of the same name is overwritten, so repeated calls leave one file
            // with the same content.
            System.IO.File.WriteAllText(fileServerPath + fileName, "内容", System.Text.Encoding.UTF8);
            result.fileName = fileName;
            result.subFolder = "NoticeExport";
            // message is left unset, so it serializes as null on success.
            result.success = true;
            return result;
        }

        /// <summary>
        /// Handles identify only for point geometries and returns null for any other geometryType,
        /// so no response body is written in that case.
        /// </summary>
        public Message Identify(
            string mapServerName,
            string f,
            string geometry,
            string geometryType,
            int sr,
            string layerDefs,
            string time,
            string layerTimeOptions,
            string layers,
            int tolerance,
            string mapExtent,
            string imageDisplay,
            string returnGeometry,
            string dynamicLayers,
            string returnZ,
            string returnM,
            string gdbVersion,
            string callback
            )
        {
            if (geometryType == "civGeometryPoint" || geometryType == "esriGeometryPoint")
            {
                // Checks the JSONP callback before calling the map server, because the callback
                // name is pasted straight into the response text.
                if (!string.IsNullOrEmpty(callback) && !IsValidCallbackName(callback))
                {
                    return WebOperationContext.Current.CreateTextResponse(Utils.ToJSONFault("callback 参数无效"), "application/json; charset=utf-8");
                }

                // The client is built from the map server name and the caller's IP.
                Lawer.GISServerK9.QueryOperClient client = new Lawer.GISServerK9.QueryOperClient(mapServerName, ClientInfo.GetClientIP());

                string layerID = layers;
                // Keeps only the text after the first colon, so "visible:3" becomes "3" and
                // "all:1,2" becomes "1,2", while "5" stays "5".
                int index = layers.IndexOf(":");
                if (index != -1)
                {
                    layerID = layers.Substring(index + 1);
                }

                DataTypes.MapPoint mapPoint = DataTypes.MapPoint.fromJSON(geometry);
                // 如果 imageDisplay="815,512,96" (宽,高,dpi) mapExtent="117.549924,33.5671103333333,118.667220666667,34.4828896666667" (minx,miny,maxx,maxy)
                // 比例尺等于 733.333421561937 = (mapExtent[2]-mapExtent[0]) / (imageDisplay[0] / imageDisplay[2])
                // 下面按宽度计算 1 = (mapExtent[2]-mapExtent[0]) * screenResolution / imageDisplay[0]
                // screenResolution = imageDisplay[0] / (mapExtent[2]-mapExtent[0])
                // 考虑到按高度计算时可能会出现误差，手机版一般根据宽度计算，MapServer 中的方法可参考
                string[] mapExtentArray = mapExtent.Split(',');
                double width = double.Parse(mapExtentArray[2]) - double.Parse(mapExtentArray[0]);
                double screenResolution = double.Parse(imageDisplay.Split(',')[0]) / width;

                DataTypes.IdentifyResult identifyResult = null;
                // Only GISServerException is turned into a JSON fault here; any other exception
                // type propagates to WCF.
                try
                {
                    identifyResult = client.PntQuerOpr(mapServerName, mapPoint.x, mapPoint.y, layerID, screenResolution);
                }
                catch (Lawer.GISServerK9.supportClasses.GISServerException ex)
                {
                    string faultReason = ex.Message;
                    // A message that starts with "ErrQueryNoEle" means nothing was hit and is
                    // replaced by a readable Chinese message, while other messages are passed
                    // through unchanged.
                    if (faultReason.StartsWith("ErrQueryNoEle"))
                    {
                        faultReason = "未选中设备实体";
                    }
                    return WebOperationContext.Current.CreateTextResponse(Utils.ToJSONFault(faultReason), "application/json; charset=utf-8");
                }

                // A null result returns an empty results array instead of a fault, so clients can
                // treat it as no match.
                if (identifyResult == null)
                {
                    return WebOperationContext.Current.CreateTextResponse("{\"results\":[]}", "application/json; charset=utf-8");
                }

                string responseData = Newtonsoft.Json.JsonConvert.SerializeObject(identifyResult);
                if (string.IsNullOrEmpty(callback))
                {
                    responseData = "{\"results\":[" + responseData + "]}";
                }
                else
                {
                    responseData = "/**/" + callback + "({\"results\":[" + responseData + "]});";
                }

                return WebOperationContext.Current.CreateTextResponse(
                    responseData,
                    "application/json; charset=utf-8");
            }
            return null;
        }

        /// <summary>
        /// Accepts dotted identifier paths such as "app.handlers.onIdentify" and "$cb_1", and
        /// rejects names with spaces, brackets, hyphens or a leading digit, for example "a-b" or
        /// "1cb".
        /// </summary>
        private static readonly Regex CallbackNamePattern = new Regex(@"^[A-Za-z_$][\w$]*(\.[A-Za-z_$][\w$]*)*$", RegexOptions.CultureInvariant);

        /// <summary>
        /// Names longer than 256 characters fail without running the regex, because the length
        /// check short-circuits.
        /// </summary>
        private static bool IsValidCallbackName(string callback)
        {
            return callback.Length <= 256 && CallbackNamePattern.IsMatch(callback);
        }

        /// <summary>
        /// Logs one "operation" entry and one "error" entry under the same method and module names,
        /// each with the caller's IP.
        /// </summary>
        public bool LogSample()
        {
            CityServer.LogManager.Logger.Append("LogSample", "CityServer.Sample", 0, "operation", "写入日志内容", ClientInfo.GetClientIP());
            CityServer.LogManager.Logger.Append("LogSample", "CityServer.Sample", 0, "error", "写入错误内容", ClientInfo.GetClientIP());
            return true;
        }
    }
    public class Student
    {
        public string studentName;
        public string studentNo;
        public int age;
    }
    /// <summary>
    /// The constructor sets every string to "" and every int to 0, except direction, which starts
    /// at 1, and it creates an empty FlowMessages list. ActiveLimit is not set, so it starts at 0.
    /// </summary>
    public class CaseInfo
    {
        public CaseInfo()
        {
            this.userID = "";
            this.userTrueName = "";
            this.stepID = 0;
            this.CaseNO = "";
            this.flowName = "";
            this.flowID = 0;
            this.activeID = 0;
            this.activeName = "";
            this.nextActiveID = "";
            this.nextActiveName = "";
            this.undertakeman = "";
            this.opinion = "";
            this.direction = 1;
            this.caseName = "";
            this.projectID ="";
            this.IsOver = 0;
            this.FilterDefaultDepart = "";
            this.FilterDefaultRole = "";
            this.FilterTopDepart = "";
            this.ShowScdDispatchMan = 0;
            this.HasHideDepart = 0;
            this.FlowMessages = new List<ProjectMessageInfo>();
        }
        public string projectID { get; set; }
        public string userID { get; set; }
        public string userTrueName { get; set; }
        public int stepID { get; set; }
        public string CaseNO { get; set; }
        public string flowName { get; set; }
        public int flowID { get; set; }
        public int activeID { get; set; }
        public string activeName { get; set; }
        public string nextActiveID { get; set; }
        public string nextActiveName { get; set; }
        public string undertakeman { get; set; }
        public string opinion { get; set; }
        public int direction { get; set; }
        public string caseName { get; set; }
        public int IsOver { get; set; }
        public string FilterTopDepart { get; set; }
        public int ShowScdDispatchMan { get; set; }
        public string FilterDefaultDepart { get; set; }
        public string FilterDefaultRole { get; set; }
        public int HasHideDepart { get; set; }
        public List<ProjectMessageInfo> FlowMessages { get; set; }
        public double ActiveLimit { get; set; }
    }
    /// <summary>
    /// Every property is a plain auto-property with no checks, and all except ID are strings,
    /// including SENDERTIME and ISSENDED.
    /// </summary>
    public class ProjectMessageInfo
    {
        public ProjectMessageInfo()
        {
        }
        public int ID { get; set; }
        public string ProjectID { get; set; }
        public string TYPE { get; set; }
        public string CONTENT { get; set; }
        public string SENDER { get; set; }
        public string SENDERID { get; set; }
        public string SENDERTIME { get; set; }
        public string RECEIVEMAN { get; set; }
        public string RECEIVEMANID { get; set; }
        public string RECEIVEPHONENUMBER { get; set; }
        public string FEEDBACK { get; set; }
        public string FEEDBACK_CODE { get; set; }
        public string ISSENDED { get; set; }
        public string REMARK { get; set; }
        public string CASENO { get; set; }
        public string URL { get; set; }
        public string MessageType { get; set; }
    }

    /// <summary>
    /// The constructor creates itemList and attributes, so code that adds to them, including
    /// collection initializers, never finds them null.
    /// </summary>
    public class JsonSampleClass
    {
        public string objName;
        public int objCount;
        public double objLength;
        public bool objValid;
        public List<JsonSampleItem> itemList;
        public Dictionary<string, string> attributes;
        public JsonSampleClass()
        {
            this.itemList = new List<JsonSampleItem>();
            this.attributes = new Dictionary<string, string>();
        }
    }
    public class JsonSampleItem
    {
        public string itemName;
        public JsonSampleItem(string itemName)
        {
            this.itemName = itemName;
        }
    }

    /// <summary>
    /// ExcelOperation fills only nodeLevel, nodeID, nodeName and nodeValue, so ID0, parentID and
    /// orderID stay null there.
    /// </summary>
    public class DataDictionaryGetListItem
    {
        public string ID0;
        public string nodeLevel;
        public string nodeID;
        public string nodeName;
        public string nodeValue;
        public string parentID;
        public string orderID;
    }
    public class BaseResult
    {
        public bool success;
        /// <summary>
        /// message starts as "" so a success result serializes an empty string instead of null.
        /// </summary>
        public string message = "";
    }
    /// <summary>
    /// Unlike BaseResult, message has no default, so it is null unless set.
    /// </summary>
    public class NoticeExportResult
    {
        public bool success;
        public string message;
        public string fileName;
        public string subFolder;
    }
    /// <summary>
    /// Forwards to DBTool.GetClientIP, the source of the IP used by the identify client and the log
    /// entries.
    /// </summary>
    public class ClientInfo
    {
        public static string GetClientIP()
        {
            return DBTool.GetClientIP();
        }
    }
}
