/*
 * Manages the solution settings kept in files: the solution folders under the configuration
 * centre, the connections in the current solution's ConnectionString.xml, the console login in
 * OMSConfig.txt, the connection records in ConnRecord.json and the switches in OMSState.txt. Each
 * file is read fresh, changed in memory and written whole, and every connection-file write is
 * followed by ConnectionStringManager.ReLoad. Passwords from the client are decrypted with their
 * keyID before use, and lists send them back through ListedPassword. Database initialisation runs
 * the chosen script folder on a background task guarded by initDBLock, writing a log that
 * S_GetInitDBLog polls until the end line appears.
 */
using System;
using System.Collections.Generic;
using System.Data.Common;
using System.Data.SqlClient;
using System.IO;
using System.Linq;
using System.Net;
using System.ServiceModel.Channels;
using System.Text;
using System.Threading.Tasks;
using System.Xml;
using System.Xml.Linq;
using CityServer.Lawer;
using MongoDB.Bson;
using MongoDB.Driver;
using Newtonsoft.Json;

namespace CityServer.OMS
{
    /// <summary>
    /// The OMS service's solution and object-relation operations (S_): the solutions of the
    /// configuration centre, the solution's connections (SQL Server, Oracle, MongoDB, URL: the
    /// elements of its ConnectionString.xml, named by the connection, their dbType attribute the
    /// kind), the console's login configuration (OMSConfig), the database initialisation (the
    /// scripts under DbInit\Install\SQL\&lt;folder&gt;, the connection records and the log of a run)
    /// and the switches of OMS/OMSState.txt. Passwords come RSA-encrypted under keyID (or plain, as
    /// 048's RSADecrypt passes them); a list encrypts them with the client's publicKey, or hides them.
    /// </summary>
    public partial class REST
    {
        #region 开关（OMS/OMSState.txt）

        /// <summary>Sets a switch of the solution's OMS/OMSState.txt (the file OMSState reads).</summary>
        private static void SetOMSState(string key, string value)
        {
            // Copies the switches OMSState currently holds, changes one key and writes the whole
            // set back as JSON, so the other switches survive. OMSState.state itself is not
            // changed by this method.
            var states = new Dictionary<string, string>(OMSState.state);
            states[key] = value;
            // CreateDirectory does nothing when the folder already exists; without it, the first
            // write on a fresh installation would fail.
            Directory.CreateDirectory(OMSPath.pathOMSConfig);
            File.WriteAllText(OMSPath.pathOMSConfig + "OMSState.txt", JsonConvert.SerializeObject(states), Encoding.UTF8);
        }

        private static string OMSStateOr(string key, string defaultValue)
        {
            // An empty or null value counts as unset and yields the default. For example,
            // MaxConnectionRecordCount with no value gives 10.
            string value = OMSState.state[key];
            return string.IsNullOrEmpty(value) ? defaultValue : value;
        }

        /// <summary>A password for a list: encrypted with the client's public key, else hidden.</summary>
        private static string ListedPassword(string password, string publicKey)
        {
            // An empty password stays empty, so the list shows nothing where none is set. Without
            // a key the length is kept: a six-letter password shows as six asterisks, the form
            // S_SetOMSLoginConfig treats as unchanged.
            if (string.IsNullOrEmpty(password)) return "";
            return string.IsNullOrEmpty(publicKey) ? new string('*', password.Length) : CityServer.Lawer.EncryptHelper.RSAEncrypt(password, publicKey);
        }

        #endregion

        #region 应用方案

        /// <summary>The solutions: the folders of the configuration centre that hold a ConnectionString.xml.</summary>
        private static List<string> Solutions()
        {
            // A folder counts as a solution only if it holds ConnectionString.xml. Names are
            // sorted ordinally, so "B" comes before "a".
            return Directory.GetDirectories(AppHome.ConfigCenter)
                .Where(d => File.Exists(Path.Combine(d, "ConnectionString.xml")))
                .Select(d => Path.GetFileName(d)).OrderBy(n => n, StringComparer.Ordinal).ToList();
        }

        public Message S_GetSolutionList()
        {
            // message carries the name of the solution in use, and current marks that same
            // solution in the list.
            return Run(() => new
            {
                success = true,
                message = AppConfigXml.SolutionName,
                root = Solutions().Select(s => new { text = s, value = s, current = s == AppConfigXml.SolutionName }).ToList()
            });
        }

