/*
 * Exercises file and database tooling: the configuration files beside the service, the console's
 * own files, the backup taken on each file write, whole-database backups, uploads and packing,
 * digest checks and the old map-service cache. Root and Solution locate the site folder and
 * ConfCenter/default on disk, so tests can compare files directly with what the operations return.
 * Every test that touches a lasting file saves it first and restores or deletes it in finally,
 * since files outlive a test. Multipart and Upload build a hand-made multipart/form-data body with
 * one filedata part for the upload operations.
 */
using System;
using System.IO;
using System.Xml.Linq;
using System.Linq;
using System.Net;
using System.Security.Cryptography;
using System.Text;
using Newtonsoft.Json.Linq;
using NPOI.HSSF.UserModel;
using NUnit.Framework;
using static CityInterface.Tests.OmsUsersTests;

namespace CityInterface.Tests
{
    /// <summary>
    /// 062's OMS service: the service configuration files (I_), the console's tools (T_: its own
    /// configuration, database and file backups, the files beside the service), CheckFile and
    /// the old map services' cache.
    /// </summary>
    [TestFixture]
    public class OmsToolsTests
    {
        /// <summary>
        /// This is the site folder two levels above the test output. The file and directory
        /// parameters below are resolved against it.
        /// </summary>
        private static readonly string Root = Path.GetFullPath(Path.Combine(TestContext.CurrentContext.TestDirectory, "..", ".."));
        private static readonly string Solution = Path.Combine(Root, "ConfCenter", "default");

        private static string Multipart(string fileName, byte[] content, out string contentType)
        {
            // A random boundary keeps it from occurring inside the content.
            string boundary = "----oms" + Guid.NewGuid().ToString("N");
            contentType = "multipart/form-data; boundary=" + boundary;
            // The file goes in a single part named filedata. The content is decoded back to text
            // as UTF-8, so this only suits text payloads.
            return "--" + boundary + "\r\nContent-Disposition: form-data; name=\"filedata\"; filename=\"" + fileName + "\"\r\nContent-Type: application/octet-stream\r\n\r\n"
                + Encoding.UTF8.GetString(content) + "\r\n--" + boundary + "--\r\n";
        }

        private static JToken Upload(string operation, string fileName, string text)
        {
            string type;
            string body = Multipart(fileName, Encoding.UTF8.GetBytes(text), out type);
            // The content type carries the boundary, without which the body can't be split into
            // parts.
            return JToken.Parse(Site.Post(Service + operation, body, type));
        }

        [Test]
        public void ServiceConfigurationFilesAreListedReadAndWrittenWhenWellFormed()
        {
            string file = Path.Combine(Solution, "CityServerProxy.xml");
            // The original text is kept so finally can restore it after the writes below.
            string before = File.ReadAllText(file);
            try
            {
                JToken files = Get("I_GetServiceModuleTree?userMode=").Single()["children"];
                Assert.That((string)files.Single(f => (string)f["id"] == "CityServerProxy.xml")["text"], Is.EqualTo("代理服务"));
                // ConnectionString.xml is left out of the tree, and reading it below gives the
                // same message as a missing file.
                Assert.That(files.Any(f => (string)f["id"] == "ConnectionString.xml"), Is.False);
                Assert.That(Get("I_WEB5_GetServiceModuleTree").Single()["children"].Any(f => (string)f["id"] == "trans_params.json"), Is.True);

                Assert.That((string)Get("I_GetServiceConfig?fileName=CityServerProxy.xml")["message"], Is.EqualTo(before));
                Assert.That((string)Get("I_GetServiceConfig?fileName=ConnectionString.xml")["message"], Is.EqualTo("配置文件不存在"));
                // A name with ../ segments is treated as missing.
                Assert.That((string)Get("I_GetServiceConfig?fileName=..%2F..%2Fapp.xml")["message"], Is.EqualTo("配置文件不存在"));

                // Malformed XML is refused, and the next check shows the file was left untouched.
                Assert.That((string)Post("I_SetServiceConfig?fileName=CityServerProxy.xml", "<proxy")["message"], Does.StartWith("文件格式不正确"));
                Assert.That(File.ReadAllText(file), Is.EqualTo(before));
                Assert.That((bool)Post("I_SetServiceConfig?fileName=CityServerProxy.xml", "<proxy />")["success"], Is.True);
                Assert.That(File.ReadAllText(file), Is.EqualTo("<proxy />"));
                // Each successful write records a backup naming the operation and the file's path
                // relative to Root. The newest comes first.
                JToken backup = Get("T_GetFileBackup?fileName=CityServerProxy.xml")["root"][0];
                Assert.That((string)backup["functionName"], Is.EqualTo("I_SetServiceConfig"));
                Assert.That((string)backup["filePath"], Is.EqualTo("ConfCenter/default/CityServerProxy.xml"));
            }
            finally
            {
                File.WriteAllText(file, before);
            }
        }

