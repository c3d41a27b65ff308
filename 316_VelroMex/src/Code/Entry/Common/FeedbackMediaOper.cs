/*
 * Saves feedback attachments for one task. Save gets an upload folder from GetPathByFlag. For each
 * FeedItem it packs the listed files into a zip, inserts the zip bytes as one PATROL_FBRESULTS
 * row, then deletes the files and the zip. The caller sets pics, TaskID, FeedBackTime and Flag
 * before calling Save. Failures come back in the returned string instead of being thrown, and an
 * empty string means every item was stored.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;

using VelroMex.Code.Entity.FeedBack;
using Robot;
using VelroMex.Code.Entity;
using System.Web.Script.Serialization;
using System.IO;
using System.Xml.Linq;

namespace VelroMex.Code.Entry.Common
{
    /// <summary>
    /// 附件处理基类
    /// </summary>
    public class FeedbackMediaOper
    {
        /// <summary>
        /// Each item's Name becomes FB_DESC, and its Value is a comma-separated list of file paths;
        /// only the file name part of each path is used when deleting from the upload folder.
        /// </summary>
        public List<FeedItem> pics { get; set; }

        public string TaskID { get; set; }

        /// <summary>
        /// Concatenated into the SQL without quotes, so it must already be a literal or expression
        /// that the FB_TIME column accepts.
        /// </summary>
        public string FeedBackTime { get; set; }

        /// <summary>
        /// 标识
        /// </summary>
        public string Flag { get; set; }

        public string Save()
        {
            try
            {
                string uploadPath = GetPathByFlag(Flag);
                // The Flag-specific folder sits under BufFile\OutFiles\UpLoadFiles, two GetParent
                // steps above the application base directory. GetPathByFlag's result goes in
                // between, and a trailing backslash is added so file names can be appended
                // directly.
                uploadPath = Directory.GetParent(Directory.GetParent(AppDomain.CurrentDomain.BaseDirectory).FullName).FullName + "\\BufFile\\OutFiles\\UpLoadFiles\\" + uploadPath + "\\";
                if (!Directory.Exists(uploadPath))//文件夹不存在
                {
                    Directory.CreateDirectory(uploadPath);
                }

                ZipOper zipOper = new ZipOper();

                foreach (FeedItem ele in pics)
                {
                    //生成压缩文件
                    string zipFileName = zipOper.DirectoryToZip(uploadPath, uploadPath, ele.Value);
                    //获取压缩文件字节流
                    byte[] picBytes = zipOper.GetZipToByte(zipFileName);
                    // 利用参数保存二进制到数据库
                    string sql = "insert into PATROL_FBRESULTS(TaskID,FB_TIME,FB_DESC,FB_VALUE,FB_IMAGE) values(" + Convert.ToInt32(TaskID) + "," + FeedBackTime + ",'" + (ele.Name ?? "").Replace("'", "''") + "','FB_IMAGE'," + DatabaseHelper.Instance.Oper.GetDbParameter("FB_IMAGE") + ");";
                    // GetDbParameter writes the placeholder into the SQL and GetImageDbParameter
                    // builds the parameter, both under the name FB_IMAGE; renaming one without the
                    // other breaks the binding.
                    List<System.Data.Common.DbParameter> dbParams = new List<System.Data.Common.DbParameter>();
                    dbParams.Add(DatabaseHelper.Instance.Oper.GetImageDbParameter("FB_IMAGE"));
                    dbParams[0].Value = picBytes;
                    DatabaseHelper.Instance.ParameterExecuteNoQuery(sql, dbParams, CommandType.Text);

                    // 删除文件夹中临时文件
                    string[] strVals = ele.Value.Split(',');
                    // Deletion looks up the bare file name inside uploadPath, so the listed files
                    // are expected there whatever folder their original paths named.
                    foreach (string strVal in strVals)
                    {
                        File.Delete(uploadPath + Path.GetFileName(strVal));
                    }
                    // 删除压缩临时文件
                    File.Delete(zipFileName ?? "");
                }
                return "";
            }
            catch (Exception e)
            {
                // Any exception ends the loop and is returned as this message, including a
                // non-numeric TaskID that fails Convert.ToInt32.
                return "保存反馈照片失败，可能原因：\n" + e.Message;
            }
        }

        /// <summary>
        /// 根据标识获取相应路径
        /// </summary>
        /// <param name="Flag">标识</param>
        /// <returns></returns>
        public static string GetPathByFlag(string Flag)
        {
            // This default folder is returned for a blank Flag, a missing UploadFilePath.xml, a
            // key with no match, or any error while reading the file.
            string path = "Mobile/temp/temp";
            if (!string.IsNullOrWhiteSpace(Flag))
            {
                string configFile = AppDomain.CurrentDomain.BaseDirectory;
                configFile = Directory.GetParent(Directory.GetParent(configFile).FullName).FullName + "\\BufFile\\Config\\UploadFilePath\\UploadFilePath.xml";
                if (File.Exists(configFile))
                {
                    try
                    {
                        XElement AppXML = XElement.Load(configFile);
                        // Picks the path child of the first onePath element whose key child equals
                        // Flag; with no match, ElementAt(0) throws and the empty catch leaves the
                        // default in place.
                        var extensionPath = from allEl in AppXML.Elements("onePath")
                                            where allEl.Element("key").Value == Flag
                                            select allEl.Element("path");
                        path = extensionPath.ElementAt(0).Value;

                        return path;
                    }
                    catch
                    {

                    }
                }
            }

            return path;
        }
    }
}