        /// <summary>The module's menu: the solutions (the one in use marked "current"), the connections, the login configuration, the database initialisation, the logs, the versions and the packages.</summary>
        public Message S_GetSolutionModuleTree()
        {
            return Run(() =>
            {
                // The leaf helper reuses the id as the icon class, so every leaf built by it has
                // iconCls equal to its id.
                Func<string, string, ToolModuleTreeItem> leaf = (id, text) => new ToolModuleTreeItem { id = id, text = text, iconCls = id, leaf = true };
                var solutions = new ToolModuleTreeItem { id = "solution", text = "应用方案", iconCls = "solution", expanded = true };
                foreach (string s in Solutions())
                {
                    // clickType is "current" for the solution in use and empty for every other
                    // one.
                    solutions.children.Add(new ToolModuleTreeItem { id = "solution_" + s, text = s, iconCls = "solution", leaf = true, menuType = "solution", clickType = s == AppConfigXml.SolutionName ? "current" : "" });
                }
                var relations = new ToolModuleTreeItem { id = "relation", text = "对象关系", iconCls = "relation", expanded = true };
                relations.children.AddRange(new[] { leaf("sqlserver", "SQLServer"), leaf("oracle", "Oracle"), leaf("mongodb", "MongoDB"), leaf("url", "URL") });
                var logs = new ToolModuleTreeItem { id = "log", text = "日志管理", iconCls = "log", expanded = true };
                logs.children.AddRange(new[] { leaf("operationLog", "操作日志"), leaf("errorLog", "错误日志"), leaf("serviceLog", "业务请求日志"), leaf("loginLog", "用户登录日志") });
                return new List<ToolModuleTreeItem> { solutions, relations, leaf("loginConfig", "OMS登录配置"), leaf("initDB", "数据库初始化"), logs, leaf("version", "版本限制"), leaf("package", "升级包") };
            });
        }

        /// <summary>Makes another solution of the configuration centre the one in use (ConfCenter/app.xml).</summary>
        public Message S_ChangeSolution(string solution)
        {
            return Run(() =>
            {
                // Only the folder names Solutions lists are accepted, so a name that is not a
                // solution, or a path, is refused before the setting changes.
                if (!Solutions().Contains(solution)) return Refuse("解决方案" + solution + "不存在");
                AppConfigXml.SetSolution(solution);
                // The reload follows the switch so that connection lookups are redone after the
                // solution changes.
                ConnectionStringManager.ReLoad();
                return Ok(solution);
            });
        }

        #endregion

        #region 对象关系（ConnectionString.xml）

        private static string ConnectionFile
        {
            // The path is rebuilt from AppConfigXml.SolutionName on every read, so after
            // S_ChangeSolution every connection method works on the new solution's file.
            get { return AppHome.ConfigCenter + "\\" + AppConfigXml.SolutionName + "\\ConnectionString.xml"; }
        }

        private static XDocument LoadConnections()
        {
            // PreserveWhitespace keeps the file's layout when it is saved again. A solution
            // without the file gets a configuration root holding a newline, so the first add is
            // laid out the same way as in a loaded file.
            return File.Exists(ConnectionFile) ? XDocument.Load(ConnectionFile, LoadOptions.PreserveWhitespace) : new XDocument(new XElement("configuration", new XText("\n")));
        }

        private static void SaveConnections(XDocument doc)
        {
            // Every change in this region goes through this save-then-reload pair, which keeps
            // ConnectionStringManager in step with the file.
            doc.Save(ConnectionFile);
            ConnectionStringManager.ReLoad();
        }

        /// <summary>Whether an &lt;encrypted&gt;true&lt;/encrypted&gt; before the element makes its text Base64 (as ConnectionStringManager reads it).</summary>
        private static bool Encrypted(XElement element)
        {
            // The marker is any earlier sibling named encrypted whose text is true, so one marker
            // near the top covers every connection after it.
            return element.ElementsBeforeSelf().Any(e => e.Name.LocalName == "encrypted" && e.Value == "true");
        }

        private static string ConnectionValue(XElement element)
        {
            // Encoding.Default depends on the machine. SaveConnection encodes with the same
            // encoding, so values written and read on one server match.
            return Encrypted(element) ? Encoding.Default.GetString(Convert.FromBase64String(element.Value)) : element.Value;
        }

        private static IEnumerable<XElement> Connections(XDocument doc, string dbType)
        {
            // The kind is read from the first attribute, whatever its name, and compared ignoring
            // case. The encrypted marker is skipped, and an element with no attribute is never
            // listed.
            return doc.Root.Elements().Where(e => e.Name.LocalName != "encrypted" && e.FirstAttribute != null && string.Equals(e.FirstAttribute.Value, dbType, StringComparison.OrdinalIgnoreCase));
        }

        private static XElement Connection(XDocument doc, string name)
        {
            // The search looks across all kinds, so a name held by an Oracle connection also
            // blocks a SQL Server one of the same name. The name encrypted never matches.
            return doc.Root.Elements().FirstOrDefault(e => e.Name.LocalName == name && name != "encrypted");
        }

        private static XElement NewConnection(string name, string dbType, string value, params XAttribute[] more)
        {
            try
            {
                // The connection name becomes the element name, so it must be a valid XML name. A
                // name such as 1db, or one containing a space, fails here with the name message,
                // and null is checked as an empty string, which fails too.
                XmlConvert.VerifyName(name ?? "");
            }
            catch (XmlException)
            {
                throw new Exception("连接名称" + name + "不合法");
            }
            // encrypted is reserved for the marker that Encrypted looks for.
            if (name == "encrypted") throw new Exception("连接名称" + name + "不合法");
            // dbType is written as the first attribute, which is where Connections reads the kind
            // from; extra attributes, such as MongoDB's type, follow it.
            var element = new XElement(name, new XAttribute("dbType", dbType), more, value);
            return element;
        }

