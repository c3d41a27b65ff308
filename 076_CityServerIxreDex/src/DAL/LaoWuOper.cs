/*
 * Creates, edits, deletes and lists labour-worker rows in 劳务人员信息记录表 on the SxgcProjectDB
 * connection. Each write method checks its items one by one, skips those that don't apply, and
 * queues one SQL statement per kept item. The whole queue goes to DataBaseHelper.ExecuteTransation
 * in a single call, and a false result is reported as 1000. When an item carries a photo URL, the
 * image is downloaded over HTTP or HTTPS and stored through FileCenter under a folder named after
 * the user ID. The private helpers check that URL and each path piece built from it.
 */
using CityServer.FileDownload;
using CityServer.Lawer;
using CityServer.IxreDex.Model;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Net;

namespace CityServer.IxreDex.DAL
{
    public class LaoWuOper
    {
        /// <summary>
        /// 1.新建劳务用户（可批量）
        /// </summary>
        /// <param name="data"></param>
        /// <returns></returns>
        public Status AddLaoWuUserInfo(List<LaoWuManInfoModal> data)
        {
            Status status = new Status();
            try
            {
               
                string dbName = ConnectionStringManager.GetConnString("SxgcProjectDB");
                ArrayList sqlList = new ArrayList();
                for (int i = 0; i < data.Count; i++)
                {
                    LaoWuManInfoModal item = data[i];
                    if (string.IsNullOrWhiteSpace(item.userId))
                    {
                        continue; 
                    }
                    // The count runs before anything is queued, so it only sees stored rows. An
                    // existing ID is skipped without error, while two items with the same new ID
                    // in one list both get an insert queued.
                    int userNum = DBTool.ToInt(DataBaseHelper.ExecuteScalar("select count(用户ID) from 劳务人员信息记录表 where 用户ID = '" + SqlValue(item.userId) + "'", dbName, out string error));
                    if (userNum > 0)
                    {
                        continue;
                    }
                    string imgPath = "";
                    if (!string.IsNullOrWhiteSpace(item.imgUrl))
                    {
                        Uri imgUri = ImageUri(item.imgUrl);
                        string fileName = ImageFileName(imgUri);
                        // The same path is stored in 人脸照片 and used as the FileCenter location. For
                        // user 42 and a URL whose path ends in /p/face%201.jpg, it becomes
                        // /劳务人员头像信息/42/face 1.jpg.
                        imgPath = "/劳务人员头像信息/" + PathSegment(item.userId) + "/" + fileName;
                        WebClient client = new WebClient();
                        // The download happens inside the loop, before any statement is executed.
                        // A network error throws, which ends the whole batch as 1004 with nothing
                        // written to the table.
                        byte[] b = client.DownloadData(imgUri);
                        client.Dispose();
                        FileCenter.AddFile(b, imgPath);
                    }
                    // Normalises the entry date to yyyy-MM-dd. An empty date stays empty, while
                    // text that Convert.ToDateTime can't parse throws and fails the batch as 1004.
                    string time = string.IsNullOrEmpty(item.date) ? "" : Convert.ToDateTime(item.date).ToString("yyyy-MM-dd");
                     
                    // The column order must match the {0} to {8} arguments below. Age is written
                    // as a quoted literal like the text fields.
                    string sql = string.Format(@"insert into 劳务人员信息记录表(用户ID,姓名,性别,年龄,身份证号,户籍地址,录入日期,人脸照片,联系电话) 
                                          values('{0}','{1}','{2}','{3}','{4}','{5}','{6}','{7}','{8}');",
                          SqlValue(item.userId), SqlValue(item.name), SqlValue(item.sex), SqlValue(item.age), SqlValue(item.IDCard), SqlValue(item.address), SqlValue(time), SqlValue(imgPath), SqlValue(item.mobile));

                    sqlList.Add(sql);
                }
                // Called even when every item was skipped, in which case it receives an empty
                // list; only a false result changes the status, to 1000.
                bool result = DataBaseHelper.ExecuteTransation(sqlList, dbName);
                if (!result)
                {
                    status.statusCode = "1000";
                    status.errMsg = "插入数据失败";
                }
            }
            catch (System.Exception ex)
            {
                status.statusCode = "1004";
                status.errMsg = "错误：" + ex.Message;
            }
            return status;
        }