        [Test]
        public void TheConsolesOwnConfigurationIsReadAndWritten()
        {
            // A random name lets finally delete the file without touching real configuration.
            string name = "dump" + Guid.NewGuid().ToString("N").Substring(0, 6) + ".json";
            string file = Path.Combine(Solution, "OMS", name);
            try
            {
                Assert.That((string)Get("T_GetOMSConfig?fileName=" + name)["message"], Is.EqualTo("配置文件不存在"));
                Assert.That((bool)Post("T_SetOMSConfig?fileName=" + name, "{\"keep\":7}")["success"], Is.True);
                Assert.That((string)Get("T_GetOMSConfig?fileName=" + name)["message"], Is.EqualTo("{\"keep\":7}"));
                Assert.That((string)Post("T_SetOMSConfig?fileName=" + name, "{keep")["message"], Does.StartWith("文件格式不正确"));
                // A name that leads out of the OMS folder is refused with the bad-name message.
                Assert.That((string)Post("T_SetOMSConfig?fileName=..%2Fx.json", "{}")["message"], Is.EqualTo("配置文件名不正确"));
                // The new file appears as a child of the omsConfig node in the tool tree.
                JToken config = Get("T_GetToolModuleTree?userMode=").Single(n => (string)n["id"] == "omsConfig");
                Assert.That(config["children"].Any(n => (string)n["id"] == name), Is.True);
            }
            finally
            {
                File.Delete(file);
            }
        }

        [Test]
        public void FileBackupsAreComparedPutBackAndDeleted()
        {
            string name = "backup" + Guid.NewGuid().ToString("N").Substring(0, 6) + ".txt";
            string file = Path.Combine(Solution, "OMS", name);
            try
            {
                // The first write creates the file with nothing to back up. The second backs up
                // "one", so one backup exists.
                Post("T_SetOMSConfig?fileName=" + name, "one");
                Post("T_SetOMSConfig?fileName=" + name, "two");
                // start and limit page the list, and totalProperty counts all the backups, not
                // just the page.
                JToken list = Get("T_GetFileBackupNew?fileName=" + name + "&start=0&limit=1");
                Assert.That((int)list["totalProperty"], Is.EqualTo(1));
                int id = (int)list["root"].Single()["ID"];
                JToken compare = Get("T_GetFileBackupCompare?ID=" + id);
                // baseText holds the backup's lines and newText the current file's lines.
                Assert.That(compare["baseText"].Select(t => (string)t), Is.EqualTo(new[] { "one" }));
                Assert.That(compare["newText"].Select(t => (string)t), Is.EqualTo(new[] { "two" }));

                Assert.That((bool)Get("T_ApplyFileBackup?ID=" + id)["success"], Is.True);
                Assert.That(File.ReadAllText(file), Is.EqualTo("one"));
                // Putting it back kept "two" in its turn.
                Assert.That(Get("T_GetFileBackup?fileName=" + name)["root"].Select(b => (string)b["functionName"]), Is.EqualTo(new[] { "T_ApplyFileBackup", "T_SetOMSConfig" }));

                Assert.That((bool)Get("T_DeleteFileBackup?ID=" + id)["success"], Is.True);
                Assert.That((string)Get("T_GetFileBackupCompare?ID=" + id)["message"], Is.EqualTo("备份不存在"));
                // Once the backup is deleted, both compare and apply report it missing.
                Assert.That((string)Get("T_ApplyFileBackup?ID=" + id)["message"], Is.EqualTo("备份不存在"));
            }
            finally
            {
                File.Delete(file);
            }
        }