        /// <summary>Adds (oldName null) or replaces the connection oldName of the kind dbType.</summary>
        private static BaseResult SaveConnection(string oldName, string name, string dbType, string value, params XAttribute[] more)
        {
            XDocument doc = LoadConnections();
            XElement element = NewConnection(name, dbType, value, more);
            // When editing, the old element is looked up only among connections of the same kind,
            // so an oldName of another kind is reported as missing.
            XElement old = oldName == null ? null : Connections(doc, dbType).FirstOrDefault(e => e.Name.LocalName == oldName);
            if (oldName != null && old == null) return Refuse("连接" + oldName + "不存在");
            // A new name must not be held by a connection of any kind. Keeping the same name skips
            // this check, because the old element is about to be replaced.
            if (name != oldName && Connection(doc, name) != null) return Refuse("连接名称" + name + "已存在");
            // The value is stored as Base64 when the replaced element was encrypted or, for a new
            // element, when the file has any encrypted marker set to true. Since && binds tighter
            // than ||, the test reads (old and encrypted) or (new and file marked).
            if (old != null && Encrypted(old) || old == null && doc.Root.Elements().Any(e => e.Name.LocalName == "encrypted" && e.Value == "true"))
            {
                element.Value = Convert.ToBase64String(Encoding.Default.GetBytes(value));
            }
            if (old != null) old.ReplaceWith(element);
            else doc.Root.Add(new XText("  "), element, new XText("\n"));
            SaveConnections(doc);
            return Ok(name);
        }

        private static string SqlServerConnString(string ip, string dbName, string userName, string password)
        {
            // Null parts become empty strings before they reach the builder's setters. The builder
            // quotes any value that holds a separator.
            return new SqlConnectionStringBuilder { DataSource = ip ?? "", InitialCatalog = dbName ?? "", UserID = userName ?? "", Password = password ?? "" }.ConnectionString;
        }

        private static string Key(DbConnectionStringBuilder builder, string key)
        {
            object value;
            // DbConnectionStringBuilder looks keys up ignoring case. Single quotes around the
            // value are trimmed, and a missing key gives an empty string.
            return builder.TryGetValue(key, out value) ? Convert.ToString(value).Trim('\'') : "";
        }

        public Message S_GetSQLServerConnString(string publicKey)
        {
            return Run(() => new
            {
                success = true,
                message = "",
                root = Connections(LoadConnections(), "sqlserver").Select(e =>
                {
                    // The generic builder parses whatever is stored, so keys are read by their
                    // spelled-out names. A string that uses database instead of initial catalog is
                    // still shown through the fallback below.
                    var builder = new DbConnectionStringBuilder { ConnectionString = ConnectionValue(e) };
                    string dbName = Key(builder, "initial catalog");
                    return new
                    {
                        name = e.Name.LocalName,
                        ip = Key(builder, "data source"),
                        dbName = dbName.Length > 0 ? dbName : Key(builder, "database"),
                        userName = Key(builder, "user id"),
                        password = ListedPassword(Key(builder, "password"), publicKey)
                    };
                }).ToList()
            });
        }

        public Message S_AddSQLServerConnString(string name, string ip, string dbName, string userName, string password, string keyID)
        {
            // The password is decrypted before it is built into the connection string.
            return Run(() => SaveConnection(null, name, "sqlserver", SqlServerConnString(ip, dbName, userName, CityServer.Lawer.EncryptHelper.RSADecrypt(password, keyID))));
        }

        public Message S_EditSQLServerConnString(string oldName, string name, string ip, string dbName, string userName, string password, string keyID)
        {
            return Run(() => SaveConnection(oldName, name, "sqlserver", SqlServerConnString(ip, dbName, userName, CityServer.Lawer.EncryptHelper.RSADecrypt(password, keyID))));
        }

        /// <summary>Deletes a connection of any kind.</summary>
        public Message S_DeleteConnString(string name)
        {
            return Run(() =>
            {
                XDocument doc = LoadConnections();
                XElement element = Connection(doc, name);
                if (element == null) return Refuse("连接" + name + "不存在");
                // The whitespace text before the element is removed with it, so a delete leaves no
                // blank indented line.
                if (element.PreviousNode is XText) element.PreviousNode.Remove();
                element.Remove();
                SaveConnections(doc);
                return Ok(name);
            });
        }

        private static XElement NamedConnection(string name, string dbType)
        {
            // Lookups for tests are limited to the kind the caller names, so testing a SQL Server
            // name as Oracle reports the connection as missing.
            XElement element = Connections(LoadConnections(), dbType).FirstOrDefault(e => e.Name.LocalName == name);
            if (element == null) throw new Exception("连接" + name + "不存在");
            return element;
        }

        public Message S_GetSQLServerConnectionTest(string name)
        {
            return Run(() =>
            {
                // Opening and disposing the connection is the whole test; a failure to open throws
                // and becomes the failed answer.
                using (var connection = new SqlConnection(ConnectionValue(NamedConnection(name, "sqlserver"))))
                {
                    connection.Open();
                }
                return Ok("连接成功");
            });
        }

        private static string OracleConnString(string dbName, string userName, string password)
        {
            return new DbConnectionStringBuilder { { "Data Source", dbName ?? "" }, { "User ID", userName ?? "" }, { "Password", password ?? "" } }.ConnectionString;
        }

