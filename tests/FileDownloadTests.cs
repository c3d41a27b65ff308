/*
 * Tests the file-download service over HTTP and the Excel export directly in the test process.
 * MongoFileServer writes two SYSDATADICTIONARY rows that name the file server URL read from
 * ConnectionString.xml. BindFileCenter makes one service call while those rows exist and deletes
 * them afterwards. FileDownloadTests creates two FLOW_USERS rows with tokens once for the whole
 * fixture. Each test then sends raw bodies, multipart forms or JSON through Send, Post, Multipart
 * and Manage, and reads the results back with Get and Text. Every stored path and tree name
 * carries the fixture's run string, so leftovers from earlier runs never share a path with a new
 * run.
 */
using System;
using System.Data;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using CityServer.ExportExcel;
using CityServer.Lawer;
using Newtonsoft.Json.Linq;
using NPOI.XSSF.UserModel;
using NUnit.Framework;

namespace CityInterface.Tests
{
    /// <summary>
    /// The MongoDB file server that the data dictionary names (通用配置/文件服务器地址): the stand-in at the
    /// filecenter connection of ConfCenter/default/ConnectionString.xml. 022's file center reads it once, at the
    /// program's first file job: FirstConversion names it and makes that job before all tests, then takes the
    /// node out again; the OMS's MongoDB jobs read the node at each call, so their tests name it themselves.
    /// </summary>
    public static class MongoFileServer
    {
        /// <summary>
        /// Ids of the two dictionary rows: Settings is a root row (parent -1) and Node is its child
        /// that holds the URL. Forget deletes by these ids, so any other row with either id is
        /// removed as well.
        /// </summary>
        private const int Settings = 2500, Node = 2501;

        public static string Url
        {
            get
            {
                // The path goes two folders above the test output folder, so the tests must run
                // from a build placed that way. A missing file makes Load throw, and a missing
                // filecenter element makes the Value access throw.
                string file = Path.Combine(TestContext.CurrentContext.TestDirectory, "..", "..", "ConfCenter", "default", "ConnectionString.xml");
                return System.Xml.Linq.XDocument.Load(file).Root.Element("filecenter").Value;
            }
        }

        public static void Name()
        {
            // Clearing first means a run that left the rows behind still ends with exactly one
            // copy of each.
            Forget();
            WorkflowData.Execute("INSERT INTO SYSDATADICTIONARY (NODEID, PARENTID, NODENAME, NODEVALUE) VALUES (@p0, -1, N'通用配置', '')", Settings);
            // Links the URL row to the root through @p1: Node 2501 gets parent 2500 and the URL as
            // its value.
            WorkflowData.Execute("INSERT INTO SYSDATADICTIONARY (NODEID, PARENTID, NODENAME, NODEVALUE) VALUES (@p0, @p1, N'文件服务器地址', @p2)", Node, Settings, Url);
        }

        public static void Forget()
        {
            WorkflowData.Execute("DELETE FROM SYSDATADICTIONARY WHERE NODEID IN (@p0, @p1)", Settings, Node);
        }

        /// <summary>The program's first file job made while the dictionary names the file server.</summary>
        public static void BindFileCenter()
        {
            Name();
            try
            {
                // The reply is never checked. If the call throws, the finally still removes the
                // rows.
                Site.Get("/rest/services/filedownload.svc/getFilesList?pageNum=1&pageSize=1");
            }
            finally
            {
                Forget();
            }
        }
    }

    /// <summary>
    /// 022_CityServerFileDownload at rest/services/filedownload.svc: files put into the file center
    /// (the MongoDB file server, MongoFileServer; the local folders for a file kept only there),
    /// fetched, previewed, listed and deleted; the file manager's tree (FILECONTENT) for users with
    /// tokens; 021's Excel export.
    /// </summary>
    [TestFixture]
    public class FileDownloadTests
    {
        private const string Service = "/rest/services/filedownload.svc";
        private const int Owner = 9601, Other = 9602;
        /// <summary>
        /// The first 8 hex digits of a new GUID, unique to this fixture instance. It is the top
        /// folder of every stored file and the suffix of tree names and tokens.
        /// </summary>
        private readonly string run = Guid.NewGuid().ToString("N").Substring(0, 8);
        private string ownerToken, otherToken;

