using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using System.ServiceModel.Channels;
using System.ServiceModel.Web;
using System.Text;
using System.Xml;
using CityServer.Lawer;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace CityServer.OMS
{
    /// <summary>
    /// The console's tools (T_: its own configuration, the database and file backups, the files
    /// beside the service), the service configuration files of the solution (I_), the check of
    /// the service's files (CheckFile) and the refresh of the old map services' cache.
    /// </summary>
    public partial class REST
    {
        private static string Root
        {
            get { return Path.GetFullPath(OMSPath.pathRoot.Replace('\\', '/')); }
        }

        /// <summary>
        /// A path beside the service (relative to the folder that holds it), or null when it would
        /// lead out of that folder.
        /// </summary>
        private static string Beside(string path)
        {
            string root = Root.TrimEnd('/') + "/";
            string full = Path.GetFullPath(Path.Combine(root, (path ?? "").Replace('\\', '/').TrimStart('/')));
            return full == root.TrimEnd('/') || full.StartsWith(root) ? full : null;
        }

        private static string Relative(string full)
        {
            return full.Substring(Root.TrimEnd('/').Length).TrimStart('/');
        }

        /// <summary>
        /// A file of the solution's folder (ConfCenter/solution) or its OMS folder, by name only.
        /// </summary>
        private static string ConfigFile(string folder, string fileName)
        {
            if (string.IsNullOrEmpty(fileName) || fileName != Path.GetFileName(fileName) || fileName.Contains("\\"))
                return null;
            return Path.Combine(folder, fileName);
        }

        private static string SolutionFolder
        {
            get { return Path.Combine(AppHome.ConfigCenter, AppConfigXml.SolutionName); }
        }

        private static string OMSConfigFolder
        {
            get { return Path.Combine(SolutionFolder, "OMS"); }
        }

        private static string ReadBody(Stream stream)
        {
            using (var reader = new StreamReader(stream, Encoding.UTF8))
                return reader.ReadToEnd();
        }

        /// <summary>
        /// Whether a configuration file's new text is well formed for its kind (.xml, .json).
        /// </summary>
        private static string CheckText(string fileName, string text)
        {
            try
            {
                string ext = Path.GetExtension(fileName).ToLower();
                if (ext == ".xml")
                    new XmlDocument().LoadXml(text);
                else if (ext == ".json" || ext == ".txt" && text.TrimStart().StartsWith("{"))
                    JToken.Parse(text);
                return null;
            }
            catch (Exception ex)
            {
                return "文件格式不正确：" + ex.Message;
            }
        }

        /// <summary>
        /// Writes a configuration file, keeping the text it had among the file backups.
        /// </summary>
        private static BaseResult WriteConfig(string file, string text, string functionName)
        {
            string refused = CheckText(file, text);
            if (refused != null)
                return Refuse(refused);
            OMSBackup.SaveFile(file, functionName);
            Directory.CreateDirectory(Path.GetDirectoryName(file));
            File.WriteAllText(file, text, new UTF8Encoding(false));
            return Ok();
        }

        #region 服务集成配置 (I_)

        /// <summary>
        /// The solution's service configuration files (those the configuration centre keeps for
        /// itself left out), named as the centre names them.
        /// </summary>
        private static List<FileBrowser> ServiceFiles(Dictionary<string, string> names, string[] kinds)
        {
            if (!Directory.Exists(SolutionFolder))
                return new List<FileBrowser>();
            return Directory.GetFiles(SolutionFolder)
                .Select(Path.GetFileName)
                .Where(f => kinds.Contains(Path.GetExtension(f).ToLower()) && !EnumCollection.serviceInitExclusionList.Contains(f.ToLower()))
                .OrderBy(f => f)
                .Select(f => new FileBrowser
                {
                    id = f,
                    text = names.ContainsKey(f.ToLower()) ? names[f.ToLower()] : f,
                    path = f,
                    leaf = true,
                    menuType = "serviceConfig",
                    clickType = "file"
                }).ToList();
        }

        public Message I_GetServiceModuleTree(string userMode)
        {
            return Run(() =>
            {
                var root = new FileBrowser { id = "serviceConfig", text = "服务集成配置", expanded = true };
                root.children.AddRange(ServiceFiles(EnumCollection.serviceInitNameList, new[] { ".xml" }));
                root.leaf = root.children.Count == 0;
                return new List<FileBrowser> { root };
            });
        }

        public Message I_WEB5_GetServiceModuleTree()
        {
            return Run(() =>
            {
                var root = new FileBrowser { id = "serviceConfig", text = "服务集成配置", expanded = true };
                root.children.AddRange(ServiceFiles(EnumCollection.serviceInitNameList_Web5, new[] { ".xml", ".json" }));
                root.leaf = root.children.Count == 0;
                return new List<FileBrowser> { root };
            });
        }

        private static string ServiceFile(string fileName)
        {
            string file = ConfigFile(SolutionFolder, fileName);
            return file == null || EnumCollection.serviceInitExclusionList.Contains(fileName.ToLower()) ? null : file;
        }

        /// <summary>
        /// A service configuration file's text (message).
        /// </summary>
        public Message I_GetServiceConfig(string fileName)
        {
            return Run(() =>
            {
                string file = ServiceFile(fileName);
                if (file == null || !File.Exists(file))
                    return Refuse("配置文件不存在");
                return Ok(File.ReadAllText(file, Encoding.UTF8));
            });
        }

        /// <summary>
        /// A service configuration file's new text (the body), when well formed.
        /// </summary>
        public Message I_SetServiceConfig(string fileName, Stream requestStream)
        {
            return Run(() =>
            {
                string file = ServiceFile(fileName);
                if (file == null || !File.Exists(file))
                    return Refuse("配置文件不存在");
                return WriteConfig(file, ReadBody(requestStream), "I_SetServiceConfig");
            });
        }

        /// <summary>
        /// Whether ServiceConfig.xml passes its schema; looked at before SvrTool is touched, as
        /// SvrTool reads the file when it is first used and stays unusable if that fails.
        /// </summary>
        private static bool OldServiceConfigValid(out string message)
        {
            message = "";
            string config = EnvironmentTool.ServersPath + "ServiceConfig.xml", schema = EnvironmentTool.GISSchemaPath + "ServiceTemplate.xsd";
            if (!File.Exists(config) || !File.Exists(schema))
            {
                message = "旧版地图服务配置不存在";
                return false;
            }
            var check = new XsdHelpTool();
            if (!check.IsXmlValidate(config, schema))
            {
                message = check.ValidateMessage;
                return false;
            }
            return true;
        }

        /// <summary>
        /// Whether the old map services' configuration (Servers/ServiceConfig.xml, checked against
        /// GISSchema/ServiceTemplate.xsd) can be read into the cache: message "true" or "false".
        /// </summary>
        public Message L_CanRefreshOldMapServiceCache()
        {
            return Run(() =>
            {
                string why;
                bool can = OldServiceConfigValid(out why);
                return new BaseResult { success = true, message = can.ToString().ToLower(), messageEx = why };
            });
        }

        /// <summary>
        /// Reads the old map services' configuration into the cache again; the message is the
        /// number of services. The cache is the one the old services check their names against
        /// (the Lawer's SvrTool, of which the OMS's is a copy).
        /// </summary>
        public Message I_RefreshMapServiceCache()
        {
            return Run(() =>
            {
                string why;
                if (!OldServiceConfigValid(out why))
                    return Refuse(why);
                Peldavia.MapGISCitySvr.Lawer.Base.SvrTool.RealRefresh();
                return Ok(Peldavia.MapGISCitySvr.Lawer.Base.SvrTool.DicNameCache.SvrInfo.Count.ToString());
            });
        }

        #endregion

        #region 工具 (T_)

        /// <summary>
        /// The tools: the OMS configuration files (OMS folder of the solution), the database
        /// backups, the file backups and the files beside the service.
        /// </summary>
        public Message T_GetToolModuleTree(string userMode)
        {
            return Run(() =>
            {
                var config = new ToolModuleTreeItem { id = "omsConfig", text = "OMS数据转储配置", menuType = "omsConfig", expanded = true };
                if (Directory.Exists(OMSConfigFolder))
                {
                    config.children.AddRange(Directory.GetFiles(OMSConfigFolder).Select(Path.GetFileName).OrderBy(f => f)
                        .Select(f => new ToolModuleTreeItem { id = f, text = f, leaf = true, menuType = "omsConfigFile", clickType = "file" }));
                }
                config.leaf = config.children.Count == 0;
                return new List<ToolModuleTreeItem>
                {
                    config,
                    new ToolModuleTreeItem { id = "databaseBackup", text = "数据库备份", leaf = true, menuType = "databaseBackup" },
                    new ToolModuleTreeItem { id = "fileBackup", text = "文件备份", leaf = true, menuType = "fileBackup" },
                    new ToolModuleTreeItem { id = "fileManage", text = "文件管理", leaf = true, menuType = "fileManage" }
                };
            });
        }

        /// <summary>
        /// A file of the solution's OMS folder (OMSConfig.txt, OMSState.txt...): its text.
        /// </summary>
        public Message T_GetOMSConfig(string fileName)
        {
            return Run(() =>
            {
                string file = ConfigFile(OMSConfigFolder, fileName);
                if (file == null || !File.Exists(file))
                    return Refuse("配置文件不存在");
                return Ok(File.ReadAllText(file, Encoding.UTF8));
            });
        }

        /// <summary>
        /// A file of the solution's OMS folder gets the body as its text (made when new).
        /// </summary>
        public Message T_SetOMSConfig(string fileName, Stream requestStream)
        {
            return Run(() =>
            {
                string file = ConfigFile(OMSConfigFolder, fileName);
                if (file == null)
                    return Refuse("配置文件名不正确");
                return WriteConfig(file, ReadBody(requestStream), "T_SetOMSConfig");
            });
        }

        /// <summary>
        /// Backs the OMS tables of the main database up, once a day unless forced ("true").
        /// </summary>
        public Message T_SaveDataBase(string force)
        {
            return Run(() =>
            {
                var conn = new System.Data.SqlClient.SqlConnectionStringBuilder(ConnectionStringManager.WorkflowConnectionString);
                string today = DateTime.Now.ToString("yyyy-MM-dd");
                if (!string.Equals(force, "true", StringComparison.OrdinalIgnoreCase)
                    && OMSBackup.Databases().Any(i => i.IP == conn.DataSource && i.dbName == conn.InitialCatalog && i.saveTime.StartsWith(today)))
                    return Refuse("今天已备份过数据库");
                SaveDatabaseIndexItem item = OMSBackup.SaveDatabase();
                return Ok(item.ID.ToString());
            });
        }

        private static ToolGetDatabaseBackupResult DatabaseBackups(string IP, string dbName, int start, int limit)
        {
            var items = OMSBackup.Databases()
                .Where(i => (string.IsNullOrEmpty(IP) || i.IP == IP) && (string.IsNullOrEmpty(dbName) || i.dbName == dbName))
                .OrderByDescending(i => i.ID).ToList();
            var result = new ToolGetDatabaseBackupResult { success = true, totalProperty = items.Count };
            result.root.AddRange(items.Skip(start).Take(limit).Select(i => new ToolGetDatabaseBackupItem
            {
                ID = i.ID, saveTime = i.saveTime, IP = i.IP, dbName = i.dbName, size = i.size, xlsSize = i.xlsSize, successFailureTotal = i.successFailureTotal
            }));
            return result;
        }

        public Message T_GetDatabaseBackup(string IP, string dbName)
        {
            return Run(() => DatabaseBackups(IP, dbName, 0, int.MaxValue));
        }

        public Message T_GetDatabaseBackupNew(string IP, string dbName, int start, int limit)
        {
            return Run(() => DatabaseBackups(IP, dbName, start, limit));
        }

        /// <summary>
        /// A database backup's workbook (.xls).
        /// </summary>
        public Stream T_GetDatabaseBackupDownload(int ID)
        {
            SaveDatabaseIndexItem item = OMSBackup.DatabaseItem(ID);
            string file = item == null ? null : Path.ChangeExtension(OMSBackup.DatabaseBackupPath + item.fileName, ".xls");
            if (file == null || !File.Exists(file))
                throw new WebFaultException(System.Net.HttpStatusCode.NotFound);
            return Download(file);
        }

        private static Stream Download(string file)
        {
            var response = WebOperationContext.Current.OutgoingResponse;
            response.ContentType = "application/octet-stream";
            response.Headers.Add("Content-Disposition", "attachment; filename=" + Uri.EscapeDataString(Path.GetFileName(file)));
            return new MemoryStream(File.ReadAllBytes(file));
        }

        public Message T_DeleteDatabaseBackup(int ID)
        {
            return Run(() =>
            {
                if (OMSBackup.DatabaseItem(ID) == null)
                    return Refuse("备份不存在");
                OMSBackup.DeleteDatabase(ID);
                return Ok();
            });
        }

        /// <summary>
        /// Puts a database backup back; what the tables held is backed up first.
        /// </summary>
        public Message T_ApplyDatabaseBackup(int ID)
        {
            return Run(() =>
            {
                SaveDatabaseIndexItem item = OMSBackup.DatabaseItem(ID);
                if (item == null || !File.Exists(OMSBackup.DatabaseBackupPath + item.fileName))
                    return Refuse("备份不存在");
                OMSBackup.SaveDatabase();
                return Ok(OMSBackup.ApplyDatabase(item).ToString());
            });
        }

        /// <summary>
        /// Adds an uploaded database backup (the filedata part of a form: a backup's XML).
        /// </summary>
        public Message T_UploadDatabaseBackup(Stream requestStream)
        {
            return Run(() =>
            {
                var upload = new HttpMultipartParser(requestStream, "filedata");
                var ds = new DataSet();
                try
                {
                    ds.ReadXml(new MemoryStream(upload.FileContents), XmlReadMode.ReadSchema);
                }
                catch (Exception ex)
                {
                    return Refuse("不是数据库备份文件：" + ex.Message);
                }
                int tables = ds.Tables.Cast<DataTable>().Count(t => EnumCollection.OMSTableList.ContainsKey(t.TableName));
                if (tables == 0)
                    return Refuse("不是数据库备份文件");
                Directory.CreateDirectory(OMSBackup.DatabaseBackupPath);
                string file = OMSBackup.DatabaseBackupPath + DateTime.Now.ToString("yyyyMMddHHmmssfff") + ".xml";
                File.WriteAllBytes(file, upload.FileContents);
                return Ok(OMSBackup.AddDatabase(file, tables, EnumCollection.OMSTableList.Count - tables).ID.ToString());
            });
        }

        private static ToolGetFileBackupResult FileBackups(string fileName, int start, int limit)
        {
            var items = OMSBackup.Files().Where(i => string.IsNullOrEmpty(fileName) || string.Equals(i.fileName, fileName, StringComparison.OrdinalIgnoreCase))
                .OrderByDescending(i => i.ID).ToList();
            var result = new ToolGetFileBackupResult { success = true, totalProperty = items.Count };
            result.root.AddRange(items.Skip(start).Take(limit).Select(i => new ToolGetFileBackupItem
            {
                ID = i.ID, saveTime = i.saveTime, functionName = i.functionName, fileName = i.fileName, filePath = Relative(i.filePath)
            }));
            return result;
        }

        public Message T_GetFileBackup(string fileName)
        {
            return Run(() => FileBackups(fileName, 0, int.MaxValue));
        }

        public Message T_GetFileBackupNew(string fileName, int start, int limit)
        {
            return Run(() => FileBackups(fileName, start, limit));
        }

        /// <summary>
        /// A file backup's lines (baseText) beside the file's lines now (newText).
        /// </summary>
        public Message T_GetFileBackupCompare(int ID)
        {
            return Run(() =>
            {
                SaveFileIndexItem item = OMSBackup.FileItem(ID);
                if (item == null || !File.Exists(OMSBackup.FileCopy(item)))
                    return Refuse("备份不存在");
                return new ToolCompareFileBackupResult
                {
                    success = true,
                    baseText = File.ReadAllLines(OMSBackup.FileCopy(item), Encoding.UTF8),
                    newText = File.Exists(item.filePath) ? File.ReadAllLines(item.filePath, Encoding.UTF8) : new string[0]
                };
            });
        }

        public Message T_DeleteFileBackup(int ID)
        {
            return Run(() =>
            {
                if (OMSBackup.FileItem(ID) == null)
                    return Refuse("备份不存在");
                OMSBackup.DeleteFile(ID);
                return Ok();
            });
        }

        /// <summary>
        /// Puts a file backup back in its place; what the file held is backed up first.
        /// </summary>
        public Message T_ApplyFileBackup(int ID)
        {
            return Run(() =>
            {
                SaveFileIndexItem item = OMSBackup.FileItem(ID);
                if (item == null || !File.Exists(OMSBackup.FileCopy(item)))
                    return Refuse("备份不存在");
                OMSBackup.SaveFile(item.filePath, "T_ApplyFileBackup");
                Directory.CreateDirectory(Path.GetDirectoryName(item.filePath));
                File.Copy(OMSBackup.FileCopy(item), item.filePath, true);
                return Ok(Relative(item.filePath));
            });
        }

        /// <summary>
        /// A text file beside the service: its text (message).
        /// </summary>
        public Message T_GetFileOpen(string path)
        {
            return Run(() =>
            {
                string file = Beside(path);
                if (file == null || !File.Exists(file))
                    return Refuse("文件不存在");
                return Ok(File.ReadAllText(file, Encoding.UTF8));
            });
        }

        /// <summary>
        /// Packs a folder beside the service into a zip in the solution's temporary folder; the
        /// message is the zip's path, for CP_DownLoadFile.
        /// </summary>
        public Message T_GetDirectoryCompress(string directory)
        {
            return Run(() =>
            {
                string folder = Beside(directory);
                if (folder == null || !Directory.Exists(folder))
                    return Refuse("文件夹不存在");
                string zips = OMSPath.pathCityTempSolution.Replace('\\', '/') + "Compress/";
                Directory.CreateDirectory(zips);
                string zip = Path.GetFullPath(zips + new DirectoryInfo(folder).Name + "_" + DateTime.Now.ToString("yyyyMMddHHmmssfff") + ".zip");
                new ICSharpCode.SharpZipLib.Zip.FastZip().CreateZip(zip, folder, true, null);
                return Ok(Relative(zip));
            });
        }

        /// <summary>
        /// Stores the filedata part of a form in a folder beside the service.
        /// </summary>
        public Message T_UploadFile(string directory, Stream requestStream)
        {
            return Run(() =>
            {
                string folder = Beside(directory);
                if (folder == null)
                    return Refuse("文件夹不存在");
                var upload = new HttpMultipartParser(requestStream, "filedata");
                string name = Path.GetFileName((upload.Filename ?? "").Replace('\\', '/'));
                if (string.IsNullOrEmpty(name))
                    return Refuse("没有上传文件");
                Directory.CreateDirectory(folder);
                string file = Path.Combine(folder, name);
                OMSBackup.SaveFile(file, "T_UploadFile");
                File.WriteAllBytes(file, upload.FileContents);
                return Ok(Relative(file));
            });
        }

        /// <summary>
        /// Deletes a file beside the service; it is kept among the file backups.
        /// </summary>
        public Message T_DeleteFile(string filePath)
        {
            return Run(() =>
            {
                string file = Beside(filePath);
                if (file == null || !File.Exists(file))
                    return Refuse("文件不存在");
                OMSBackup.SaveFile(file, "T_DeleteFile");
                File.Delete(file);
                return Ok();
            });
        }

        /// <summary>
        /// The size of a folder beside the service, its files and sub-folders (message, bytes).
        /// </summary>
        public Message T_GetDirectorySize(string directory)
        {
            return Run(() =>
            {
                string folder = Beside(directory);
                if (folder == null || !Directory.Exists(folder))
                    return Refuse("文件夹不存在");
                return Ok(new DirectoryInfo(folder).GetFiles("*", SearchOption.AllDirectories).Sum(f => f.Length).ToString());
            });
        }

        /// <summary>
        /// A file beside the service, to download.
        /// </summary>
        public Stream CP_DownLoadFile(string path)
        {
            string file = Beside(path);
            if (file == null || !File.Exists(file))
                throw new WebFaultException(System.Net.HttpStatusCode.NotFound);
            return Download(file);
        }

        #endregion

        /// <summary>
        /// Checks the service's files against the digests the release recorded (the solution's
        /// OMS/FileMD5.json: [{file, fileMD5}], files relative to the service's folder): each
        /// with the digest it has now, its time and state 正常, 已修改 or 不存在.
        /// </summary>
        public Message CheckFile()
        {
            return Run(() =>
            {
                string list = Path.Combine(OMSConfigFolder, "FileMD5.json");
                if (!File.Exists(list))
                    return Refuse("没有文件校验清单");
                var items = JsonConvert.DeserializeObject<List<VersionValidItem>>(File.ReadAllText(list, Encoding.UTF8)) ?? new List<VersionValidItem>();
                string site = AppDomain.CurrentDomain.BaseDirectory;
                foreach (var item in items)
                {
                    string file = Path.Combine(site, (item.file ?? "").Replace('\\', '/'));
                    if (!File.Exists(file))
                    {
                        item.state = "不存在";
                        continue;
                    }
                    using (var md5 = MD5.Create())
                    using (var stream = File.OpenRead(file))
                        item.calMD5 = BitConverter.ToString(md5.ComputeHash(stream)).Replace("-", "").ToLower();
                    item.lastWriteTime = File.GetLastWriteTime(file).ToString("yyyy-MM-dd HH:mm:ss");
                    item.state = string.Equals(item.calMD5, item.fileMD5, StringComparison.OrdinalIgnoreCase) ? "正常" : "已修改";
                }
                return new { success = items.All(i => i.state == "正常"), message = "", root = items, totalProperty = items.Count };
            });
        }
    }
}