        public Message S_GetOracleConnString()
        {
            return Run(() => new
            {
                success = true,
                message = "",
                root = Connections(LoadConnections(), "oracle").Select(e =>
                {
                    var builder = new DbConnectionStringBuilder { ConnectionString = ConnectionValue(e) };
                    // No public key is passed, so Oracle passwords are always answered as
                    // asterisks.
                    return new { name = e.Name.LocalName, dbName = Key(builder, "data source"), userName = Key(builder, "user id"), password = ListedPassword(Key(builder, "password"), null) };
                }).ToList()
            });
        }

        public Message S_AddOracleConnString(string name, string dbName, string userName, string password, string keyID)
        {
            return Run(() => SaveConnection(null, name, "oracle", OracleConnString(dbName, userName, CityServer.Lawer.EncryptHelper.RSADecrypt(password, keyID))));
        }

        public Message S_EditOracleConnString(string oldName, string name, string dbName, string userName, string password, string keyID)
        {
            return Run(() => SaveConnection(oldName, name, "oracle", OracleConnString(dbName, userName, CityServer.Lawer.EncryptHelper.RSADecrypt(password, keyID))));
        }

        /// <summary>Opens the Oracle connection (System.Data.OracleClient: it needs Oracle's client library on the server).</summary>
        public Message S_GetOracleConnectionTest(string name)
        {
            return Run(() =>
            {
#pragma warning disable 618
                using (var connection = new System.Data.OracleClient.OracleConnection(ConnectionValue(NamedConnection(name, "oracle"))))
#pragma warning restore 618
                {
                    connection.Open();
                }
                return Ok("连接成功");
            });
        }

        /// <summary>mongodb://[user:password@]ip:port/dbName[?replicaSet=name]</summary>
        private static string MongoUrlOf(string ip, string port, string dbName, string userName, string password, string replicaSet)
        {
            // An empty port means 27017, while a port that is not a number makes int.Parse throw.
            // MongoUrlBuilder.ToString produces the stored URL.
            var builder = new MongoUrlBuilder { Server = new MongoServerAddress(ip, int.Parse(string.IsNullOrEmpty(port) ? "27017" : port)), DatabaseName = dbName };
            // Credentials are written only when a user name is given; a password sent without one
            // is dropped.
            if (!string.IsNullOrEmpty(userName))
            {
                builder.Username = userName;
                builder.Password = password;
            }
            if (!string.IsNullOrEmpty(replicaSet)) builder.ReplicaSetName = replicaSet;
            return builder.ToString();
        }

        public Message S_GetMongoDBConnString(string publicKey)
        {
            return Run(() => new
            {
                success = true,
                message = "",
                root = Connections(LoadConnections(), "mongodb").Select(e =>
                {
                    // Each stored value is parsed back into its parts. A value MongoUrl cannot
                    // parse throws and fails the whole list.
                    var url = new MongoUrl(ConnectionValue(e));
                    return new
                    {
                        name = e.Name.LocalName,
                        ip = url.Server.Host,
                        port = url.Server.Port.ToString(),
                        dbName = url.DatabaseName,
                        type = (string)e.Attribute("type") ?? "",
                        userName = url.Username ?? "",
                        password = ListedPassword(url.Password, publicKey),
                        replicaSet = url.ReplicaSetName ?? ""
                    };
                }).ToList()
            });
        }

        public Message S_AddMongoDBConnString(string name, string ip, string port, string dbName, string type, string userName, string password, string replicaSet, string keyID)
        {
            // type is kept in its own attribute beside dbType rather than in the URL, and the list
            // reads it back from there.
            return Run(() => SaveConnection(null, name, "mongodb", MongoUrlOf(ip, port, dbName, userName, CityServer.Lawer.EncryptHelper.RSADecrypt(password, keyID), replicaSet), new XAttribute("type", type ?? "")));
        }

        public Message S_EditMongoDBConnString(string oldName, string name, string ip, string port, string dbName, string type, string userName, string password, string replicaSet, string keyID)
        {
            return Run(() => SaveConnection(oldName, name, "mongodb", MongoUrlOf(ip, port, dbName, userName, CityServer.Lawer.EncryptHelper.RSADecrypt(password, keyID), replicaSet), new XAttribute("type", type ?? "")));
        }

        /// <summary>Pings the connection's database (within 5 seconds).</summary>
        public Message S_MongoDBConnectionTest(string name)
        {
            return Run(() =>
            {
                var url = new MongoUrl(ConnectionValue(NamedConnection(name, "mongodb")));
                var settings = MongoClientSettings.FromUrl(url);
                // Both timeouts are cut to five seconds, so a dead server fails the test instead
                // of holding the request for the driver's default wait.
                settings.ServerSelectionTimeout = TimeSpan.FromSeconds(5);
                settings.ConnectTimeout = TimeSpan.FromSeconds(5);
                // A URL without a database pings admin instead.
                new MongoClient(settings).GetDatabase(url.DatabaseName ?? "admin").RunCommand<BsonDocument>(new BsonDocument("ping", 1));
                return Ok("连接成功");
            });
        }

        public Message S_GetUrlConnString()
        {
            return Run(() => new
            {
                success = true,
                message = "",
                root = Connections(LoadConnections(), "url").Select(e => new { name = e.Name.LocalName, url = ConnectionValue(e) }).ToList()
            });
        }