        [OneTimeSetUp]
        public void Users()
        {
            ownerToken = "fd-owner-" + run;
            otherToken = "fd-other-" + run;
            // Milliseconds from the Unix epoch to one hour from now, as a double written into
            // tokenexpiration.
            double expires = (DateTime.UtcNow.AddHours(1) - new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc)).TotalMilliseconds;
            // The user ids are fixed, so rows from an earlier run are deleted before the inserts.
            WorkflowData.Execute("DELETE FROM FLOW_USERS WHERE 用户ID IN (@p0, @p1)", Owner, Other);
            WorkflowData.Execute("INSERT INTO FLOW_USERS (用户ID, 名称, 工号, token, tokenexpiration) VALUES (@p0, N'文件甲', 'fd.a', @p1, @p2)", Owner, ownerToken, expires);
            WorkflowData.Execute("INSERT INTO FLOW_USERS (用户ID, 名称, 工号, token, tokenexpiration) VALUES (@p0, N'文件乙', 'fd.b', @p1, @p2)", Other, otherToken, expires);
        }

        /// <summary>
        /// Posts the body under the service root. A WebException that carries a response is turned
        /// into that response, so tests can assert on 404 or 400. Failures with no response, such
        /// as a refused connection, still throw. The caller disposes the response.
        /// </summary>
        private static HttpWebResponse Send(string path, byte[] body, string contentType)
        {
            var request = (HttpWebRequest)WebRequest.Create(Site.Root + Service + path);
            request.Method = "POST";
            request.ContentType = contentType;
            using (var stream = request.GetRequestStream())
                stream.Write(body, 0, body.Length);
            try { return (HttpWebResponse)request.GetResponse(); }
            catch (WebException ex) when (ex.Response != null) { return (HttpWebResponse)ex.Response; }
        }

        /// <summary>
        /// Parses the body as JSON whatever the status, so refusals are read from their errMsg or
        /// ResultMessage fields.
        /// </summary>
        private static JObject Post(string path, byte[] body, string contentType = "application/octet-stream")
        {
            using (var response = Send(path, body, contentType))
                return JObject.Parse(Site.Read(response));
        }

        /// <summary>
        /// Builds one multipart part named filedata with a random boundary. The body is the part
        /// header, then the raw content, then CRLF and the closing boundary with its trailing
        /// dashes.
        /// </summary>
        private static JObject Multipart(string path, string fileName, byte[] content)
        {
            string boundary = "----fd" + Guid.NewGuid().ToString("N");
            byte[] head = Encoding.UTF8.GetBytes("--" + boundary + "\r\nContent-Disposition: form-data; name=\"filedata\"; filename=\"" + fileName + "\"\r\nContent-Type: application/octet-stream\r\n\r\n");
            byte[] tail = Encoding.UTF8.GetBytes("\r\n--" + boundary + "--\r\n");
            return Post(path, head.Concat(content).Concat(tail).ToArray(), "multipart/form-data; boundary=" + boundary);
        }

        /// <summary>
        /// Serialises the anonymous object, token included, to JSON and posts it as text/plain to
        /// the operation's path.
        /// </summary>
        private static JObject Manage(string operation, object body)
        {
            return Post("/" + operation, Encoding.UTF8.GetBytes(JObject.FromObject(body).ToString()), "text/plain");
        }

        private static HttpWebResponse Get(string path)
        {
            return Site.Send("GET", Service + path);
        }

        /// <summary>
        /// Gives null for any status but 200. Callers that parse the text therefore expect a 200.
        /// </summary>
        private static string Text(string path)
        {
            using (var response = Get(path))
                return response.StatusCode == HttpStatusCode.OK ? Site.Read(response) : null;
        }