        [Test]
        public void TheDatabaseIsBackedUpDownloadedPutBackUploadedAndDeleted()
        {
            // The restore check below expects department 1 to survive, so it must exist before the
            // backup.
            EnsureTopOU();
            // force=true backs up even if a backup was made today. The new backup's id comes back
            // as the message.
            JToken saved = Get("T_SaveDataBase?force=true");
            Assert.That((bool)saved["success"], Is.True, (string)saved["message"]);
            int id = int.Parse((string)saved["message"]);
            // Without force, a second backup on the same day is refused.
            Assert.That((string)Get("T_SaveDataBase?force=")["message"], Is.EqualTo("今天已备份过数据库"));
            JToken item = Get("T_GetDatabaseBackup?IP=&dbName=CityInterface")["root"].First(b => (int)b["ID"] == id);
            // The total after the slash must be 17 for this database.
            Assert.That((string)item["successFailureTotal"], Does.EndWith("/" + 17));
            // The paged list returns the newest backup first, so its id is at least this one.
            Assert.That((int)Get("T_GetDatabaseBackupNew?IP=&dbName=CityInterface&start=0&limit=1")["root"].Single()["ID"], Is.GreaterThanOrEqualTo(id));

            // The download is an Excel workbook. Its FLOW_GROUPS sheet has column names in the
            // first row.
            var workbook = new HSSFWorkbook(new MemoryStream(Site.GetBytes(Service + "T_GetDatabaseBackupDownload?ID=" + id)));
            Assert.That(workbook.GetSheet("FLOW_GROUPS").GetRow(0).GetCell(0).StringCellValue, Is.EqualTo("机构ID"));
            using (var response = Site.Send("GET", Service + "T_GetDatabaseBackupDownload?ID=999999"))
                Assert.That(response.StatusCode, Is.EqualTo(HttpStatusCode.NotFound));

            // A department added after the backup is gone once the backup is put back.
            string ou = AddOU("备份后部门" + id);
            // The restore puts the rows back as they were at backup time, so the department added
            // afterward is gone.
            Assert.That((bool)Get("T_ApplyDatabaseBackup?ID=" + id)["success"], Is.True);
            Assert.That(WorkflowData.Scalar("SELECT COUNT(*) FROM FLOW_GROUPS WHERE 机构ID = @p0", ou), Is.EqualTo(0));
            Assert.That(WorkflowData.Scalar("SELECT COUNT(*) FROM FLOW_GROUPS WHERE 机构ID = 1"), Is.EqualTo(1));

            // Backups are also kept as XML files in CityTemp/default/DatabaseBackup. The first one
            // by name is uploaded again.
            string xml = File.ReadAllText(Directory.GetFiles(Path.Combine(Root, "CityTemp", "default", "DatabaseBackup"), "*.xml").OrderBy(f => f).First());
            // An upload registers a new backup and returns its id, which is higher than the
            // earlier one.
            int uploaded = int.Parse((string)Upload("T_UploadDatabaseBackup", "b.xml", xml)["message"]);
            Assert.That(uploaded, Is.GreaterThan(id));
            // XML that isn't shaped like a backup is refused.
            Assert.That((string)Upload("T_UploadDatabaseBackup", "b.xml", "<a/>")["message"], Does.StartWith("不是数据库备份文件"));

            Assert.That((bool)Get("T_DeleteDatabaseBackup?ID=" + uploaded)["success"], Is.True);
            Assert.That((string)Get("T_DeleteDatabaseBackup?ID=" + uploaded)["message"], Is.EqualTo("备份不存在"));
        }

        [Test]
        public void FilesBesideTheServiceAreUploadedReadPackedDownloadedAndDeleted()
        {
            string folder = "omsfiles" + Guid.NewGuid().ToString("N").Substring(0, 6);
            try
            {
                // directory is relative to Root, and nested folders are created. The message is
                // the saved file's path relative to Root.
                Assert.That((string)Upload("T_UploadFile?directory=" + folder + "%2Fdocs", "a.txt", "hello")["message"], Is.EqualTo(folder + "/docs/a.txt"));
                Upload("T_UploadFile?directory=" + folder, "b.txt", "hi");
                Assert.That((string)Get("T_GetFileOpen?path=" + folder + "%2Fdocs%2Fa.txt")["message"], Is.EqualTo("hello"));
                // Paths outside Root are reported as missing files.
                Assert.That((string)Get("T_GetFileOpen?path=..%2F..%2Fetc%2Fpasswd")["message"], Is.EqualTo("文件不存在"));
                // The size counts bytes in subfolders too: "hello" is 5 bytes and "hi" is 2, which
                // makes 7.
                Assert.That((string)Get("T_GetDirectorySize?directory=" + folder)["message"], Is.EqualTo("7"));
                Assert.That((string)Get("T_GetDirectorySize?directory=..%2F")["message"], Is.EqualTo("文件夹不存在"));

                // The message is the archive's path relative to Root. Its entries are relative to
                // the packed folder.
                string zip = (string)Get("T_GetDirectoryCompress?directory=" + folder)["message"];
                // Entry separators are normalized, since the archive may store backslashes.
                using (var archive = new System.IO.Compression.ZipArchive(new MemoryStream(Site.GetBytes(Service + "CP_DownLoadFile?path=" + Q(zip)))))
                    Assert.That(archive.Entries.Select(e => e.FullName.Replace('\\', '/')), Is.EquivalentTo(new[] { "docs/a.txt", "b.txt" }));
                // The archive is deleted through the path returned above.
                File.Delete(Path.Combine(Root, zip));

                Assert.That((bool)Get("T_DeleteFile?filePath=" + folder + "%2Fb.txt")["success"], Is.True);
                Assert.That(File.Exists(Path.Combine(Root, folder, "b.txt")), Is.False);
                Assert.That((string)Get("T_DeleteFile?filePath=" + folder + "%2Fb.txt")["message"], Is.EqualTo("文件不存在"));
                // A deleted file can no longer be downloaded and gets a 404.
                using (var response = Site.Send("GET", Service + "CP_DownLoadFile?path=" + folder + "%2Fb.txt"))
                    Assert.That(response.StatusCode, Is.EqualTo(HttpStatusCode.NotFound));
            }
            finally
            {
                Directory.Delete(Path.Combine(Root, folder), true);
            }
        }