        private static string CheckedUrl(string url)
        {
            Uri uri;
            // Only absolute http or https addresses are stored, so the test below can always hand
            // them to WebRequest as HTTP requests.
            if (!Uri.TryCreate(url, UriKind.Absolute, out uri) || (uri.Scheme != Uri.UriSchemeHttp && uri.Scheme != Uri.UriSchemeHttps)) throw new Exception("地址" + url + "不是http(s)地址");
            return url;
        }

        public Message S_AddUrlConnString(string name, string url)
        {
            return Run(() => SaveConnection(null, name, "url", CheckedUrl(url)));
        }

        public Message S_EditUrlConnString(string oldName, string name, string url)
        {
            return Run(() => SaveConnection(oldName, name, "url", CheckedUrl(url)));
        }

        /// <summary>Asks the address (GET, within 10 seconds): the connection works when the server answers, whatever its status.</summary>
        public Message S_GetUrlConnectionTest(string name)
        {
            return Run(() =>
            {
                var request = (HttpWebRequest)WebRequest.Create(ConnectionValue(NamedConnection(name, "url")));
                // The timeout is in milliseconds, so 10000 is ten seconds.
                request.Timeout = 10000;
                try
                {
                    using (var response = (HttpWebResponse)request.GetResponse())
                        return Ok("连接成功：" + (int)response.StatusCode);
                }
                catch (WebException ex) when (ex.Response is HttpWebResponse)
                {
                    using (var response = (HttpWebResponse)ex.Response)
                        return Ok("连接成功：" + (int)response.StatusCode);
                }
            });
        }

        #endregion

        #region OMS登录配置（OMS/OMSConfig.txt）

        /// <summary>The console's login configuration: login mode, administrator (the password hidden) and picture.</summary>
        public Message S_GetOMSLoginConfig()
        {
            return Run(() =>
            {
                BasicConfig config = OMSConfig.basicConfig;
                // No public key is passed, so the administrator password is always answered as
                // asterisks.
                return new { success = true, message = "", loginMode = config.loginMode, loginName = config.loginName, password = ListedPassword(config.password, null), UserImge = config.UserImge ?? "" };
            });
        }

        /// <summary>The console program's administrator account: login name and password.</summary>
        public Message S_GetOMSAdmin()
        {
            return Run(() =>
            {
                BasicConfig config = OMSConfig.basicConfig;
                // Unlike S_GetOMSLoginConfig, this answers the password as it is held in the
                // configuration.
                return new { success = true, message = config.loginName, loginName = config.loginName, password = config.password };
            });
        }

        /// <summary>
        /// Saves the login configuration (the other settings of OMSConfig.txt kept); a password that
        /// is all '*' (the hidden one S_GetOMSLoginConfig answers) keeps the password saved.
        /// </summary>
        public Message S_SetOMSLoginConfig(string loginMode, string loginName, string password, string UserImge, string keyID)
        {
            return Run(() =>
            {
                if (string.IsNullOrEmpty(loginName)) return Refuse("管理账号不能为空");
                // Decryption comes before the emptiness check, so a value that decrypts to nothing
                // is refused.
                string plain = CityServer.Lawer.EncryptHelper.RSADecrypt(password, keyID);
                if (string.IsNullOrEmpty(plain)) return Refuse("管理员密码不能为空");
                BasicConfig config = OMSConfig.basicConfig;
                // An empty loginMode keeps the saved mode, while UserImge is always overwritten,
                // and is set to null when none is sent.
                config.loginMode = string.IsNullOrEmpty(loginMode) ? config.loginMode : loginMode;
                config.loginName = loginName;
                // Trimming asterisks leaves nothing only for an all-* value, such as the ****** of
                // the hidden list; in that case the saved password stays.
                if (plain.Trim('*').Length > 0) config.password = plain;
                config.UserImge = UserImge;
                Directory.CreateDirectory(Path.GetDirectoryName(OMSConfig.file));
                // The whole config object is serialised, so settings this method does not touch
                // are written back as they were read.
                File.WriteAllText(OMSConfig.file, JsonConvert.SerializeObject(config), Encoding.UTF8);
                return Ok(loginName);
            });
        }

        #endregion

        #region 数据库初始化

        /// <summary>The folders of database scripts (DbInit\Install\SQL\*).</summary>
        private static string SqlRoot
        {
            get { return OMSPath.pathOMSDbInit + "Install\\SQL\\"; }
        }

        private static List<string> SqlDirs()
        {
            // A missing script root gives an empty list rather than an error.
            return Directory.Exists(SqlRoot) ? Directory.GetDirectories(SqlRoot).Select(d => Path.GetFileName(d)).OrderBy(n => n, StringComparer.Ordinal).ToList() : new List<string>();
        }

        /// <summary>The folder of the scripts that create the solution's tables (OMSState TableSQLDirName, cityTable without it).</summary>
        private static string TableSQLDirName
        {
            get { return OMSStateOr("TableSQLDirName", "cityTable"); }
        }