        [Test]
        public void UploadedFileIsDownloadedUnderItsNameAndARiskyNameIsRefused()
        {
            // With returnFullUrl=true the info field holds the file's download URL, and the test
            // checks its ending.
            JObject reply = Multipart("/uploadFile/" + run + "/报告.txt?returnFullUrl=true", "报告.txt", Encoding.UTF8.GetBytes("巡检报告"));
            Assert.That((string)reply["statusCode"], Is.EqualTo("0000"));
            Assert.That((string)reply["info"], Does.EndWith(Service + "/download/" + run + "/报告.txt"));
            // The rename query sets only the attachment name in Content-Disposition; the stored
            // path stays the same.
            using (var response = Get("/download/" + run + "/报告.txt?rename=r.txt"))
            {
                Assert.That(response.StatusCode, Is.EqualTo(HttpStatusCode.OK));
                Assert.That(response.Headers["Content-Disposition"], Is.EqualTo("attachment; filename=r.txt"));
                Assert.That(response.ContentType, Does.StartWith("text/plain"));
                Assert.That(Site.Read(response), Is.EqualTo("巡检报告"));
            }
            // This upload goes to /upload/, not /uploadFile/. The name ends in .txt but contains
            // .asp, and it is refused.
            Assert.That((string)Multipart("/upload/" + run + "/shell.asp.txt", "shell.asp.txt", Encoding.UTF8.GetBytes("<%@ Page %>"))["errMsg"], Is.EqualTo("上传失败"));
            // The 404 shows that the refused upload stored nothing.
            using (var response = Get("/download/" + run + "/shell.asp.txt"))
                Assert.That(response.StatusCode, Is.EqualTo(HttpStatusCode.NotFound));
        }

        [Test]
        public void MobileUploadChecksTheDigestOfTheDecodedContent()
        {
            byte[] content = Encoding.ASCII.GetBytes("mobile photo");
            // MD5 of the decoded bytes as uppercase hex with the dashes removed. The first request
            // sends it lowercased, the second as it is.
            string digest = BitConverter.ToString(System.Security.Cryptography.MD5.Create().ComputeHash(content)).Replace("-", "");
            string path = "/MobileUploadFile?path=/" + run + "/m.jpg&encryption=base64&onlyFile=false&digest=" + digest.ToLower();
            // The body is the base64 text. encryption=base64 makes the service decode it, and the
            // digest matches the decoded bytes.
            Assert.That((string)Post(path, Encoding.ASCII.GetBytes(Convert.ToBase64String(content)))["statusCode"], Is.EqualTo("0000"));
            Assert.That(Text("/preview/" + run + "/m.jpg"), Is.EqualTo("mobile photo"));

            // There is no encryption parameter here, so the raw body is used. Its MD5 differs from
            // that of "mobile photo", so the upload is refused.
            JObject refused = Post("/MobileUploadFile?path=/" + run + "/n.jpg&digest=" + digest, Encoding.ASCII.GetBytes("other content"));
            Assert.That((string)refused["errMsg"], Is.EqualTo("文件校验失败"));
        }

        [Test]
        public void WebAppImageIsStoredFromBase64AndAnEmptyOneIsRefused()
        {
            string body = new JObject { ["base64Str"] = Convert.ToBase64String(Encoding.ASCII.GetBytes("png bytes")), ["path"] = "/" + run + "/app.png" }.ToString();
            Assert.That((string)Post("/WebAppUploadImg", Encoding.UTF8.GetBytes(body), "application/json")["statusCode"], Is.EqualTo("0000"));
            Assert.That(Text("/download/" + run + "/app.png"), Is.EqualTo("png bytes"));
            // The base64Str is empty and there is no path, and the refusal names the empty
            // content.
            JObject refused = Post("/WebAppUploadImg", Encoding.UTF8.GetBytes("{\"base64Str\":\"\"}"), "application/json");
            Assert.That((string)refused["errMsg"], Is.EqualTo("base64内容为空"));
        }

        [Test]
        public void FileDataWithAnExecutableHeaderIsRefusedAndABigFileIsStoredFromTheBody()
        {
            // The body begins with the bytes 'M','Z', the header that the test name calls
            // executable.
            JObject refused = Post("/uploadFileData?fileName=/" + run + "/tool.dat", new byte[] { (byte)'M', (byte)'Z', 0x90, 0 });
            Assert.That((string)refused["errMsg"], Is.EqualTo("上传文件存在风险"));
            Assert.That(Post("/uploadFileData?fileName=/" + run + "/data.dat", Encoding.ASCII.GetBytes("plain data"))["statusCode"].ToString(), Is.EqualTo("0000"));

            // For uploadBigFile the info field echoes the stored path, with a leading slash.
            Assert.That((string)Post("/uploadBigFile/" + run + "/big.bin", Encoding.ASCII.GetBytes("big body"))["info"], Is.EqualTo("/" + run + "/big.bin"));
            Assert.That(Text("/download/" + run + "/big.bin"), Is.EqualTo("big body"));
        }

