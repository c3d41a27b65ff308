/*
 * Serves map marks (标注) and provides the JSON, SQL, form and file helpers they use. Marks are kept
 * in two places. The first and "3" operations use table WebMapMarkTBL in the main database, while
 * the "2" operations keep one JSON text file per gonghao under the configuration centre, guarded
 * by one static lock. Each Post form parses the URL-encoded body and hands its fields to the GET
 * form of the same name. Listing runs every mark through the same gonghao, keyword, station,
 * visibility and area filters whatever the storage, and the export operations turn the selected
 * marks into an .xls workbook.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Data;
using System.Data.SqlClient;
using System.IO;
using System.Linq;
using System.ServiceModel;
using System.ServiceModel.Activation;
using System.ServiceModel.Channels;
using System.ServiceModel.Web;
using System.Text;
using System.Web;
using CityServer.Common.supportClasses;
using CityServer.Lawer;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace CityServer.Common
{
    /// <summary>
    /// The common service (rest/services/common.svc). Its jobs keep their data in the main
    /// database, the monitoring database (connection "scada") and files under the configuration
    /// centre and CityTemp; the outside web APIs the sync jobs read are named by settings.
    /// A Message answer is JSON: the data itself, {"success":true,"message":...} after a change,
    /// or the services' fault body {"error":{"message":...}} when the request is refused.
    /// The POST forms take the same fields as the GET forms, URL-encoded in the body.
    /// </summary>
    [ServiceBehavior(ConcurrencyMode = ConcurrencyMode.Multiple, MaxItemsInObjectGraph = 65536000)]
    [AspNetCompatibilityRequirements(RequirementsMode = AspNetCompatibilityRequirementsMode.Allowed)]
    public partial class REST : IREST
    {
        #region 公共方法

        /// <summary>
        /// Serializes with Json.NET and wraps the text as a response of the current WCF web
        /// operation, so it only works while a request is being served.
        /// </summary>
        private static Message Json(object result)
        {
            return WebOperationContext.Current.CreateTextResponse(JsonConvert.SerializeObject(result), "application/json; charset=utf-8");
        }

        /// <summary>
        /// The body comes from Utils.ToJSONFault, so a refused request gets the services' fault
        /// shape instead of the success shape.
        /// </summary>
        private static Message Fault(string message)
        {
            return WebOperationContext.Current.CreateTextResponse(Utils.ToJSONFault(message), "application/json; charset=utf-8");
        }

        /// <summary>
        /// data is added only when non-null: Success("删除成功") gives
        /// {"success":true,"message":"删除成功"}, while Success("添加成功", 8) also carries "data":8; a
        /// boxed 0 is non-null and is included too.
        /// </summary>
        private static Message Success(string message, object data = null)
        {
            return Json(data == null ? (object)new { success = true, message = message } : new { success = true, message = message, data = data });
        }

        /// <summary>
        /// Builds a Status with code "0001" and the given message.
        /// </summary>
        private static Status Failed(string errMsg)
        {
            return new Status("0001", errMsg);
        }

        //post 的数据 为url方式格式化的数据
        private static NameValueCollection ReadForm(Stream requestStream)
        {
            // ParseQueryString already URL-decodes the fields; a field absent from the body reads
            // as null, which the handlers treat as missing.
            using (var sr = new StreamReader(requestStream, Encoding.UTF8))
            {
                return HttpUtility.ParseQueryString(sr.ReadToEnd());
            }
        }

        /// <summary>
        /// A null value becomes DBNull.Value, so the column receives SQL NULL.
        /// </summary>
        private static SqlParameter P(string name, object value)
        {
            return new SqlParameter(name, value ?? DBNull.Value);
        }

        /// <summary>
        /// 主库查询；出错抛出异常
        /// </summary>
        private static DataTable Query(string sql, params SqlParameter[] parameters)
        {
            string err;
            // DataBaseHelper reports failure through the out string instead of throwing;
            // converting a non-empty err into an exception lets every caller use the returned
            // table without checking.
            DataTable dt = DataBaseHelper.ExecuteDataTable(sql, parameters, out err);
            if (!string.IsNullOrEmpty(err))
            {
                throw new Exception(err);
            }
            return dt;
        }

        /// <summary>
        /// 主库执行；出错抛出异常
        /// </summary>
        private static int Execute(string sql, params SqlParameter[] parameters)
        {
            string err;
            // Same error handling as Query; the affected-row count is what RemoveMapMark and
            // RemoveMapMark3 use to tell a missing mark from a deleted one.
            int rows = DataBaseHelper.ExecuteNonQuery(sql, parameters, out err);
            if (!string.IsNullOrEmpty(err))
            {
                throw new Exception(err);
            }
            return rows;
        }

        /// <summary>
        /// 插入一行并返回其标识
        /// </summary>
        private static int Insert(string sql, params SqlParameter[] parameters)
        {
            // SCOPE_IDENTITY in the same batch returns the identity made by this insert; with no
            // row the method returns 0.
            DataTable dt = Query(sql + ";select SCOPE_IDENTITY()", parameters);
            return dt.Rows.Count == 0 ? 0 : DBTool.ToInt(dt.Rows[0][0]);
        }

        private static int? ToId(string id)
        {
            int value;
            // "12" gives 12; null, "" or "abc" give null, which callers answer with an invalid-ID
            // fault.
            return int.TryParse(id, out value) ? (int?)value : null;
        }

        private static List<int> ToIds(string ids)
        {
            var result = new List<int>();
            // Example: "3, 5,,7" gives [3,5,7], since empty entries are dropped and entries are
            // trimmed; null or "" gives an empty list.
            foreach (string id in (ids ?? "").Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries))
            {
                int value;
                if (!int.TryParse(id.Trim(), out value))
                {
                    // One entry that is not a number rejects the whole list, so null and an empty
                    // list mean different things.
                    return null;
                }
                result.Add(value);
            }
            return result;
        }

        private static DateTime FromMilliseconds1970(double milliseconds)
        {
            // Milliseconds since 1970-01-01 UTC, shown in the server's local zone; used to print
            // createTime in the workbook.
            return new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc).AddMilliseconds(milliseconds).ToLocalTime();
        }

        /// <summary>
        /// “in (@name0,@name1...)” for the values, their parameters added to the list
        /// </summary>
        private static string InList<T>(string name, IEnumerable<T> values, List<SqlParameter> parameters)
        {
            var names = new List<string>();
            foreach (T value in values)
            {
                // Names are numbered by position: name "@id" with values [4,9] adds @id0=4 and
                // @id1=9 and returns " in (@id0,@id1)". With no values it returns " in (null)",
                // which matches no row because a comparison with NULL is never true.
                names.Add(name + names.Count);
                parameters.Add(P(names[names.Count - 1], value));
            }
            return " in (" + (names.Count == 0 ? "null" : string.Join(",", names)) + ")";
        }

        private static string Now()
        {
            // Server local time as text, in 24-hour form.
            return DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");
        }

        /// <summary>
        /// 文本可作JSON的原样输出，否则作字符串
        /// </summary>
        private static JToken ToJson(string text)
        {
            // Blank text gives null, which the mark JSON carries as a null geometry.
            if (string.IsNullOrWhiteSpace(text))
            {
                return null;
            }
            try
            {
                // Example: "{\"x\":1,\"y\":2}" becomes a JSON object, so the geometry is embedded
                // as JSON and not as quoted text.
                return JToken.Parse(text);
            }
            catch (JsonException)
            {
                // Text that does not parse is kept as a plain string, so a stored geometry is
                // never lost; InRange never matches such a string.
                return text;
            }
        }

        /// <summary>
        /// CityTemp\方案名\子目录\
        /// </summary>
        private static string TempFolder(string subFolder)
        {
            // The folder is created on every call, and CreateDirectory does nothing when it
            // already exists.
            string folder = AppHome.CityTemp + "\\" + AppConfigXml.SolutionName + "\\" + subFolder + "\\";
            Directory.CreateDirectory(folder);
            return folder;
        }

        /// <summary>
        /// 读完上传的内容写入文件
        /// </summary>
        private static long SaveStream(Stream stream, string file)
        {
            // The parent directory is created first so that a new subfolder does not make
            // File.Create fail; the returned value is the number of bytes written.
            Directory.CreateDirectory(Path.GetDirectoryName(file));
            using (FileStream fs = File.Create(file))
            {
                stream.CopyTo(fs);
                return fs.Length;
            }
        }

        /// <summary>
        /// 一个文件作为附件下载
        /// </summary>
        private static Stream Download(byte[] data, string fileName, string contentType)
        {
            // The headers must be set before the stream is returned, because WCF sends them with
            // the body.
            OutgoingWebResponseContext response = WebOperationContext.Current.OutgoingResponse;
            response.ContentType = contentType;
            // The file name is URL-encoded as UTF-8 so a Chinese name such as 地图标注.xls survives
            // the header.
            response.Headers.Add("Content-Disposition", "attachment;filename=" + HttpUtility.UrlEncode(fileName, Encoding.UTF8));
            return new MemoryStream(data);
        }

        #endregion

        #region 地图标注

        /// <summary>
        /// 地图标注表（主库）：标注名称、几何、几何类型、工号、创建时间（1970年起的毫秒数）、站点、符号、权限
        /// </summary>
        private const string MarkColumns = "t1.id, t1.markName, t1.geometry, t1.geometryType, t1.gonghao, t1.ctreateTime, t1.站点, t1.symbol, t1.permission";

        /// <summary>
        /// Marks with this permission are visible to every user in SelectMarks and
        /// GetAllMapMarkToLocal.
        /// </summary>
        private const string PublicPermission = "公有";

        /// <summary>
        /// Gives database rows the same shape as marks kept in files, so SelectMarks, FilterByRange
        /// and MarkWorkbook work on both kinds.
        /// </summary>
        private static JObject MarkToJson(DataRow row)
        {
            var mark = new JObject();
            mark["id"] = DBTool.ToInt(row["id"]);
            mark["name"] = DBTool.ToString(row["markName"]);
            mark["geometryType"] = DBTool.ToString(row["geometryType"]);
            mark["geometry"] = ToJson(DBTool.ToString(row["geometry"]));
            mark["gonghao"] = DBTool.ToString(row["gonghao"]);
            // author is filled only when the query joined FLOW_USERS and so brought back a 名称
            // column; otherwise it is "".
            mark["author"] = row.Table.Columns.Contains("名称") ? DBTool.ToString(row["名称"]) : "";
            mark["createTime"] = DBTool.ToDouble(row["ctreateTime"]);
            mark["station"] = DBTool.ToString(row["站点"]);
            mark["symbol"] = DBTool.ToString(row["symbol"]);
            mark["permission"] = DBTool.ToString(row["permission"]);
            return mark;
        }

        /// <summary>
        /// 查询范围：civGeometryEnvelope 的范围转为多边形，其他的应为带 rings 的多边形
        /// </summary>
        private static string ToRings(string geometry, string geometryType)
        {
            // Example: an envelope with xmin 0, ymin 0, xmax 10, ymax 5 becomes
            // {"rings":[[[0,0],[10,0],[10,5],[0,5]]]}, corners in that order.
            if (geometryType == "civGeometryEnvelope")
            {
                JObject ext = JObject.Parse(geometry);
                double xmin = (double)ext["xmin"], ymin = (double)ext["ymin"], xmax = (double)ext["xmax"], ymax = (double)ext["ymax"];
                return "{\"rings\":[[[" + xmin + "," + ymin + "],[" + xmax + "," + ymin + "],[" + xmax + "," + ymax + "],[" + xmin + "," + ymax + "]]]}";
            }
            // Any other type is passed on unchanged and must already be a polygon with rings, as
            // RangeTools.IsPtInPoly reads it.
            return geometry;
        }

        /// <summary>
        /// 标注是否落在范围内：点在其中，或线、面的某个顶点在其中
        /// </summary>
        private static bool InRange(JToken markGeometry, string markGeometryType, string rings)
        {
            // A null geometry, or one ToJson kept as a plain string, never falls inside a range.
            if (markGeometry == null || markGeometry.Type != JTokenType.Object)
            {
                return false;
            }
            IEnumerable<JToken> points;
            switch (markGeometryType)
            {
                case "civGeometryPoint":
                    // A point needs numeric x and y; the casts throw if either is missing.
                    return RangeTools.IsPtInPoly(rings, (double)markGeometry["x"], (double)markGeometry["y"]);
                case "civGeometryPolyline":
                    // Each path is an array of [x,y] pairs, and SelectMany flattens all paths into
                    // one list of vertices; a mark with no paths yields no vertices.
                    points = markGeometry["paths"] == null ? Enumerable.Empty<JToken>() : markGeometry["paths"].SelectMany(p => p);
                    break;
                case "civGeometryPolygon":
                    points = markGeometry["rings"] == null ? Enumerable.Empty<JToken>() : markGeometry["rings"].SelectMany(p => p);
                    break;
                default:
                    return false;
            }
            // Any stops at the first vertex found inside the range; a mark with no vertices is
            // excluded.
            return points.Any(p => RangeTools.IsPtInPoly(rings, (double)p[0], (double)p[1]));
        }

        /// <summary>
        /// 范围过滤后的标注（没有范围则全部）
        /// </summary>
        private static List<JObject> FilterByRange(IEnumerable<JObject> marks, string geometry, string geometryType)
        {
            // The range applies only when both the geometry and its type are given.
            if (string.IsNullOrWhiteSpace(geometry) || string.IsNullOrWhiteSpace(geometryType))
            {
                return marks.ToList();
            }
            // The range is converted once, not once for each mark.
            string rings = ToRings(geometry, geometryType);
            return marks.Where(m => InRange(m["geometry"], (string)m["geometryType"], rings)).ToList();
        }

        public string AddMapMark(string gonghao, string markName, string geometry, string geometryType)
        {
            if (string.IsNullOrEmpty(gonghao) || string.IsNullOrEmpty(markName))
            {
                // The check runs on the raw values before decoding.
                return "添加失败，信息不完整";
            }
            //中文转码
            gonghao = HttpUtility.UrlDecode(gonghao);
            markName = HttpUtility.UrlDecode(markName);
            // Names must be unique per gonghao only, so two users can each have a mark with the
            // same name.
            if (Query("select id from WebMapMarkTBL where gonghao = @gonghao and markName = @markName", P("@gonghao", gonghao), P("@markName", markName)).Rows.Count > 0)
            {
                return "添加失败，标注名称已存在";
            }
            // createTime is stored as whole milliseconds since 1970; station, symbol and
            // permission are not written by this form.
            Execute("insert into WebMapMarkTBL(markName, geometry, geometryType, gonghao, ctreateTime) values (@markName,@geometry,@geometryType,@gonghao,@ctreateTime)",
                P("@markName", markName), P("@geometry", geometry ?? ""), P("@geometryType", geometryType ?? ""), P("@gonghao", gonghao), P("@ctreateTime", (long)Utils.ToMilliseconds1970(DateTime.Now)));
            // This older form answers with plain text, not a JSON Message.
            return "添加成功";
        }

        public string AddMapMarkPost(Stream requestStream)
        {
            NameValueCollection form = ReadForm(requestStream);
            // The form fields were decoded by ReadForm, and AddMapMark decodes them once more.
            return AddMapMark(form["gonghao"], form["markName"], form["geometry"], form["geometryType"]);
        }

        public Message GetMapMarkList(string gonghao)
        {
            if (string.IsNullOrEmpty(gonghao))
            {
                return Fault("工号不能为空");
            }
            // All marks of one gonghao, in id order; author stays "" because FLOW_USERS is not
            // joined.
            DataTable dt = Query("select " + MarkColumns + " from WebMapMarkTBL t1 where t1.gonghao = @gonghao order by t1.id", P("@gonghao", HttpUtility.UrlDecode(gonghao)));
            return Json(dt.Rows.Cast<DataRow>().Select(MarkToJson));
        }

        public Message GetMapMarkListPost(Stream requestStream)
        {
            // The gonghao field is read from the URL-encoded body and handed to the GET form.
            return GetMapMarkList(ReadForm(requestStream)["gonghao"]);
        }

        public string RemoveMapMark(string gonghao, string markName)
        {
            if (string.IsNullOrEmpty(gonghao) || string.IsNullOrEmpty(markName))
            {
                return "删除失败，信息不完整";
            }
            // Every row with this gonghao and name is removed; any positive count is reported as a
            // success.
            int rows = Execute("delete from WebMapMarkTBL where gonghao = @gonghao and markName = @markName",
                P("@gonghao", HttpUtility.UrlDecode(gonghao)), P("@markName", HttpUtility.UrlDecode(markName)));
            return rows > 0 ? "删除成功" : "删除失败，标注不存在";
        }

        public string RemoveMapMarkPost(Stream requestStream)
        {
            NameValueCollection form = ReadForm(requestStream);
            // The form's gonghao and markName are handed to RemoveMapMark unchanged.
            return RemoveMapMark(form["gonghao"], form["markName"]);
        }

        #region 标注存到服务器文本文件中

        /// <summary>
        /// One lock for all mark files, so a read cannot see a half-written file and two
        /// read-modify-write operations on the files cannot interleave within this process.
        /// </summary>
        private static readonly object markFileLock = new object();

        /// <summary>
        /// 标注文件所在目录：配置中心\方案名\MapMark\，每个工号一个文件（工号.txt，标注的JSON数组）
        /// </summary>
        private static string MarkFolder
        {
            get
            {
                // The folder is created on each access, so the first read of an empty install
                // finds it empty instead of failing.
                string folder = AppHome.ConfigCenter + "\\" + AppConfigXml.SolutionName + "\\MapMark\\";
                Directory.CreateDirectory(folder);
                return folder;
            }
        }

        /// <summary>
        /// Each key is the file name without .txt, which is the gonghao.
        /// </summary>
        private static Dictionary<string, List<JObject>> ReadMarkFiles()
        {
            var files = new Dictionary<string, List<JObject>>();
            // Files are read in ordinal name order; a file that is not a JSON array of objects
            // makes the read throw.
            foreach (string file in Directory.GetFiles(MarkFolder, "*.txt").OrderBy(f => f, StringComparer.Ordinal))
            {
                files[Path.GetFileNameWithoutExtension(file)] = JArray.Parse(File.ReadAllText(file, Encoding.UTF8)).Cast<JObject>().ToList();
            }
            return files;
        }

        private static void WriteMarkFile(string gonghao, List<JObject> marks)
        {
            // The whole list is rewritten each time; the file is named after the gonghao.
            File.WriteAllText(MarkFolder + gonghao + ".txt", new JArray(marks).ToString(Formatting.None), Encoding.UTF8);
        }

        /// <summary>
        /// 工号作文件名，不能含路径字符
        /// </summary>
        private static bool IsFileName(string name)
        {
            // Rejects separators and other invalid file-name characters, as well as "." and "..",
            // so "a\b" is refused and the file always stays in MarkFolder.
            return !string.IsNullOrEmpty(name) && name.IndexOfAny(Path.GetInvalidFileNameChars()) < 0 && name != "." && name != "..";
        }

        public Message AddMapMark2(string gonghao, string markName, string station, string geometry, string geometryType, string symbol, string permission)
        {
            if (string.IsNullOrEmpty(gonghao) || string.IsNullOrEmpty(markName))
            {
                return Fault("添加失败，信息不完整");
            }
            // Decoding comes before IsFileName, so an encoded separator is checked in its decoded
            // form.
            gonghao = HttpUtility.UrlDecode(gonghao);
            markName = HttpUtility.UrlDecode(markName);
            if (!IsFileName(gonghao))
            {
                return Fault("添加失败，工号无效");
            }
            lock (markFileLock)
            {
                Dictionary<string, List<JObject>> files = ReadMarkFiles();
                // Ids are unique across all users' files: with marks numbered 3 and 7 the new id
                // is 8, and with no marks at all it is 1. Reading and writing under the lock keeps
                // two adds from taking the same id.
                int id = files.Values.SelectMany(m => m).Select(m => (int)m["id"]).DefaultIfEmpty(0).Max() + 1;
                List<JObject> marks;
                // A gonghao with no file yet starts an empty list; WriteMarkFile then creates the
                // file.
                if (!files.TryGetValue(gonghao, out marks))
                {
                    marks = new List<JObject>();
                }
                var mark = new JObject();
                mark["id"] = id;
                mark["name"] = markName;
                mark["geometryType"] = geometryType ?? "";
                // The geometry is stored as parsed JSON so that InRange can read its coordinates.
                mark["geometry"] = ToJson(geometry);
                mark["gonghao"] = gonghao;
                // createTime is kept as a double, the number that MarkWorkbook turns back into a
                // date.
                mark["createTime"] = Utils.ToMilliseconds1970(DateTime.Now);
                mark["station"] = station ?? "";
                mark["symbol"] = symbol ?? "";
                mark["permission"] = permission ?? "";
                marks.Add(mark);
                WriteMarkFile(gonghao, marks);
                // The new id is returned in data, so the caller can later remove the mark with
                // RemoveMapMark2.
                return Success("添加成功", id);
            }
        }

        public Message AddMapMark2Post(Stream requestStream)
        {
            NameValueCollection form = ReadForm(requestStream);
            // Every field is taken from the body and handed to AddMapMark2.
            return AddMapMark2(form["gonghao"], form["markName"], form["station"], form["geometry"], form["geometryType"], form["symbol"], form["permission"]);
        }

        /// <summary>
        /// 按条件筛选标注：工号、名称关键字、站点；当前用户看得到公有的和自己的（admin 全部）；范围
        /// </summary>
        private static List<JObject> SelectMarks(IEnumerable<JObject> marks, string gonghao, string keyWords, string station, string currentUser, string geometry, string geometryType)
        {
            // Blank values are left as they are, and only non-empty ones are decoded; station is
            // compared without decoding.
            gonghao = string.IsNullOrEmpty(gonghao) ? gonghao : HttpUtility.UrlDecode(gonghao);
            keyWords = string.IsNullOrEmpty(keyWords) ? keyWords : HttpUtility.UrlDecode(keyWords);
            // A blank filter is skipped. The keyword must appear as an exact, case-sensitive
            // substring of the name. A blank currentUser puts no limit on visibility, "admin" sees
            // every mark, and any other user sees public marks and their own.
            var selected = marks.Where(m =>
                (string.IsNullOrWhiteSpace(gonghao) || (string)m["gonghao"] == gonghao)
                && (string.IsNullOrWhiteSpace(keyWords) || ((string)m["name"] ?? "").Contains(keyWords))
                && (string.IsNullOrWhiteSpace(station) || (string)m["station"] == station)
                && (string.IsNullOrWhiteSpace(currentUser) || currentUser == "admin" || (string)m["permission"] == PublicPermission || (string)m["gonghao"] == currentUser));
            // The area filter runs last, on marks that already passed the other filters.
            return FilterByRange(selected, geometry, geometryType);
        }

        public Message GetMapMarkList2(string gonghao, string keyWords, string station, string currentUser, string geometry, string geometryType)
        {
            lock (markFileLock)
            {
                // Files are read under the lock so that a concurrent add or remove is not seen
                // half-written.
                return Json(SelectMarks(ReadMarkFiles().Values.SelectMany(m => m), gonghao, keyWords, station, currentUser, geometry, geometryType));
            }
        }

        public Message GetMapMarkList2Post(Stream requestStream)
        {
            NameValueCollection form = ReadForm(requestStream);
            // The form fields are handed to GetMapMarkList2 in the same order.
            return GetMapMarkList2(form["gonghao"], form["keyWords"], form["station"], form["currentUser"], form["geometry"], form["geometryType"]);
        }

        public ExportResultExcel GetMapMarkListExport(string gonghao, string keyWords, string station, string currentUser, string geometry, string geometryType)
        {
            var result = new ExportResultExcel();
            List<JObject> marks;
            lock (markFileLock)
            {
                // Only reading the files happens under the lock; building and writing the workbook
                // happens outside it.
                marks = SelectMarks(ReadMarkFiles().Values.SelectMany(m => m), gonghao, keyWords, station, currentUser, geometry, geometryType);
            }
            // With nothing selected, success stays false and no file is written.
            if (marks.Count == 0)
            {
                result.message = "没有可导出的标注";
                return result;
            }
            result.subFolder = "MapMarkExport";
            // The timestamp, down to milliseconds, keeps export files distinct, e.g.
            // 地图标注20240101120000123.xls.
            result.fileName = "地图标注" + DateTime.Now.ToString("yyyyMMddHHmmssfff") + ".xls";
            // The file lands in CityTemp\<solution>\MapMarkExport\, the folder named by subFolder,
            // which is where the caller is told to find it.
            File.WriteAllBytes(TempFolder(result.subFolder) + result.fileName, MarkWorkbook(marks));
            result.success = true;
            result.message = "导出成功";
            return result;
        }

        /// <summary>
        /// Column order must match the arrays built in MarkWorkbook.
        /// </summary>
        private static readonly string[] MarkHeaders = { "名称", "站点", "类型", "工号", "创建时间", "权限" };

        /// <summary>
        /// 标注列表写成 .xls
        /// </summary>
        private static byte[] MarkWorkbook(IEnumerable<JObject> marks)
        {
            // One array per mark in MarkHeaders order; createTime is printed as local time, and a
            // mark without createTime makes the cast throw.
            var rows = marks.Select(m => new[]
            {
                (string)m["name"], (string)m["station"], (string)m["geometryType"], (string)m["gonghao"],
                FromMilliseconds1970((double)m["createTime"]).ToString("yyyy-MM-dd HH:mm:ss"), (string)m["permission"]
            });
            return ExcelTools.Workbook("地图标注", MarkHeaders, rows);
        }

        public Message RemoveMapMark2(string id)
        {
            // A non-numeric or missing id is refused before any file is read.
            int? markId = ToId(id);
            if (markId == null)
            {
                return Fault("删除失败，标注ID无效");
            }
            lock (markFileLock)
            {
                // Files are scanned in name order; the first mark with the id is removed, and only
                // its file is rewritten.
                foreach (var file in ReadMarkFiles())
                {
                    // The int is compared with the nullable markId, which is known to be non-null
                    // here.
                    JObject mark = file.Value.FirstOrDefault(m => (int)m["id"] == markId);
                    if (mark != null)
                    {
                        file.Value.Remove(mark);
                        WriteMarkFile(file.Key, file.Value);
                        return Success("删除成功");
                    }
                }
            }
            // Reached only when no file holds the id.
            return Fault("删除失败，标注不存在");
        }

        public Message RemoveMapMark2Post(Stream requestStream)
        {
            return RemoveMapMark2(ReadForm(requestStream)["id"]);
        }

        /// <summary>
        /// 全部标注文件：文件名（工号）和其中的标注
        /// </summary>
        public Message GetAllMapMarkConfigFile()
        {
            lock (markFileLock)
            {
                // Each entry gives the file name, the gonghao it stands for and the marks it
                // holds.
                return Json(ReadMarkFiles().Select(f => new { fileName = f.Key + ".txt", gonghao = f.Key, marks = f.Value }));
            }
        }

        public Message GetAllMapMarkConfigFilePost(Stream requestStream)
        {
            // The body is not read; the answer is the same as for the GET form.
            return GetAllMapMarkConfigFile();
        }

        #endregion

        #region 标注存到数据库

        public Message GetMapMarkListByPaging(string gonghao, string keyWords, string pageIndex, string pageSize, string createMan, string markType)
        {
            int index, size;
            // Both numbers must parse and be at least 1; "0", "-2" or "x" gives a fault.
            if (!int.TryParse(pageIndex, out index) || !int.TryParse(pageSize, out size) || index < 1 || size < 1)
            {
                return Fault("分页参数无效");
            }
            // "1=1" lets each filter below append its own " and ..." clause.
            string where = " where 1=1";
            var parameters = new List<SqlParameter>();
            if (!string.IsNullOrWhiteSpace(gonghao))
            {
                where += " and t1.gonghao = @gonghao";
                parameters.Add(P("@gonghao", HttpUtility.UrlDecode(gonghao)));
            }
            if (!string.IsNullOrWhiteSpace(keyWords))
            {
                where += " and t1.markName like @keyWords";
                parameters.Add(P("@keyWords", "%" + HttpUtility.UrlDecode(keyWords) + "%"));
            }
            if (!string.IsNullOrWhiteSpace(createMan))
            {
                where += " and t2.名称 like @createMan";
                // Unlike gonghao and keyWords, createMan is matched as given, without URL
                // decoding.
                parameters.Add(P("@createMan", "%" + createMan + "%"));
            }
            if (!string.IsNullOrWhiteSpace(markType))
            {
                where += " and t1.geometryType = @markType";
                parameters.Add(P("@markType", markType));
            }
            string from = " from WebMapMarkTBL t1 left join FLOW_USERS t2 on t1.gonghao = t2.工号" + where;
            // The total uses the same join and filters as the page, so it counts every matching
            // mark, not just those on the page.
            int total = DBTool.ToInt(Query("select count(*)" + from, parameters.ToArray()).Rows[0][0]);
            // Newest first, with id breaking ties between marks created in the same millisecond.
            DataTable dt = Query("select " + MarkColumns + ", t2.名称" + from + " order by t1.ctreateTime desc, t1.id desc", parameters.ToArray());
            // Paging is done in memory: pageIndex 3 with pageSize 20 skips 40 rows and returns
            // rows 41 to 60. A page past the end gives empty rows while total stays the same.
            var rows = dt.Rows.Cast<DataRow>().Skip((index - 1) * size).Take(size).Select(MarkToJson);
            return Json(new { total = total, pageIndex = index, pageSize = size, rows = rows });
        }

        public Message GetMapMarkListByPagingPost(Stream requestStream)
        {
            NameValueCollection form = ReadForm(requestStream);
            return GetMapMarkListByPaging(form["gonghao"], form["keyWords"], form["pageIndex"], form["pageSize"], form["createMan"], form["markType"]);
        }

        /// <summary>
        /// 打印：全部标注（数据库）的 .xls
        /// </summary>
        public Stream ExportMapMarkList()
        {
            // Every row, in id order, with no filter; author is not part of the workbook.
            DataTable dt = Query("select " + MarkColumns + " from WebMapMarkTBL t1 order by t1.id");
            return Download(MarkWorkbook(dt.Rows.Cast<DataRow>().Select(MarkToJson)), "地图标注.xls", "application/vnd.ms-excel");
        }

        /// <summary>
        /// 读到本地存储的标注：工号自己的和公有的，名称含关键字
        /// </summary>
        public Message GetAllMapMarkToLocal(string gonghao, string keyWords)
        {
            if (string.IsNullOrEmpty(gonghao))
            {
                return Fault("工号不能为空");
            }
            // The user's own marks and all public ones, with the author name from FLOW_USERS.
            string sql = "select " + MarkColumns + ", t2.名称 from WebMapMarkTBL t1 left join FLOW_USERS t2 on t1.gonghao = t2.工号 where (t1.gonghao = @gonghao or t1.permission = @public)";
            var parameters = new List<SqlParameter> { P("@gonghao", HttpUtility.UrlDecode(gonghao)), P("@public", PublicPermission) };
            if (!string.IsNullOrWhiteSpace(keyWords))
            {
                sql += " and t1.markName like @keyWords";
                parameters.Add(P("@keyWords", "%" + HttpUtility.UrlDecode(keyWords) + "%"));
            }
            // Parameters are collected in a list so the keyword clause can be added only when a
            // keyword is given.
            return Json(Query(sql + " order by t1.id", parameters.ToArray()).Rows.Cast<DataRow>().Select(MarkToJson));
        }

        public Message GetAllMapMarkToLocalPost(Stream requestStream)
        {
            NameValueCollection form = ReadForm(requestStream);
            return GetAllMapMarkToLocal(form["gonghao"], form["keyWords"]);
        }

        public Message AddMapMark3(string gonghao, string markName, string station, string geometry, string geometryType, string symbol, string permission)
        {
            // Unlike AddMapMark, there is no duplicate-name check here, and station, symbol and
            // permission are stored.
            if (string.IsNullOrEmpty(gonghao) || string.IsNullOrEmpty(markName))
            {
                return Fault("添加失败，信息不完整");
            }
            int id = Insert("insert into WebMapMarkTBL(markName, geometry, geometryType, gonghao, ctreateTime, 站点, symbol, permission) values (@markName,@geometry,@geometryType,@gonghao,@ctreateTime,@station,@symbol,@permission)",
                P("@markName", HttpUtility.UrlDecode(markName)), P("@geometry", geometry ?? ""), P("@geometryType", geometryType ?? ""), P("@gonghao", HttpUtility.UrlDecode(gonghao)),
                P("@ctreateTime", (long)Utils.ToMilliseconds1970(DateTime.Now)), P("@station", station ?? ""), P("@symbol", symbol ?? ""), P("@permission", permission ?? ""));
            // The identity of the new row is returned in data for a later RemoveMapMark3.
            return Success("添加成功", id);
        }

        public Message AddMapMark3Post(Stream requestStream)
        {
            NameValueCollection form = ReadForm(requestStream);
            return AddMapMark3(form["gonghao"], form["markName"], form["station"], form["geometry"], form["geometryType"], form["symbol"], form["permission"]);
        }

        public Message GetMapMarkList3(string gonghao, string keyWords, string station, string currentUser, string geometry, string geometryType)
        {
            // Every row is loaded, and filtering happens in memory through SelectMarks, so
            // database marks follow the same visibility and area rules as marks kept in files.
            DataTable dt = Query("select " + MarkColumns + ", t2.名称 from WebMapMarkTBL t1 left join FLOW_USERS t2 on t1.gonghao = t2.工号 order by t1.id");
            return Json(SelectMarks(dt.Rows.Cast<DataRow>().Select(MarkToJson), gonghao, keyWords, station, currentUser, geometry, geometryType));
        }

        public Message GetMapMarkList3Post(Stream requestStream)
        {
            NameValueCollection form = ReadForm(requestStream);
            return GetMapMarkList3(form["gonghao"], form["keyWords"], form["station"], form["currentUser"], form["geometry"], form["geometryType"]);
        }

        public Message RemoveMapMark3(string id)
        {
            int? markId = ToId(id);
            if (markId == null)
            {
                return Fault("删除失败，标注ID无效");
            }
            // Deletes by the unique id, so at most one row goes; a count of 0 means no such mark.
            return Execute("delete from WebMapMarkTBL where id = @id", P("@id", markId)) > 0 ? Success("删除成功") : Fault("删除失败，标注不存在");
        }

        public Message RemoveMapMark3Post(Stream requestStream)
        {
            return RemoveMapMark3(ReadForm(requestStream)["id"]);
        }

        #endregion

        #endregion
    }
}