        private static int MaxConnectionRecordCount
        {
            // int.Parse throws on a switch value that is not a number.
            // S_SetMaxConnectionRecordCount writes only positive integers.
            get { return int.Parse(OMSStateOr("MaxConnectionRecordCount", "10")); }
        }

        private static string ConnRecordFile
        {
            get { return OMSPath.pathOMSConfig + "ConnRecord.json"; }
        }

        private static List<ConnRecordItem> ConnRecords()
        {
            // A missing file, or one holding JSON null, gives an empty list, so callers can always
            // add to it.
            return File.Exists(ConnRecordFile) ? JsonConvert.DeserializeObject<List<ConnRecordItem>>(File.ReadAllText(ConnRecordFile, Encoding.UTF8)) ?? new List<ConnRecordItem>() : new List<ConnRecordItem>();
        }

        private static void SaveConnRecords(List<ConnRecordItem> records)
        {
            Directory.CreateDirectory(OMSPath.pathOMSConfig);
            // Only the first MaxConnectionRecordCount records are written. New records go in at
            // the front, so the oldest fall off: with the default of 10, an eleventh save drops
            // the last one.
            File.WriteAllText(ConnRecordFile, JsonConvert.SerializeObject(records.Take(MaxConnectionRecordCount).ToList()), Encoding.UTF8);
        }

        /// <summary>The solution database (the ConnectionString setting) with the script folders, and whether it can be reached.</summary>
        public Message S_GetDataBaseConfig(string publicKey)
        {
            return Run(() =>
            {
                // The solution's database settings come from S_GetDataBaseConfigResult, and the
                // script-folder settings are added on top.
                GetDataBaseConfigResult config = S_GetDataBaseConfigResult("");
                config.tableSQLDirName = TableSQLDirName;
                config.allSqlDir.AddRange(SqlDirs());
                config.maxConnectionRecordCount = MaxConnectionRecordCount.ToString();
                try
                {
                    // The test uses the plain password before it is replaced for the list. A
                    // failure to connect only sets inUse to 0 and never fails the answer.
                    using (var connection = new SqlConnection(SqlServerConnString(config.ip, config.dbName, config.userName, config.password)))
                        connection.Open();
                    config.inUse = "1";
                }
                catch (Exception)
                {
                    config.inUse = "0";
                }
                // The password is hidden or encrypted last, after the test has used it.
                config.password = ListedPassword(config.password, publicKey);
                return config;
            });
        }

        /// <summary>The databases of a SQL Server.</summary>
        public Message S_GetDataBaseList(string ip, string userName, string password, string keyID)
        {
            return Run(() =>
            {
                var result = new GetDataBaseListResult { success = true };
                // The catalog here is always master, and each database name serves as both the
                // text and the value of its list item.
                foreach (System.Data.DataRow row in DbOper.ScadaGetDataBaseList(SqlServerConnString(ip, "master", userName, CityServer.Lawer.EncryptHelper.RSADecrypt(password, keyID))).Rows)
                {
                    string name = DBTool.ToString(row["name"]);
                    result.root.Add(new GetDataBaseListItem { text = name, value = name, type = "sqlserver" });
                }
                return result;
            });
        }

        public Message S_GetConnectionTest(string ip, string dbName, string userName, string password, string keyID)
        {
            return Run(() =>
            {
                using (var connection = new SqlConnection(SqlServerConnString(ip, dbName, userName, CityServer.Lawer.EncryptHelper.RSADecrypt(password, keyID))))
                    connection.Open();
                return Ok("连接成功");
            });
        }

        /// <summary>The connection records, newest first.</summary>
        public Message S_GetConnRecord(string publicKey)
        {
            return Run(() => new
            {
                success = true,
                message = "",
                root = ConnRecords().Select(r => new ConnRecordResultItem { ip = r.ip, dbName = r.database, userName = r.user, password = ListedPassword(r.password, publicKey), saveTime = r.saveTime, desc = r.desc }).ToList()
            });
        }

