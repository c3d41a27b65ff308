/*
 * Stores uploaded feedback pictures for a task on a separate thread. MediasPic starts ThreadRun,
 * which zips each picture group in the upload directory and inserts the zipped bytes into
 * PATROL_FBRESULTS. It then deletes the source files and the zip. pics, TaskID and FeedBackTime
 * must be set before MediasPic, because the thread reads them without locking. WaterMeter is a
 * separate serializable record of a meter reading with optional media bytes.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using DatabaseDAL;
using System.Data;
using DatabaseDAL.DatabaseObjectType;
using Peldavia_MapGISCitySvr_Mobile;
using System.IO;
using System.Configuration;
using CIVClient;

namespace Plug.Mobile
{
    public class MobileThread
    {
        public List<FeedItem> pics { get; set; }

        public int TaskID { get; set; }

        public string FeedBackTime { get; set; }

        /// <summary>
        /// Returns at once, and the thread's outcome is never reported back because ThreadRun
        /// swallows every exception. IsBackground is left unset, so the thread keeps the process
        /// alive until it finishes.
        /// </summary>
        public void MediasPic()
        {
            ThreadStart _ThreadStart = new ThreadStart(ThreadRun);
            Thread _Thread = new Thread(_ThreadStart);
            _Thread.Priority = ThreadPriority.AboveNormal; //提高Thread的优先值
            _Thread.Start();
        }

        public void ThreadRun()
        {
            try
            {
                #region 读取AppSetting
                //数据库类型
                string strType = ConfigurationManager.AppSettings["DataServerType"];
                //图象存储目录
                string masterPicDirectory = (new MobileService()).GetConfigDic() + "/gis/UploadFiles/";
                //创建图象存储目录
                if (!Directory.Exists(masterPicDirectory))
                {
                    Directory.CreateDirectory(masterPicDirectory);
                }
                #endregion

                ZipOper myZip = new ZipOper();
                foreach (var item in this.pics)
                {
                    // item.Value is treated as a comma-separated list of file paths. The returned
                    // zip path is read whole into buf and deleted after the insert.
                    string masterPicDirectoryPath = myZip.DirectoryToZip(masterPicDirectory, masterPicDirectory, item.Value);
                    #region 保证一个图象压缩成一个byte[]
                    byte[] buf = myZip.GetZipToByte(masterPicDirectoryPath);
                    #endregion 
                    // SQL Server form: the trailing SELECT @@IDENTITY runs in the same batch. Text
                    // values go through Escape so that embedded quotes are doubled.
                    string feedStr = "insert into PATROL_FBRESULTS(TaskID,FB_TIME,FB_DESC,FB_VALUE,FB_IMAGE) values(" + TaskID + ",'" + Escape(FeedBackTime) + "','" + Escape(item.Name) + "','" + "FB_IMAGE'," + DatabaseHelper.PatrolDBInstance.Oper.GetDbParameter("FB_IMAGE") + ");SELECT @@IDENTITY";
                    if (strType == "ORACLE")
                    {
                        // The Oracle form has no identity select and converts FeedBackTime with
                        // ConvertDate. FeedBackTime must parse as a DateTime; otherwise the catch
                        // ends the whole loop.
                        feedStr = "insert into PATROL_FBRESULTS(TaskID,FB_TIME,FB_DESC,FB_VALUE,FB_IMAGE) values(" + TaskID + "," + DatabaseHelper.PatrolDBInstance.Oper.ConvertDate(Convert.ToDateTime(FeedBackTime)) + ",'" + Escape(item.Name) + "','" + "FB_IMAGE'," + DatabaseHelper.PatrolDBInstance.Oper.GetDbParameter("FB_IMAGE") + ")";
                    }
                    else if (strType != "SQLSERVER")
                    {
                        // Any other DataServerType stops at the first item, so no pictures are
                        // saved and their files stay in place.
                        return;
                    }
                    List<System.Data.Common.DbParameter> parameters = new List<System.Data.Common.DbParameter>();
                    parameters.Add(DatabaseHelper.PatrolDBInstance.Oper.GetImageDbParameter("FB_IMAGE"));
                    parameters[0].Value = buf;
                    DatabaseHelper.PatrolDBInstance.ParameterExcuteNoQuery(feedStr, parameters, CommandType.Text);

                    //删除文件
                    foreach (string file in ((string)item.Value).Split(','))
                    {
                        // Deletes each listed picture by its file name inside the upload
                        // directory, not at its original path. For example, 'a/b/1.jpg' removes
                        // masterPicDirectory + '1.jpg'.
                        File.Delete(masterPicDirectory + Path.GetFileName(file));
                    }
                    File.Delete(masterPicDirectoryPath + "");
                }
            }
            catch
            { }
        }

        /// <summary>
        /// Doubles single quotes, so it's becomes it''s; null yields an empty string.
        /// </summary>
        private static string Escape(object value)
        {
            return value == null ? "" : value.ToString().Replace("'", "''");
        }
    }

    [Serializable]
    public class WaterMeter
    {
        public int PlanID { get; set; }

        /// <summary>
        /// 水表编号
        /// </summary>
        public string MeterNo { get; set; }
        /// <summary>
        /// 水表读数
        /// </summary>
        public double MeterValue { get; set; }
        /// <summary>
        /// 备注
        /// </summary>
        public string Remark { get; set; }
        /// <summary>
        /// 记录时间
        /// </summary>
        public DateTime RecordTime { get; set; }
        /// <summary>
        /// 多媒体信息
        /// </summary>
        public byte[] Media { get; set; }
    }
}