        /// <summary>
        /// 2.编辑劳务用户信息
        /// </summary>
        /// <param name="data"></param>
        /// <returns></returns>
        public Status EditLaoWuUserInfo(List<LaoWuManInfoModal> data)
        {
            Status status = new Status();
            try
            {
                string dbName = ConnectionStringManager.GetConnString("SxgcProjectDB");
                ArrayList sqlList = new ArrayList();
                for (int i = 0; i < data.Count; i++)
                {
                    LaoWuManInfoModal item = data[i];
                    if (string.IsNullOrWhiteSpace(item.userId))
                    {
                        continue;
                    }
                    // Only IDs already in the table get an update; unknown IDs are skipped without
                    // any error.
                    int userNum = DBTool.ToInt(DataBaseHelper.ExecuteScalar("select count(用户ID) from 劳务人员信息记录表 where 用户ID = '" + SqlValue(item.userId) + "'", dbName, out string error));
                    if (userNum < 1)
                    {
                        continue;
                    }
                    string strField = "";
                    // All six text fields are always written, so a field left null in the request
                    // is stored as an empty string instead of keeping its old value.
                    strField += "姓名='" + SqlValue(item.name) + "',";
                    strField += "性别='" + SqlValue(item.sex) + "',";
                    strField += string.Format("年龄='{0}',", SqlValue(item.age));
                    strField += "身份证号='" + SqlValue(item.IDCard) + "',";
                    strField += "户籍地址='" + SqlValue(item.address) + "',";
                    strField += "联系电话='" + SqlValue(item.mobile) + "',";
                    string imgPath = "";
                    if (!string.IsNullOrWhiteSpace(item.imgUrl))//如果照片路径不为空  则更新 否则原地址不变
                    {
                        Uri imgUri = ImageUri(item.imgUrl);
                        string fileName = ImageFileName(imgUri);
                        imgPath = "/劳务人员头像信息/" + PathSegment(item.userId) + "/" + fileName;
                        WebClient client = new WebClient();
                        byte[] b = client.DownloadData(imgUri);
                        client.Dispose();
                        FileCenter.AddFile(b, imgPath);
                        // Only 人脸照片 is repointed to the new path; nothing here removes the
                        // previously stored file.
                        strField += "人脸照片='" + SqlValue(imgPath) + "',";
                    }
                    // Removes the trailing comma left by the last field appended, so ...联系电话='x',
                    // becomes ...联系电话='x'.
                    strField = strField.Trim(',');
                    if (string.IsNullOrWhiteSpace(strField))
                    {
                        continue;
                    }
                    string sql = "update 劳务人员信息记录表 set " + strField + " where 用户ID = '" + SqlValue(item.userId) + "';";
                    sqlList.Add(sql);
                }
                bool result = DataBaseHelper.ExecuteTransation(sqlList, dbName);
                if (!result)
                {
                    status.statusCode = "1000";
                    status.errMsg = "修改数据失败";
                }
            }
            catch (System.Exception ex)
            {
                status.statusCode = "1004";
                status.errMsg = "错误：" + ex.Message;
            }
            return status;
        }