        /// <summary>Records a database connection (the same server, database and user: the record is renewed); only the newest MaxConnectionRecordCount are kept.</summary>
        public Message S_SaveConnection(string ip, string dbName, string userName, string password, string keyID)
        {
            return Run(() =>
            {
                if (string.IsNullOrEmpty(ip) || string.IsNullOrEmpty(dbName)) return Refuse("服务器地址和数据库名不能为空");
                var records = ConnRecords();
                // A record is matched on server, database and user, not on password. Remove(null)
                // does nothing, so a connection never seen before simply goes in at the front.
                var old = records.FirstOrDefault(r => r.ip == ip && r.database == dbName && r.user == userName);
                records.Remove(old);
                // The renewed record moves to the front with the new password and time but keeps
                // its description.
                records.Insert(0, new ConnRecordItem { ip = ip, database = dbName, user = userName, password = CityServer.Lawer.EncryptHelper.RSADecrypt(password, keyID), saveTime = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss"), desc = old == null ? "" : old.desc });
                SaveConnRecords(records);
                return Ok();
            });
        }

        public Message S_UpdateConnDesc(string ip, string dbName, string userName, string password, string desc, string keyID)
        {
            return Run(() =>
            {
                var records = ConnRecords();
                // password and keyID play no part here; the record is found by server, database
                // and user alone.
                var record = records.FirstOrDefault(r => r.ip == ip && r.database == dbName && r.user == userName);
                if (record == null) return Refuse("没有该连接记录");
                record.desc = desc;
                SaveConnRecords(records);
                return Ok();
            });
        }

        public Message S_DeleteConn(int rowIndex)
        {
            return Run(() =>
            {
                var records = ConnRecords();
                // rowIndex counts from 0 in the newest-first order that S_GetConnRecord answers.
                if (rowIndex < 0 || rowIndex >= records.Count) return Refuse("没有第" + rowIndex + "条连接记录");
                records.RemoveAt(rowIndex);
                SaveConnRecords(records);
                return Ok();
            });
        }

        public Message S_SetMaxConnectionRecordCount(string maxConnectionRecordCount)
        {
            return Run(() =>
            {
                int count;
                if (!int.TryParse(maxConnectionRecordCount, out count) || count < 1) return Refuse("最大连接记录数应是正整数");
                SetOMSState("MaxConnectionRecordCount", count.ToString());
                // Rewriting the records trims them to the limit that MaxConnectionRecordCount
                // reads when SaveConnRecords runs.
                SaveConnRecords(ConnRecords());
                return Ok(count.ToString());
            });
        }

        public Message S_SetTableSQLDirName(string dirName)
        {
            return Run(() =>
            {
                // Only an existing folder under the script root can be chosen, so TableScripts
                // later finds it.
                if (!SqlDirs().Contains(dirName)) return Refuse("脚本文件夹" + dirName + "不存在");
                SetOMSState("TableSQLDirName", dirName);
                return Ok(dirName);
            });
        }

        /// <summary>The log of the last initialisation (OMS log folder, InitDBLog.txt).</summary>
        private static string InitDBLogFile
        {
            get { return OMSPath.pathOMSLog + "InitDBLog.txt"; }
        }

        /// <summary>
        /// This is the last line of every run; S_GetInitDBLog treats its presence as the end of the
        /// run.
        /// </summary>
        private const string InitDBEnd = "数据库初始化结束";
        /// <summary>
        /// One lock covers the running flag and every read or write of the log file, so a reader
        /// never sees a half-written line.
        /// </summary>
        private static readonly object initDBLock = new object();
        private static bool initDBRunning;

        private static void InitDBLog(string line)
        {
            lock (initDBLock)
            {
                File.AppendAllText(InitDBLogFile, "[" + DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss") + "] " + line + Environment.NewLine, Encoding.UTF8);
            }
        }

        /// <summary>The table a script creates, by its file name (dbo.Name.Table.sql, as SQL Server's script generator names it).</summary>
        private static string ScriptTable(string file)
        {
            string name = Path.GetFileName(file);
            // For example, dbo.Users.Table.sql becomes Users: the suffix is dropped, then
            // everything up to the first dot. Any other script gives null.
            if (!name.EndsWith(".Table.sql", StringComparison.OrdinalIgnoreCase)) return null;
            name = name.Substring(0, name.Length - ".Table.sql".Length);
            // A name with no dot gives an IndexOf of -1, so Substring(0) keeps the whole name.
            return name.Substring(name.IndexOf('.') + 1);
        }

        private static List<string> TableScripts()
        {
            string dir = SqlRoot + TableSQLDirName;
            // A missing folder throws, which stops callers before any script runs.
            if (!Directory.Exists(dir)) throw new Exception("数据库脚本文件夹不存在：" + TableSQLDirName);
            // The tables first, then the other scripts (data, procedures), each in name order.
            return Directory.GetFiles(dir, "*.sql").OrderBy(f => ScriptTable(f) == null).ThenBy(f => f, StringComparer.Ordinal).ToList();
        }

        /// <summary>
        /// Runs the scripts of the table folder on a database, the table scripts first: a table script
        /// (dbo.Name.Table.sql) only where the table is missing and not among notFixTables, the others
        /// always; each script's batches (GO) in order. Answers whether all ran.
        /// </summary>
        private bool RunTableScripts(string connString, List<string> notFixTables, Action<string> log)
        {
            bool ok = true;
            foreach (string file in TableScripts())
            {
                string table = ScriptTable(file);
                // notFixTables is compared, case-sensitively, with the names ScriptTable gives.
                if (table != null && notFixTables.Contains(table)) continue;
                // sysobjects rows with xtype U are user tables, and ExecuteScalar's count comes
                // back as text. Anything but "0" means the table exists and its script is skipped,
                // so reruns do not fail on existing tables, while non-table scripts always run.
                if (table != null && DbOper.ExecuteScalar("select count(*) from sysobjects where name = @name and xtype = 'U'", connString, new[] { new SqlParameter("@name", table) }) != "0")
                {
                    log("表" + table + "已存在");
                    continue;
                }
                // The file is read with the encoding GetFileEncodeType reports for it.
                string sql = File.ReadAllText(file, GetFileEncodeType(file));
                string error;
                // Errors come back in error rather than as an exception, so a failing script is
                // logged, ok turns false and the next script still runs.
                DbOper.ExecuteNonQuery(AnalyzeBatchSQL(sql, "SQLSERVER").ToList(), connString, out error);
                if (string.IsNullOrEmpty(error))
                {
                    log((table == null ? "执行" + Path.GetFileName(file) : "创建表" + table) + "成功");
                }
                else
                {
                    ok = false;
                    log((table == null ? "执行" + Path.GetFileName(file) : "创建表" + table) + "失败：" + error);
                }
            }
            return ok;
        }

        /// <summary>
        /// Initialises or updates a database with the scripts of the table folder (S_SetTableSQLDirName),
        /// in the background: S_GetInitDBLog follows the run.
        /// </summary>
        public Message S_InitDBv4(string ip, string dbName, string userName, string password, string keyID)
        {
            return Run(() =>
            {
                string connString = SqlServerConnString(ip, dbName, userName, CityServer.Lawer.EncryptHelper.RSADecrypt(password, keyID));
                // Connecting and listing the scripts happen before the background task starts, so
                // a wrong password or a missing folder fails this request directly rather than
                // only showing in the log.
                using (var connection = new SqlConnection(connString))
                    connection.Open();
                TableScripts();
                // Checking and setting initDBRunning under the lock stops two requests from both
                // starting a run. The log is emptied here so S_GetInitDBLog cannot mistake the
                // previous run's end line for this one's.
                lock (initDBLock)
                {
                    if (initDBRunning) return Refuse("数据库初始化正在进行");
                    initDBRunning = true;
                    Directory.CreateDirectory(OMSPath.pathOMSLog);
                    File.WriteAllText(InitDBLogFile, "", Encoding.UTF8);
                }
                // The request returns at once. The finally always writes the end line and clears
                // the flag, even when a script throws.
                Task.Run(() =>
                {
                    try
                    {
                        InitDBLog("开始初始化数据库" + dbName + "（" + ip + "），脚本文件夹" + TableSQLDirName);
                        InitDBLog(RunTableScripts(connString, new List<string>(), InitDBLog) ? "数据库初始化成功" : "数据库初始化有错误");
                    }
                    catch (Exception ex)
                    {
                        InitDBLog("数据库初始化失败：" + ex.Message);
                    }
                    finally
                    {
                        InitDBLog(InitDBEnd);
                        lock (initDBLock) initDBRunning = false;
                    }
                });
                return Ok("开始初始化数据库");
            });
        }

        public Message S_GetInitDBLog()
        {
            return Run(() =>
            {
                if (!File.Exists(InitDBLogFile)) return new GetInitDBLogResult { success = true, content = "", finish = true };
                string content;
                lock (initDBLock) content = File.ReadAllText(InitDBLogFile, Encoding.UTF8);
                // finish is true once the trimmed content ends with the end line. A missing file
                // also counts as finished, so a client polling before any run stops at once.
                return new GetInitDBLogResult { success = true, content = content, finish = content.TrimEnd().EndsWith(InitDBEnd) };
            });
        }

        public Message S_DeleteInitDBLog()
        {
            return Run(() =>
            {
                lock (initDBLock)
                {
                    // Deletion is refused while a run is under way, checked under the same lock
                    // that guards the flag.
                    if (initDBRunning) return Refuse("数据库初始化正在进行");
                    if (File.Exists(InitDBLogFile)) File.Delete(InitDBLogFile);
                }
                return Ok();
            });
        }

        /// <summary>The tables the solution's table scripts create (dbo.Name.Table.sql of the table folder).</summary>
        public List<string> GetSolutionDbTableList(GetDataBaseConfigResult config, out string message)
        {
            message = "";
            try
            {
                // config is not used here; the list comes from the script file names alone, and a
                // missing folder gives an empty list with its message.
                return TableScripts().Select(ScriptTable).Where(t => t != null).ToList();
            }
            catch (Exception ex)
            {
                message = ex.Message;
                return new List<string>();
            }
        }

        /// <summary>Creates the solution's missing tables on the database (those of notFixTables left alone): GetMe when all were made.</summary>
        public DbOperationResult S_DatabaseUpgradeBaseResult(string ip, string dbName, string userName, string password, List<string> notFixTables)
        {
            var result = new DbOperationResult();
            var lines = new List<string>();
            try
            {
                // The password is used as given, and S_DatabaseUpgrade decrypts it before calling.
                // Log lines are gathered in a list rather than the log file, and a null
                // notFixTables means no tables are left out.
                result.GetMe = RunTableScripts(SqlServerConnString(ip, dbName, userName, password), notFixTables ?? new List<string>(), lines.Add);
            }
            catch (Exception ex)
            {
                lines.Add(ex.Message);
            }
            // The status code is 0000 when every script ran and 0001 otherwise, and the message
            // joins all lines with CRLF.
            result.Say.StatusCode = result.GetMe ? "0000" : "0001";
            result.Say.Message = string.Join("\r\n", lines);
            return result;
        }

        public Message S_DatabaseUpgrade(string ip, string dbName, string userName, string password, string keyID)
        {
            return Run(() =>
            {
                // No tables are left out here, and only the success flag and the joined messages
                // reach the client.
                DbOperationResult result = S_DatabaseUpgradeBaseResult(ip, dbName, userName, CityServer.Lawer.EncryptHelper.RSADecrypt(password, keyID), new List<string>());
                return new BaseResult { success = result.GetMe, message = result.Say.Message };
            });
        }

        #endregion
    }
}