        [Test]
        public void KnowledgeAttachmentIsRenamedAndABodyThatIsNotAFormIsRefused()
        {
            // The form's filename is echoed in message. The stored name in info is 32 hex digits
            // plus the original extension, under the URL's folder.
            JObject reply = Multipart("/uploadKnowledgeAttechment/" + run + "/kb", "手册.pdf", Encoding.ASCII.GetBytes("%PDF manual"));
            Assert.That((string)reply["message"], Is.EqualTo("手册.pdf"));
            Assert.That((string)reply["info"], Does.Match("^/" + run + "/kb/[0-9a-f]{32}\\.pdf$"));
            Assert.That(Text("/download" + (string)reply["info"]), Is.EqualTo("%PDF manual"));
            // A plain body that is not a multipart form gets status "0001".
            Assert.That((string)Post("/uploadKnowledgeAttechment/" + run + "/kb", Encoding.ASCII.GetBytes("no form"))["statusCode"], Is.EqualTo("0001"));
        }

        [Test]
        public void DeletedFileIsGoneAndDeletingAMissingOneIsRefused()
        {
            // The reply is not checked; only the download and delete that follow are.
            Post("/uploadBigFile/" + run + "/del.txt", Encoding.ASCII.GetBytes("to delete"));
            // deleteFile is reached with GET, and the text reply is parsed.
            Assert.That((string)JObject.Parse(Text("/deleteFile/" + run + "/del.txt"))["statusCode"], Is.EqualTo("0000"));
            using (var response = Get("/download/" + run + "/del.txt"))
                Assert.That(response.StatusCode, Is.EqualTo(HttpStatusCode.NotFound));
            // A second delete of the same path is refused because the file is gone.
            Assert.That((string)JObject.Parse(Text("/deleteFile/" + run + "/del.txt"))["errMsg"], Is.EqualTo("文件不存在"));
        }

        [Test]
        public void FolderListsItsFilesAndFoldersAndAMissingFolderIsRefused()
        {
            // The folders are the local ones: the files are kept only there (onlyFile), not in the file server.
            Multipart("/uploadFile/" + run + "/list/a.txt?onlyFile=true", "a.txt", Encoding.ASCII.GetBytes("a"));
            Multipart("/uploadFile/" + run + "/list/sub/b.txt?onlyFile=true", "b.txt", Encoding.ASCII.GetBytes("b"));
            // openFolder lists only direct children, with backslash paths rooted at the upload
            // folder. sub counts as a folder, and b.txt inside it is not listed.
            JObject folder = JObject.Parse(Text("/openFolder/" + run + "/list"));
            Assert.That(folder["files"].Select(f => (string)f), Is.EqualTo(new[] { "\\" + run + "\\list\\a.txt" }));
            Assert.That(folder["folders"].Select(f => (string)f), Is.EqualTo(new[] { "\\" + run + "\\list\\sub" }));
            // Text is parsed directly, so a missing folder must still answer 200 with success
            // false.
            JObject missing = JObject.Parse(Text("/openFolder/" + run + "/none"));
            Assert.That((bool)missing["success"], Is.False);
            Assert.That((string)missing["message"], Is.EqualTo("文件夹不存在"));
        }

        [Test]
        public void PdfPreviewServesTheStoredPdfCopyAndAFileWithoutOneIsNotFound()
        {
            // A .docx and a .pdf with the same base name are stored side by side.
            Post("/uploadBigFile/" + run + "/doc/a.docx", Encoding.ASCII.GetBytes("word"));
            Post("/uploadBigFile/" + run + "/doc/a.pdf", Encoding.ASCII.GetBytes("%PDF copy"));
            // pdfPreview of the .docx serves the .pdf stored beside it.
            using (var response = Get("/pdfPreview/" + run + "/doc/a.docx"))
            {
                Assert.That(response.ContentType, Does.StartWith("application/pdf"));
                Assert.That(Site.Read(response), Is.EqualTo("%PDF copy"));
            }
            // No .swf copy was stored, so swfPreview finds nothing.
            using (var response = Get("/swfPreview/" + run + "/doc/a.docx"))
                Assert.That(response.StatusCode, Is.EqualTo(HttpStatusCode.NotFound));
        }