        /// <summary>
        /// 3.删除劳务用户
        /// </summary>
        /// <param name="userIds"></param>
        /// <returns></returns>
        public Status DelLaoWuUserInfo(List<string> userIds)
        {
            Status status = new Status();
            try
            {
                string dbName = ConnectionStringManager.GetConnString("SxgcProjectDB");
                ArrayList sqlList = new ArrayList();
                for (int i = 0; i < userIds.Count; i++)
                {
                    string userId = userIds[i];
                    if (string.IsNullOrWhiteSpace(userId))
                    {
                        continue;
                    }
                    // IDs are not checked against the table: an unknown ID queues a delete that
                    // matches nothing, and a repeated ID queues the same delete twice. Rows are
                    // removed outright here, whereas the list query below filters on 是否删除.
                    string sql = "delete from 劳务人员信息记录表 where 用户ID = '" + SqlValue(userId) + "';";
                    sqlList.Add(sql);
                }
                bool result = DataBaseHelper.ExecuteTransation(sqlList, dbName);
                if (!result)
                {
                    status.statusCode = "1000";
                    status.errMsg = "删除数据失败";
                }
            }
            catch (System.Exception ex)
            {
                status.statusCode = "1004";
                status.errMsg = "错误：" + ex.Message;
            }
            return status;
        }
        /// <summary>
        /// 4.获取劳务用户信息
        /// </summary>
        /// <returns></returns>
        public List<LaoWuManInfoModal> GetLaoWuUserInfoList()   
        {
            string dbName = ConnectionStringManager.GetConnString("SxgcProjectDB");
            List<LaoWuManInfoModal> list = new List<LaoWuManInfoModal>();
            // The explicit IS NULL test is needed because NULL <> '1' is not true in SQL, so rows
            // with no 是否删除 value would otherwise be dropped. Only rows marked '1' are excluded.
            string sql = "select * from 劳务人员信息记录表 where (是否删除 is NULL or 是否删除 <> '1')";
            DataTable table = DataBaseHelper.ExecuteDataTable(sql, dbName, out string error);
            foreach (DataRow row in table.Rows)
            {
                LaoWuManInfoModal item = new LaoWuManInfoModal();
                item.userId = DBTool.ToString(row["用户ID"]);
                item.name = DBTool.ToString(row["姓名"]);
                item.sex = DBTool.ToString(row["性别"]);
                item.age = DBTool.ToInt(row["年龄"]);
                item.IDCard = DBTool.ToString(row["身份证号"]);
                item.address = DBTool.ToString(row["户籍地址"]);
                item.date = DBTool.ToString(row["录入日期"]);
                // Returns the stored FileCenter path written by the add and edit methods, not the
                // URL the photo was downloaded from.
                item.imgUrl = DBTool.ToString(row["人脸照片"]);
                item.mobile = DBTool.ToString(row["联系电话"]);
                list.Add(item);
            }
            return list;

        }

        /// <summary>
        /// Same quoting as in the other DAL classes: null gives an empty string and each ' is
        /// doubled, so a'b becomes a''b.
        /// </summary>
        private static string SqlValue(object value)
        {
            return value == null ? "" : value.ToString().Replace("'", "''");
        }

        /// <summary>
        /// Accepts only absolute http or https addresses. A relative string makes the Uri
        /// constructor throw UriFormatException, and any other scheme, such as file or ftp, throws
        /// ArgumentException. Either one ends the batch as 1004.
        /// </summary>
        private static Uri ImageUri(string imgUrl)
        {
            Uri uri = new Uri(imgUrl, UriKind.Absolute);
            if (uri.Scheme != Uri.UriSchemeHttp && uri.Scheme != Uri.UriSchemeHttps)
            {
                throw new ArgumentException("头像地址无效");
            }
            return uri;
        }

        /// <summary>
        /// Uses the last segment of the decoded path as the file name. A path that ends in / yields
        /// an empty name, which PathSegment accepts.
        /// </summary>
        private static string ImageFileName(Uri uri)
        {
            string[] segments = uri.AbsolutePath.Split('/');
            return PathSegment(Uri.UnescapeDataString(segments[segments.Length - 1]));
        }

        /// <summary>
        /// Rejects . and .. and any character from Path.GetInvalidFileNameChars, which includes /
        /// on every platform and \ on Windows. This keeps both the user ID and the file name to a
        /// single level under the photo folder.
        /// </summary>
        private static string PathSegment(string name)
        {
            if (name == "." || name == ".." || name.IndexOfAny(Path.GetInvalidFileNameChars()) >= 0)
            {
                throw new ArgumentException("头像路径无效");
            }
            return name;
        }
    }
}
