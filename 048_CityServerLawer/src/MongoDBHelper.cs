/*
 * Wraps a MongoDB database and one GridFS bucket through the driver's MongoClient.GetServer API,
 * for uploading, finding and deleting stored files. The single-argument constructor adds default
 * timeouts when the connection string has no options, opens the database named in the URL and
 * selects the "fs" bucket. The two-argument constructor then switches to a named bucket. A failed
 * connection prints the error to the console and leaves Database null instead of throwing.
 * Instance lazily builds one shared helper from ConnectionStringManager, while other code may
 * still construct its own helpers.
 */
using System;
using System.Linq;
using MongoDB.Bson;
using MongoDB.Driver;
using System.IO;
using MongoDB.Driver.GridFS;
using System.Drawing;
using System.Drawing.Imaging;

namespace CityServer.Lawer
{
    /// <summary>
    /// //////////////////////////MongoDB基本操作///////////////////////////////////////////////////////////////////////////////////////////////////////////
    /// </summary>
    public class MongoDBHelper
    {
        private static MongoDBHelper dbHelper = null;
        private static readonly object syncRoot = new object();
        /// <summary>
        /// The lock is taken only while the shared helper is still null; after that the first check
        /// returns it without locking.
        /// </summary>
        public static MongoDBHelper Instance
        {
            get
            {
                //增加双if判断，保证线程安全
                if (dbHelper != null) return dbHelper;
                lock (syncRoot)
                {
                    if (dbHelper == null)
                        dbHelper = new MongoDBHelper();
                    return dbHelper;
                }
            }
        }

        MongoDatabase repository;
        MongoGridFS gridFS;

        public MongoDBHelper()
            : this(ConnectionStringManager.MongoConnectionString)
        { }

        public MongoDBHelper(string connStr)
        {
            try
            {
                if (!string.IsNullOrEmpty(connStr))
                {
                    if (!connStr.Contains("?")) connStr += "?connectTimeoutMS=5000;socketTimeoutMS=300000";
                    var url = new MongoUrl(connStr);
                    var Server = new MongoClient(url).GetServer();
                    // The database is the one named in the URL path, "db" in the example above.
                    repository = Server.GetDatabase(url.DatabaseName);
                    gridFS = GetGridFS("fs");
                    return;
                }
            }
            catch (Exception exp)
            {
                Console.WriteLine(exp.Message);
            }
            // Reached for an empty connection string or after an exception.
            repository = null;
        }

        public MongoDBHelper(string connStr, string gridfsName)
            : this(connStr)
        {
            try
            {
                // The named bucket replaces "fs" only when the base constructor connected.
                if (repository != null && !string.IsNullOrEmpty(gridfsName)) gridFS = GetGridFS(gridfsName);
            }
            catch (Exception exp)
            {
                Console.WriteLine(exp.Message);
            }
        }

        public MongoDatabase Database { get { return repository; } }
        public MongoGridFS GridFS { get { return gridFS; } }

        public MongoGridFS GetGridFS(string root)
        {
            return repository.GetGridFS(new MongoGridFSSettings { Root = root });
        }

        /// <summary>
        /// 转存文件FileSystem到MongoDB
        /// </summary>
        /// <param name="filePath"></param>
        public MongoGridFSFileInfo UploadFile(string filePath)
        {
            try
            {
                // The stored name is the file's name without its directory, so files with the same
                // name in different folders share one name.
                var file = GridFS.Upload(filePath, new FileInfo(filePath).Name);
                return file;
            }
            catch
            {
                // Any upload error is reported as null.
                return null;
            }
        }

        public MongoGridFSFileInfo UploadFile(string localFileName, string remoteFileName)
        {
            try
            {
                var file = GridFS.Upload(localFileName, remoteFileName);
                return file;
            }
            catch
            {
                return null;
            }
        }

        public void DownloadFile(string fileName)
        {
            GridFS.Download(fileName);
        }

        /// <summary>
        /// 删除文件
        /// </summary>
        /// <param name="fileName"></param>
        public void DeleteFile(string fileName)
        {
            GridFS.Delete(fileName);
        }

        public void DeleteFileById(BsonValue id)
        {
            GridFS.DeleteById(id);
        }

        public void DeleteAll()
        {
            // This works on the bucket chosen in the constructor; FindAll always uses the default
            // bucket settings.
            foreach (var item in GridFS.FindAll())
            {
                item.Delete();
            }
        }

        /// <summary>
        /// 列出数据库下面所有文件
        /// </summary>
        /// <returns></returns>
        public MongoCursor<MongoGridFSFileInfo> FindAll()
        {
            return repository.GetGridFS(MongoGridFSSettings.Defaults).FindAll();
        }

        /// <summary>
        /// 根据文件名返回文件
        /// </summary>
        /// <param name="remoteFileName"></param>
        /// <returns></returns>
        public MongoGridFSFileInfo FindOne(string remoteFileName)
        {
            return GridFS.FindOne(remoteFileName);
        }

        /// <summary>
        /// 把本地目录下的文件转存到MongoDB：存储名为文件相对根目录path的路径（如\巡检\a.jpg），转存成功的本地文件删除
        /// </summary>
        public void AddFileToMongo(DirectoryInfo dir, string path, string errMsg, string statusCode)
        {
            // The stored name is the file's full path minus the root. With path "D:\Up\", the root
            // becomes "D:\Up" and "D:\Up\巡检\a.jpg" is stored as "\巡检\a.jpg". Only files directly
            // in dir are handled, not subfolders.
            string root = path.TrimEnd('\\', '/');
            foreach (FileInfo file in dir.GetFiles())
            {
                string remoteFileName = file.FullName.Substring(root.Length).Replace('/', '\\');
                MongoGridFSFileInfo info = UploadFile(file.FullName, remoteFileName);
                if (info != null)
                {
                    // The local copy is deleted only when the upload returned file info.
                    file.Delete();
                }
            }
        }

        public static bool IsExistsMongoConfig()
        {
            // True when the dictionary holds at least one node named 文件服务器地址 under a top-level
            // node named 通用配置, where a top-level node has PARENTID -1.
            return DBTool.ToInt(DataBaseHelper.ExecuteScalar("SELECT COUNT(*) FROM SYSDATADICTIONARY WHERE NODENAME='文件服务器地址' AND PARENTID IN (SELECT NODEID FROM SYSDATADICTIONARY WHERE NODENAME='通用配置' AND PARENTID=-1)")) > 0;
        }

        private void demo()
        {
            MongoDBHelper helper = new MongoDBHelper("mongodb://192.168.12.193:27017/demotest");
            string dir = "D:\\Code\\CityWebService\\trunk\\BufFile\\OutFiles\\UpLoadFiles";
            string filename = "\\巡检阀门记录表\\拍照\\0a5a05c3-2fba-4d44-83b3-1da3c2bd7b4d\\170425_101822.jpg";
            string localfilename = dir + filename;

            MongoGridFSFileInfo file = helper.UploadFile(localfilename, filename);

            MongoCursor<MongoGridFSFileInfo> files = helper.FindAll();

            foreach (MongoGridFSFileInfo s in files)
            {
                Console.WriteLine(s.Id + "======>" + s.UploadDate.ToLocalTime());
            }

            Console.WriteLine("=================");

            MongoGridFSFileInfo item = helper.FindOne(filename);

            Console.WriteLine(item.Id + "======>" + item.UploadDate.ToLocalTime());

            MemoryStream stream = new MemoryStream();
            helper.GridFS.Download(stream, filename);

            Bitmap map = new Bitmap(stream);
            map.Save("d://aa.jpg");

            Console.ReadLine();


        }
    }
}