        [Test]
        public void TheServicesFilesAreCheckedAgainstTheirRecordedDigests()
        {
            // The checklist is absent until the test writes it, and it is deleted again in
            // finally.
            string list = Path.Combine(Solution, "OMS", "FileMD5.json");
            Assert.That((string)Get("Login/CheckFile")["message"], Is.EqualTo("没有文件校验清单"));
            string md5;
            using (var hash = MD5.Create())
                md5 = BitConverter.ToString(hash.ComputeHash(File.ReadAllBytes(Path.Combine(Root, "web", "web.config")))).Replace("-", "").ToLower();
            // The three entries are a correct digest, a wrong one and a missing file. They come
            // back as normal, modified and missing, in list order.
            File.WriteAllText(list, "[{\"file\":\"web.config\",\"fileMD5\":\"" + md5 + "\"},{\"file\":\"bin/CityInterface.dll\",\"fileMD5\":\"00\"},{\"file\":\"none.dll\",\"fileMD5\":\"00\"}]");
            try
            {
                JToken checkedFiles = Get("Login/CheckFile");
                // success is false as soon as any entry doesn't match.
                Assert.That((bool)checkedFiles["success"], Is.False);
                Assert.That(checkedFiles["root"].Select(f => (string)f["state"]), Is.EqualTo(new[] { "正常", "已修改", "不存在" }));
                Assert.That((string)checkedFiles["root"][0]["calMD5"], Is.EqualTo(md5));
            }
            finally
            {
                File.Delete(list);
            }
        }

        [Test]
        public void TheOldMapServicesCacheIsRefreshedFromTheirList()
        {
            string config = Path.Combine(Root, "ConfCenter", "CityInterface", "Servers", "ServiceConfig.xml");
            string schema = Path.Combine(Root, "ConfCenter", "CityInterface", "GISSchema", "ServiceTemplate.xsd");
            // Both files are restored in finally, because the test rewrites one and deletes the
            // other.
            string before = File.ReadAllText(config), xsd = File.ReadAllText(schema);
            try
            {
                Assert.That((string)Get("L_CanRefreshOldMapServiceCache")["message"], Is.EqualTo("true"));
                // A refresh reports how many Server elements the list holds.
                Assert.That((string)Get("I_RefreshMapServiceCache")["message"], Is.EqualTo(XDocument.Parse(before).Root.Elements("Server").Count().ToString()));
                var list = XDocument.Parse(before);
                // The list is replaced by a single typed Server entry, so the refresh must report
                // 1.
                list.Root.RemoveNodes();
                list.Root.Add(XElement.Parse("<Server xmlns:xsi=\"http://www.w3.org/2001/XMLSchema-instance\" xmlns:gis=\"http://Peldavia.MapGISCitySvr.Xsd\" xsi:type=\"gis:_ServiceObj\">"
                    + "<gis:ServiceName>pipe</gis:ServiceName><gis:Describe>管网</gis:Describe><gis:ConfigFile>pipe.xml</gis:ConfigFile></Server>"));
                list.Save(config);
                Assert.That((string)Get("I_RefreshMapServiceCache")["message"], Is.EqualTo("1"));

                // Without the schema, refreshing is reported as impossible, and the refresh itself
                // says the old configuration is missing.
                File.Delete(schema);
                Assert.That((string)Get("L_CanRefreshOldMapServiceCache")["message"], Is.EqualTo("false"));
                Assert.That((string)Get("I_RefreshMapServiceCache")["message"], Is.EqualTo("旧版地图服务配置不存在"));
            }
            finally
            {
                File.WriteAllText(schema, xsd);
                File.WriteAllText(config, before);
            }
        }
    }
}
