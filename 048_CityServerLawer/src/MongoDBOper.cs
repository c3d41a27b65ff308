/*
 * Static MongoDB operations built on MongoDBHelper, each opening a fresh helper from
 * ConnectionStringManager.MongoConnectionString. They cover collection lookup, GridFS file lookup,
 * inserting operation records, and deleting a GridFS file after copying it into the "FileBackup"
 * bucket. They also reset the data dictionary collection to built-in defaults after copying its
 * documents into the "databackup" collection. The static classes at the end hold the file paths,
 * bucket names and collection names.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using MongoDB.Bson;
using MongoDB.Driver;
using MongoDB.Driver.GridFS;
using CityServer.DataTypes;

namespace CityServer.Lawer
{
    public class MongoDBOper
    {
        /// <summary>
        /// Builds a new list on every read: 13 default settings with oid 1 to 13, values kept as
        /// strings and units given in Description, such as PointRadius 100 metres and
        /// gpsReportInterval 10 seconds.
        /// </summary>
        private static List<MongoDBDataDictionary> initDataDictionary
        {
            get
            {
                List<MongoDBDataDictionary> list = new List<MongoDBDataDictionary>();
                list.Add(new MongoDBDataDictionary { oid = 1, Key = "PointRadius", Value = "100", Label = "设备巡检到位半径", Description = "单位:米" });
                list.Add(new MongoDBDataDictionary { oid = 2, Key = "PolylineRadius", Value = "200", Label = "路径巡检到位半径", Description = "单位:米" });
                list.Add(new MongoDBDataDictionary { oid = 3, Key = "gpsMaxAccuracy", Value = "50", Label = "GPS坐标精度要求", Description = "单位:米" });
                list.Add(new MongoDBDataDictionary { oid = 4, Key = "gpsReportInterval", Value = "10", Label = "GPS坐标上报周期", Description = "单位:秒" });
                list.Add(new MongoDBDataDictionary { oid = 5, Key = "GPSDistance", Value = "25", Label = "坐标上传最小距离间隔", Description = "单位：米" });
                list.Add(new MongoDBDataDictionary { oid = 6, Key = "ReportInBackInterval", Value = "10", Label = "上报时间间隔", Description = "后台上报尝试时间间隔，单位：秒" });
                list.Add(new MongoDBDataDictionary { oid = 7, Key = "newContentDetectInterval", Value = "300", Label = "新内容检测周期", Description = "新内容即:新计划,新消息,新任务等;周期单位:秒" });
                list.Add(new MongoDBDataDictionary { oid = 8, Key = "PromptInterval", Value = "36000", Label = "新内容重复提醒间隔", Description = "单位:秒" });
                list.Add(new MongoDBDataDictionary { oid = 9, Key = "GpsReceiver", Value = "BD", Label = "定时定位方式", Description = "Native:设备自身卫星定位,BD:综合定位,默认为综合定位" });
                list.Add(new MongoDBDataDictionary { oid = 10, Key = "PlaceSearch", Value = "BD", Label = "地名搜索查询方式", Description = "默认百度查询,只有设置为GisServer,才通过GIS服务器查询" });
                list.Add(new MongoDBDataDictionary { oid = 11, Key = "BdSearchCity", Value = "武汉", Label = "搜索目标城市", Description = "百度地名搜索的目标城市配置" });
                list.Add(new MongoDBDataDictionary { oid = 12, Key = "NewNotification", Value = "1", Label = "新消息提醒", Description = "使用新的可配的消息提醒，1：使用；0：不使用，默认不使用" });
                list.Add(new MongoDBDataDictionary { oid = 13, Key = "MyPlanDetailLevel", Value = "7", Label = "巡线设备点显示级别", Description = "第几级开始显示巡线计划设备点的详细大图标，复位为0级" });
                return list;
            }
        }

        #region 【工具端】自定义数据菜单信息同步

        /// <summary>
        /// 获得MongoDB内的集合
        /// </summary>
        /// <param name="collectionName">集合名</param>
        /// <returns>MongoDB的集合</returns>
        public static MongoCollection GetCollection(string collectionName)
        {
            // Without a connection string no helper is built and null is returned.
            if (string.IsNullOrWhiteSpace(ConnectionStringManager.MongoConnectionString))
            {
                return null;
            }
            MongoCollection collection = null;
            try
            {
                MongoDBHelper helper = new MongoDBHelper(ConnectionStringManager.MongoConnectionString);
                // If the helper failed to connect, Database is null and this call throws; the
                // catch turns that into null.
                collection = helper.Database.GetCollection(collectionName);
            }
            catch
            {
                return null;
            }
            return collection;
        }
        #endregion

        /// <summary>
        /// Looks in the default "fs" bucket; any failure yields null.
        /// </summary>
        public static MongoGridFSFileInfo GetFileInfo(string fileName)
        {
            MongoGridFSFileInfo file = null;
            try
            {
                MongoDBHelper helper = new MongoDBHelper(ConnectionStringManager.MongoConnectionString);
                file = helper.FindOne(fileName);
            }
            catch
            {
                return null;
            }
            return file;
        }

        public static MongoGridFSFileInfo GetFileInfo(string fileName,string gridfsName)
        {
            MongoGridFSFileInfo file = null;
            try
            {
                // The second argument picks the bucket; an empty name keeps "fs".
                MongoDBHelper helper = new MongoDBHelper(ConnectionStringManager.MongoConnectionString, gridfsName);
                file = helper.FindOne(fileName);
            }
            catch
            {
                return null;
            }
            return file;
        }

        public static void InsertData(MongoOperation mongoOperation)
        {
            MongoDBHelper helper = new MongoDBHelper(ConnectionStringManager.MongoConnectionString);
            // Writes to "omsoperlog", the same name MongoDBLog.CollectionName holds. The
            // collection is created first when it does not exist.
            MongoCollection collection = helper.Database.GetCollection("omsoperlog");
            if (!collection.Exists())
            {
                helper.Database.CreateCollection("omsoperlog");
            }
            collection.Insert(mongoOperation);
        }

        public static void DeleteMongoDBFile(string fileName, string gridfsName)
        {
            // The file is copied to the backup bucket before it is deleted; if the copy throws,
            // Delete is never reached and the original stays.
            MongoGridFSFileInfo fileInfo = GetFileInfo(fileName, gridfsName);
            if (fileInfo != null)
            {
                ToolSaveFile(fileName, gridfsName);
                fileInfo.Delete();
            }
        }

        public static void ToolSaveFile(string fileName, string gridfsName)
        {
            // The source bucket is "fs" unless a bucket name is given.
            MongoDBHelper helper = new MongoDBHelper(ConnectionStringManager.MongoConnectionString);
            if (!string.IsNullOrEmpty(gridfsName))
            {
                helper = new MongoDBHelper(ConnectionStringManager.MongoConnectionString, gridfsName);
            }
            MongoGridFSFileInfo fileInfo = helper.FindOne(fileName);

            MongoDBHelper helperOutFiles = new MongoDBHelper(ConnectionStringManager.MongoConnectionString, OMSMongodbFile.FileBackup);
            MongoGridFS gridFS = helperOutFiles.GridFS;
            using (MongoGridFSStream stream = new MongoGridFSStream(fileInfo, System.IO.FileMode.Open))
            {

                // The backup is stored under the source bucket name, a backslash and the file
                // name: bucket "photos" and file "a.jpg" give "photos\a.jpg".
                gridFS.Upload(stream, gridfsName + "\\" + fileName);
            }
        }

        public static void ToolSaveData(object data)
        {
            MongoDBHelper helper = new MongoDBHelper(ConnectionStringManager.MongoConnectionString);//url带上数据库名
            // Reaches the database through the bucket, which belongs to the same database as
            // helper.Database.
            MongoCollection collection = helper.GridFS.Database.GetCollection(MongoDBCollection.DataBackup);
            collection.Insert(data);
        }

        #region 删除数据字典

        public static void InitDataDictionary(out string errMsg)
        {
            // errMsg stays empty on success and is set only when no collection could be opened.
            errMsg = "";
            MongoCollection collection = GetCollection(MongoDBCollection.DataDictionary);
            if (collection == null)
            {
                errMsg = "未创建MongoDB数据库连接！";
                return;
            }
            //取得数据表的所有数据
            MongoCursor<MongoDBDataDictionary> mongoDicts = collection.FindAllAs<MongoDBDataDictionary>();
            // Every existing dictionary document is copied into the backup collection, one insert
            // each, before the data is removed.
            if (mongoDicts.Count() > 0)
            {
                foreach (MongoDBDataDictionary mongoDict in mongoDicts)
                {
                    ToolSaveData(mongoDict);
                }
            }
            //删除数据表所有的数据
            collection.RemoveAll();

            //初始化数据表
            collection.InsertBatch(typeof(MongoDBDataDictionary), initDataDictionary);
        }
        #endregion
    }

    /// <summary>
    /// Fixed locations: the OMS paths and the service log path start with a backslash, and
    /// FileBackup is a bucket name.
    /// </summary>
    public static class OMSMongodbFile
    {
        public static string PathOMSLog { get { return @"\OMS\"; } }

        public static string FileOMSOperationLog { get { return @"\OMS\OMSOperationLog.sqlite"; } }

        public static string FileOMSErrorLog { get { return @"\OMS\OMSErrorLog.sqlite"; } }

        public static string FileServiceLog { get { return @"\CityServerLog.db"; } }

        public static string FileBackup { get { return "FileBackup"; } }
    }
    /// <summary>
    /// Names tied to logging: CollectionName matches the collection InsertData writes to.
    /// </summary>
    public static class MongoDBLog
    {
        public static string CollectionName { get { return "omsoperlog"; } }
        public static string ConStr { get { return "mongodbConStr"; } }
        public static string ErrLog { get { return "errorLog"; } }
        public static string OperLog { get { return "operationLog"; } }
        public static string ServiceLog { get { return "serviceLog"; } }
    }

    /// <summary>
    /// Collection names: datadictionary is reset by InitDataDictionary, and databackup receives the
    /// copies made before deletion.
    /// </summary>
    public static class MongoDBCollection
    {
        public static string DataDictionary { get { return "datadictionary"; } }
        public static string DataBackup { get { return "databackup"; } }        
    }
}