        [Test]
        public void ThumbnailOfAnImageIsASmallJpegAndOfOtherContentABadRequest()
        {
            byte[] png;
            // A blank 800×400 bitmap saved as PNG gives a real image for the thumbnail.
            using (var bitmap = new Bitmap(800, 400))
            using (var memory = new MemoryStream())
            {
                bitmap.Save(memory, ImageFormat.Png);
                png = memory.ToArray();
            }
            Post("/uploadBigFile/" + run + "/img/big.png", png);
            using (var response = Get("/thumbnail/" + run + "/img/big.png?isDownload=true"))
            using (var image = Image.FromStream(response.GetResponseStream()))
            {
                Assert.That(response.Headers["Content-Disposition"], Is.EqualTo("attachment; filename=big_thumbnail.jpg"));
                // The 800×400 source becomes 200×100, keeping its 2:1 ratio. The download name is
                // the base name plus _thumbnail.jpg.
                Assert.That(new[] { image.Width, image.Height }, Is.EqualTo(new[] { 200, 100 }));
            }
            Post("/uploadBigFile/" + run + "/img/not.png", Encoding.ASCII.GetBytes("not an image"));
            // Content that cannot be read as an image gets 400 rather than 404.
            using (var response = Get("/thumbnail/" + run + "/img/not.png"))
                Assert.That(response.StatusCode, Is.EqualTo(HttpStatusCode.BadRequest));
        }

        [Test]
        public void CsvIsAnsweredAsUtf16LittleEndianWithItsMark()
        {
            using (var response = Send("/UTF16LECSV", Encoding.UTF8.GetBytes("名称,长度\r\n管线,12"), "text/plain"))
            using (var memory = new MemoryStream())
            {
                // The raw bytes are copied so that the byte order mark can be checked before
                // decoding.
                response.GetResponseStream().CopyTo(memory);
                byte[] data = memory.ToArray();
                // FF FE is the UTF-16 little-endian mark. The text after these 2 bytes must equal
                // the UTF-8 input exactly.
                Assert.That(data.Take(2), Is.EqualTo(new byte[] { 0xFF, 0xFE }));
                Assert.That(Encoding.Unicode.GetString(data, 2, data.Length - 2), Is.EqualTo("名称,长度\r\n管线,12"));
            }
        }

        [Test]
        public void FilesKeptInTheFileServerAreListedByFolderAndBadTimesAreRefused()
        {
            Post("/uploadBigFile/" + run + "/mongo/a.txt", Encoding.ASCII.GetBytes("in GridFS"));
            // Without onlyFile the upload goes to the file server, so no copy may exist under the
            // local UpLoadFiles folder.
            Assert.That(File.Exists(Path.Combine(TestContext.CurrentContext.TestDirectory, "..", "..", "BufFile", "OutFiles", "UpLoadFiles", run, "mongo", "a.txt")), Is.False);
            JObject reply = JObject.Parse(Text("/getFilesList?folderFullName=/" + run + "/mongo&pageNum=1&pageSize=10"));
            // The length 9 is the byte count of "in GridFS".
            Assert.That(reply["getMe"].Select(f => (string)f["fileFullName"] + ":" + (long)f["length"]), Is.EqualTo(new[] { "\\" + run + "\\mongo\\a.txt:9" }));
            // Single throws unless exactly one top-level tree entry is named after this run.
            JToken tree = JObject.Parse(Text("/GetFilesFoldersTree"))["getMe"].Single(f => (string)f["folderName"] == run);
            Assert.That(tree["children"].Select(f => (string)f["folderFullName"] + ":" + (int)f["fileCount"]), Does.Contain("\\" + run + "\\mongo:1"));
            // A timeFrom value that is not a time is refused, with the message nested under say.
            JObject badTime = JObject.Parse(Text("/FilesOverView?timeFrom=yesterday"));
            Assert.That((string)badTime["say"]["errMsg"], Is.EqualTo("时间格式无效"));
        }

