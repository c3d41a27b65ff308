/*
 * Moves inspection photos for a case from a stored archive into files and records their relative
 * paths on the work order. TransImg reads the 现场图片 bytes from ImageTemp, and GetEventPics writes
 * them out under DownPic\caseno through Robot.ZipOper. The comma-separated names it returns become
 * DownPic/caseno/name paths stored in CIV_GD_WX_CASELIST, and failures are logged to
 * ImageTemp.loginfo.
 */
using System;
using Robot;
using Peldavia.MapGISCitySvr.Lawer.Base;
using System.IO;

namespace CitySvr_Biz_MiveLor.Util
{
    /// <summary>
    /// 直接存储图片流文件到文件系统做法
    /// </summary>
    internal class ImageByte2urls
    {
        /// <summary>
        /// 转义SQL字符串中的单引号
        /// </summary>
        private static string SqlText(string value)
        {
            return value == null ? null : value.Replace("'", "''");
        }

        /// <summary>
        /// 巡查照片文件转存
        /// </summary>
        /// <param name="caseno"></param>
        /// <param name="byteStr"></param>
        /// <returns></returns>
        public static string GetEventPics(string caseno, byte[] byteStr)
        {
            // A null upload path becomes empty, giving a relative folder; the root is joined by
            // plain concatenation, so it needs a trailing separator.
            string rootPath = EnvironmentTool.OutFilesUploadPath ?? "";
            //判断是否存在文件夹;
            string dirPath = rootPath + "DownPic\\" + caseno;
            if (!Directory.Exists(dirPath)) Directory.CreateDirectory(dirPath);
            Robot.ZipOper zipOper = new Robot.ZipOper();
            var zipFile = zipOper.GetByteToZip(byteStr, rootPath);
            return zipOper.ZipToFile(zipFile, dirPath, byteStr.Length);
        }
        public static string TransImg(string caseno)
        {
            try
            {
                string err = "";
                byte[] byteStr = null;
                object imgByte = Robot.DatabaseHelper.Instance.ExecuteScalar(string.Format("select [现场图片] from [ImageTemp] where caseno='{0}' and exist=1", SqlText(caseno)));
                if (imgByte != null)
                {
                    byteStr = (byte[])imgByte;
                    string picTemp = GetEventPics(caseno, byteStr);
                    string pics = "";
                    // Trimming commas first means an empty or all-comma result adds no path; e.g.
                    // "a.jpg,b.jpg," with caseno X becomes "DownPic/X/a.jpg,DownPic/X/b.jpg,"
                    // before the final trim.
                    if (picTemp.Trim(',').Length > 0)
                    {
                        string[] picArr = picTemp.Trim(',').Split(',');
                        for (int i = 0; i < picArr.Length; i++)
                        {
                            pics += "DownPic/" + caseno + "/" + picArr[i] + ",";
                        }
                    }
                    if (pics.Length > 0)
                    {
                        string sql2 = "update [CIV_GD_WX_CASELIST] set 现场图片='{0}' where caseno='{1}'";
                        Robot.DatabaseHelper.Instance.ExecuteNonQuery(string.Format(sql2, SqlText(pics.Trim(',')), SqlText(caseno)), ref err);
                    }
                }
                // err is only set by the update, so a missing image row returns empty without
                // logging anything.
                if (!string.IsNullOrEmpty(err))
                {
                    Robot.DatabaseHelper.Instance.ExecuteNonQuery("update ImageTemp set loginfo='" + SqlText(err) + "' where caseno='" + SqlText(caseno) + "'");
                }
                return err;
            }
            catch (Exception ee)
            {
                Robot.DatabaseHelper.Instance.ExecuteNonQuery("update ImageTemp set loginfo='" + SqlText(ee.Message) + "' where caseno='" + SqlText(caseno) + "'");
                return ee.Message;

            }
        }
    }
}
