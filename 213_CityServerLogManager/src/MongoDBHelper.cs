/*
 * Wraps one MongoDB database and one GridFS bucket for uploading, finding, downloading and
 * deleting files. The shared Instance is built from Logger.MongoConnectionString, which reads the
 * file server address from the workflow SQL database. Construction never throws: on an empty
 * string or any error the database is null, and later file calls then fail.
 */
using MongoDB.Bson;
using MongoDB.Driver;
using MongoDB.Driver.GridFS;
using System;
using System.IO;

namespace CityServer.LogManager
{
    public class MongoDBHelper
    {
        /// <summary>
        /// Lazily created shared instance; other constructors create separate instances.
        /// </summary>
        private static MongoDBHelper dbHelper = null;
        private static object syncRoot = new object();

        private MongoDatabase repository;
        private MongoGridFS gridFS;

        /// <summary>
        /// 静态实例
        /// </summary>
        public static MongoDBHelper Instance
        {
            get
            {
                // The first check skips the lock once the instance exists, and the second, inside
                // the lock, stops two threads from both creating one.
                if (dbHelper != null)
                    return dbHelper;
                lock (syncRoot)
                {
                    if (dbHelper == null)    //double check
                        dbHelper = new MongoDBHelper();
                    return dbHelper;
                }
            }
        }

        /// <summary>
        /// Reading Logger here runs Logger's static initialization if it has not run yet, which
        /// also starts the SQLite logging.
        /// </summary>
        public MongoDBHelper() : this(Logger.MongoConnectionString) { }
        public MongoDBHelper(string connStr)
        {
            try
            {
                if (!string.IsNullOrEmpty(connStr))
                {
                    // Timeouts are added only when the string has no query part, so options given
                    // in the configuration are never mixed with these.
                    if (!connStr.Contains("?"))
                        connStr += "?connectTimeoutMS=5000;socketTimeoutMS=300000";
                    var mongoUrl = MongoUrl.Create(connStr);
                    var dbServer = new MongoClient(mongoUrl).GetServer();
                    // The database name comes from the path part of the URL.
                    repository = dbServer.GetDatabase(mongoUrl.DatabaseName);//选择数据库名称
                    // The default bucket is the "fs" root; the two-argument constructor can
                    // replace it.
                    gridFS = GetGridFS("fs");
                    return;
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.Message);
            }
            // Reached on an empty string or an exception; gridFS then stays null too, so Upload,
            // Download and Delete calls fail.
            repository = null;
        }
        public MongoDBHelper(string connStr, string gridfsName) : this(connStr)
        {
            try
            {
                // If the base constructor failed, repository is null and the default bucket is
                // kept as it is.
                if (repository != null && !string.IsNullOrEmpty(gridfsName))
                    gridFS = GetGridFS(gridfsName);

            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.Message);
            }
        }

        //返回当前数据库操作实例
        public MongoDatabase Database { get { return repository; } }
        public MongoGridFS GridFS { get { return gridFS; } }
        public MongoGridFS GetGridFS(string root)
        {
            // Each call creates a new handle for the given root; it throws if the database could
            // not be set up.
            return repository.GetGridFS(new MongoGridFSSettings { Root = root });
        }
        /// <summary>
        /// 文件上传至MongoDb
        /// </summary>
        /// <param name="filePath">文件的路径</param>
        /// <returns>MongoGridFSFileInfo</returns>
        public MongoGridFSFileInfo UploadFile(string filePath)
        {
            try
            {
                // The stored name is the file name without its directory.
                return GridFS.Upload(filePath, new FileInfo(filePath).Name);
            }
            catch
            {
                // Any failure, including a missing file or a helper with no database, gives null
                // instead of an exception.
                return null;
            }
        }
        /// <summary>
        /// 指定上传后的文件名，根据需求更改参数（文件的ID ）
        /// </summary>
        /// <param name="localFileName">本地文件路径</param>
        /// <param name="remoteFileName">上传后的文件名</param>
        /// <returns></returns>
        public MongoGridFSFileInfo UploadFile(string localFileName, string remoteFileName)
        {
            try
            {
                return GridFS.Upload(localFileName, remoteFileName);
            }
            catch
            {
                return null;
            }
        }

        public void DownloadFile(string fileName)
        {
            // The single name is used both for the stored file and for the local file it is
            // written to.
            GridFS.Download(fileName);
        }
        /// <summary>
        /// 根据文件Name删除文件
        /// </summary>
        /// <param name="fileName">文件Name,非Id</param>
        public void DeleteFile(string fileName)
        {
            // Every stored file with this name is removed, not just one version.
            GridFS.Delete(fileName);
        }

        /// <summary>
        /// 根据文件Id删除文件
        /// </summary>
        /// <param name="id">文件Id</param>
        public void DeleteFileById(BsonValue id)
        {
            GridFS.DeleteById(id);
        }
        /// <summary>
        /// 删除所有文件
        /// </summary>
        public void DeleteAll()
        {
            // This works on the GridFS root chosen in the constructor.
            var fsAll = GridFS.FindAll();
            // Deletes the files one by one as the cursor returns them.
            foreach (var file in fsAll)
            {
                file.Delete();
            }
        }
        /// <summary>
        /// 获取所有文件
        /// </summary>
        /// <returns>MongoCursor<MongoGridFSFileInfo></returns>
        public MongoCursor<MongoGridFSFileInfo> FindAll()
        {
            // This lists the default root, not the instance's GridFS.
            return repository.GetGridFS(MongoGridFSSettings.Defaults).FindAll();
        }
        public MongoGridFSFileInfo FindOne(string remoteFileName)
        {
            return GridFS.FindOne(remoteFileName);
        }
    }
}