        [Test]
        public void ExcelExportWritesTheTableAndANameOutsideItsFolderIsRefused()
        {
            // The columns are untyped, so a DataTable stores them as strings and the cells are
            // read back as strings.
            var table = new DataTable();
            table.Columns.Add("管线编号");
            table.Columns.Add("长度");
            table.Rows.Add("GX-1", "12.5");
            string statusCode, errMsg;
            // Called in process rather than over HTTP. The return value is the file name relative
            // to the solution's folder under AppHome.CityTemp.
            string file = ExportOper.Export2Excel(table, "管线" + run, out statusCode, out errMsg);
            Assert.That(statusCode, Is.EqualTo("0000"));
            string path = Path.Combine(AppHome.CityTemp, AppConfigXml.SolutionName, file);
            var sheet = new XSSFWorkbook(new MemoryStream(File.ReadAllBytes(path))).GetSheetAt(0);
            // Row 0 holds the column names and row 1 the first data row.
            Assert.That(sheet.GetRow(0).GetCell(0).StringCellValue, Is.EqualTo("管线编号"));
            Assert.That(sheet.GetRow(1).GetCell(1).StringCellValue, Is.EqualTo("12.5"));
            // A name with ..\..\ would land outside the export folder. It returns an empty string
            // and sets errMsg.
            Assert.That(ExportOper.Export2Excel(table, "..\\..\\escape", out statusCode, out errMsg), Is.EqualTo(""));
            Assert.That(errMsg, Is.EqualTo("导出失败"));
        }

        [Test]
        public void ManagedFilesFormATreeThatATokenIsNeededFor()
        {
            // An unknown token gets ResultMessage 'token无效' instead of the tree.
            Assert.That((string)Manage("getFileChildren", new { id = 0, token = "none" })["ResultMessage"], Is.EqualTo("token无效"));
            // addFolder answers with the new item as the first element of resultContent; its id is
            // the parent of the file added next.
            int folder = (int)Manage("addFolder", new { parentid = 0, name = "资料" + run, token = ownerToken })["resultContent"][0]["id"];
            // The same name under the same parent is refused.
            Assert.That((string)Manage("addFolder", new { parentid = 0, name = "资料" + run, token = ownerToken })["ResultMessage"], Is.EqualTo("已存在同名文件或文件夹"));

            // addFile takes its parent, name and token from the query string and the content from
            // the raw body.
            JObject added = Post("/addFile?parentid=" + folder + "&name=plan.txt&token=" + ownerToken, Encoding.UTF8.GetBytes("v1"));
            int file = (int)added["resultContent"][0]["id"];
            Assert.That(Text("/download" + (string)added["resultContent"][0]["path"]), Is.EqualTo("v1"));
            Assert.That(Manage("getFileChildren", new { id = folder, token = ownerToken })["resultContent"].Select(c => (string)c["name"]), Is.EqualTo(new[] { "plan.txt" }));
            // getFileParents lists the file's ancestor ids; here that is just the one folder.
            Assert.That(Manage("getFileParents", new { id = file, token = ownerToken })["resultContent"].Select(c => (int)c["id"]), Is.EqualTo(new[] { folder }));
        }

        [Test]
        public void UpdatedFileKeepsItsOlderVersionInItsHistory()
        {
            // The run string in the name keeps it unique among root items across runs.
            JObject added = Post("/addFile?parentid=0&name=h" + run + ".txt&token=" + ownerToken, Encoding.UTF8.GetBytes("first"));
            int file = (int)added["resultContent"][0]["id"];
            JObject updated = Post("/updateFile?id=" + file + "&token=" + ownerToken, Encoding.UTF8.GetBytes("second"));
            // After one update the version is 2, and the reply's path serves the new content.
            Assert.That((int)updated["resultContent"][0]["version"], Is.EqualTo(2));
            Assert.That(Text("/download" + (string)updated["resultContent"][0]["path"]), Is.EqualTo("second"));
            JToken history = Manage("getFileHistory", new { id = file, token = ownerToken })["resultContent"];
            // The history holds only the older version 1, with its own path that still serves
            // "first".
            Assert.That(history.Select(h => (int)h["version"]), Is.EqualTo(new[] { 1 }));
            Assert.That(Text("/download" + (string)history[0]["path"]), Is.EqualTo("first"));
            // Risky content is refused on update as it is on upload.
            Assert.That((string)Post("/updateFile?id=" + file + "&token=" + ownerToken, Encoding.UTF8.GetBytes("<%@ Page %>"))["ResultMessage"], Is.EqualTo("上传文件存在风险"));
            // id -1 matches no file.
            Assert.That((string)Post("/updateFile?id=-1&token=" + ownerToken, Encoding.UTF8.GetBytes("x"))["ResultMessage"], Is.EqualTo("文件不存在"));
        }

        [Test]
        public void RenamedAndMovedItemsKeepNamesUniqueAndAFolderCannotGoIntoItself()
        {
            // Builds the tree a, with children b and c, so a rename and a move can be checked
            // against siblings and descendants.
            int a = (int)Manage("addFolder", new { parentid = 0, name = "a" + run, token = ownerToken })["resultContent"][0]["id"];
            int b = (int)Manage("addFolder", new { parentid = a, name = "b", token = ownerToken })["resultContent"][0]["id"];
            Manage("addFolder", new { parentid = a, name = "c", token = ownerToken });
            // Renaming b to c clashes with its sibling c.
            Assert.That((string)Manage("editName", new { id = b, name = "c", token = ownerToken })["ResultMessage"], Is.EqualTo("已存在同名文件或文件夹"));
            Assert.That((string)Manage("editName", new { id = b, name = "d", token = ownerToken })["resultContent"][0]["name"], Is.EqualTo("d"));
            // b is under a, so moving a into b would put a inside itself.
            Assert.That((string)Manage("moveFileOrFolder", new { ids = new[] { a }, parentid = b, token = ownerToken })["ResultMessage"], Is.EqualTo("不能移到自身或其下级文件夹中"));
            // The first element of resultContent is 1 after one item is moved to the root. The
            // getFile that follows confirms parentid 0.
            Assert.That((int)Manage("moveFileOrFolder", new { ids = new[] { b }, parentid = 0, token = ownerToken })["resultContent"][0], Is.EqualTo(1));
            Assert.That((int)Manage("getFile", new { id = b, token = ownerToken })["resultContent"][0]["parentid"], Is.EqualTo(0));
        }

        [Test]
        public void WhitelistedItemIsShownOnlyToItsUsersAndItsCreator()
        {
            int folder = (int)Manage("addFolder", new { parentid = 0, name = "w" + run, token = ownerToken })["resultContent"][0]["id"];
            // Only Owner is on the whitelist. Other is not on it and did not create the folder.
            Manage("setWhitelist", new { id = folder, userIds = new[] { Owner }, token = ownerToken });
            // Other may still read the whitelist itself.
            Assert.That(Manage("getWhitelist", new { id = folder, token = otherToken })["resultContent"].Select(u => (int)u), Is.EqualTo(new[] { Owner }));
            // To Other the folder does not exist, both through getFile and in the root's children.
            Assert.That((string)Manage("getFile", new { id = folder, token = otherToken })["ResultMessage"], Is.EqualTo("文件不存在"));
            Assert.That(Manage("getFileChildren", new { id = 0, token = otherToken })["resultContent"].Select(c => (int)c["id"]), Has.No.Member(folder));
            // The creator still gets ResultCode 1.
            Assert.That((int)Manage("getFile", new { id = folder, token = ownerToken })["ResultCode"], Is.EqualTo(1));
        }

        [Test]
        public void DeletedFolderTakesItsFilesAndTheirContentWithIt()
        {
            int folder = (int)Manage("addFolder", new { parentid = 0, name = "d" + run, token = ownerToken })["resultContent"][0]["id"];
            string path = (string)Post("/addFile?parentid=" + folder + "&name=x.txt&token=" + ownerToken, Encoding.UTF8.GetBytes("x"))["resultContent"][0]["path"];
            // The reply lists 2 deleted items: the folder and the one file in it.
            Assert.That(Manage("deleteFileOrFolder", new { id = folder, token = ownerToken })["resultContent"].Count(), Is.EqualTo(2));
            // The 404 shows that the file's stored content was removed as well.
            using (var response = Get("/download" + path))
                Assert.That(response.StatusCode, Is.EqualTo(HttpStatusCode.NotFound));
            Assert.That((string)Manage("deleteFileOrFolder", new { id = folder, token = ownerToken })["ResultMessage"], Is.EqualTo("文件不存在"));
        }

        [Test]
        public void DriveInfoGivesTheStoreDisksTotalAndFreeSpace()
        {
            // resultContent holds the total size and then the free space of the disk where files
            // are stored.
            JToken sizes = Manage("getDriveInfo", new { token = ownerToken })["resultContent"];
            Assert.That((double)sizes[0], Is.GreaterThan(0));
            // Free space lies between 0 and the total.
            Assert.That((double)sizes[1], Is.InRange(0, (double)sizes[0]));
        }
    }
}
