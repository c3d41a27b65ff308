/*
 * Loads one event record by case number into a Detail and unpacks its two stored GZip picture
 * blobs into per-call folders under DownLoadFiles, returning relative paths to the extracted JPEG
 * files. It also builds a handling-history text from the workflow table. GetDetailByCaseNo drives
 * the flow: it queries EVENTINFO, hands the two picture columns to getPicturesFromGZip, then
 * queries LANDFLOWGLOB joined to FLOW_USERS. UpdateEventDetailOrRoad writes two text columns back.
 * Every SQL statement is built by concatenation, with each value first passed through EscapeSql,
 * and no state is shared between calls.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Web.Hosting;
using System.IO;
using DatabaseDAL;
namespace Peldavia.MapGISCitySvr.PatrolService
{
    public class DetailProcessor
    {
        /// <summary>
        /// Returns a fresh instance on every read, so callers never share an object; the class has
        /// no fields to share anyway.
        /// </summary>
        public static DetailProcessor Instance
        {
            get
            {
                return new DetailProcessor();
            }
        }

        /// <summary>
        /// 按照案件编号查询事件
        /// </summary>
        /// <param name="caseNo"></param>
        /// <returns></returns>
        public Detail GetDetailByCaseNo(string caseNo)
        {
            // Any exception from the queries or conversions ends in the null return below. A case
            // number with no EVENTINFO row also returns null. Only the first matching row is read.
            try{
                DataSet ds = BaseDBOpr.GetQueryResult("select CASENO,HAPPENTIME,EVENT_ROAD,REPORT_NAME,EVENT_POSITION,EVENT_DETAIL,FIRSTPICS,BACKPICS FROM EVENTINFO WHERE CASENO = '" + EscapeSql(caseNo) + "'");
                if (ds != null && ds.Tables.Count > 0 && ds.Tables[0].Rows.Count > 0)
                {
                    Detail detail = new Detail();
                    DataRowView row = ds.Tables[0].DefaultView[0];
                    // A null HAPPENTIME becomes the current server time instead of failing; null
                    // text columns become empty strings.
                    detail.HAPPENTIME = row["HAPPENTIME"] is DBNull ? DateTime.Now : Convert.ToDateTime(row["HAPPENTIME"]);
                    detail.EVENT_ROAD = row["EVENT_ROAD"] is DBNull ? "" : Convert.ToString(row["EVENT_ROAD"]);
                    detail.REPORT_NAME = row["REPORT_NAME"] is DBNull ? "" : Convert.ToString(row["REPORT_NAME"]);
                    detail.EVENT_POSITION = row["EVENT_POSITION"] is DBNull ? "" : Convert.ToString(row["EVENT_POSITION"]);
                    detail.EVENT_DETAIL = row["EVENT_DETAIL"] is DBNull ? "" : Convert.ToString(row["EVENT_DETAIL"]);
                    detail.CASENO = row["CASENO"] is DBNull ? "" : Convert.ToString(row["CASENO"]);

                    byte[] firstPics = null;
                    byte[] backPics = null;
                    // Picture columns are cast straight to byte[]; null or DBNull leaves the array
                    // null, so getPicturesFromGZip skips that picture set.
                    if (row["FIRSTPICS"] != null && row["FIRSTPICS"] != DBNull.Value) firstPics = (byte[])row["FIRSTPICS"];
                    if (row["BACKPICS"] != null && row["BACKPICS"] != DBNull.Value) backPics = (byte[])row["BACKPICS"];
                    detail.Images = getPicturesFromGZip(caseNo, firstPics, backPics);
                    // Reuses ds for the handling history, ordered by 承办时间 so that the pairing
                    // below follows the sequence of steps.
                    ds = BaseDBOpr.GetQueryResult("SELECT 名称,承办意见 FROM LANDFLOWGLOB A LEFT JOIN FLOW_USERS B ON B.用户ID = A.承办人ID WHERE 案件编号 = '" + EscapeSql(caseNo) + "' ORDER BY 承办时间");
                    if (ds != null && ds.Tables.Count > 0 && ds.Tables[0].Rows.Count > 0)
                    {
                        string str = string.Empty;
                        // Pairs each row's name with the next row's opinion, each pair ending in "
                        // \n". For rows A, B and C the text is A with B's opinion, then B with C's
                        // opinion. The last row's name is not listed, and a single row yields an
                        // empty string.
                        for (int i = 0; i < ds.Tables[0].Rows.Count - 1; i++)
                        {
                            str += ds.Tables[0].Rows[i][0].ToString() + ": " + ds.Tables[0].Rows[i + 1][1].ToString() + " \n";
                        }
                        detail.Course = str;
                    }
                    // Covers both an empty history and the one-row case, where the loop above runs
                    // zero times.
                    if (string.IsNullOrEmpty(detail.Course))
                        detail.Course = "未找到承办意见！";
                    return detail;
                }
            }
            catch
            {
            }
            return null;
        }


        /// <summary>
        /// Both columns are always written, so a null detail or road sets that column to an empty
        /// string. Returns true when at least one row matched the case number.
        /// </summary>
        public bool UpdateEventDetailOrRoad(string caseNo,string detail, string road)
        {
            int flag = BaseDBOpr.ExecuteNonQuery("UPDATE EVENTINFO SET EVENT_DETAIL = '" + EscapeSql(detail) + "',EVENT_ROAD='" + EscapeSql(road) + "' WHERE CASENO = '" + EscapeSql(caseNo) + "'");
            return flag > 0;
        }

        /// <summary>
        /// Doubles each single quote so the value stays inside its quoted literal, for example a'b
        /// becomes a''b; null becomes an empty string.
        /// </summary>
        private static string EscapeSql(string value)
        {
            return (value ?? "").Replace("'", "''");
        }

        /// <summary>
        /// caseNO原案件号，firstPics事件主体图片,backPics事发地图片
        /// </summary>
        /// <param name="caseNo"></param>
        /// <param name="firstPics"></param>
        /// <param name="backPics"></param>
        /// <returns></returns>
        private List<string> getPicturesFromGZip(string caseNo, byte[] firstPics, byte[] backPics)
        {
            // Collects relative picture paths. Any exception is swallowed and the paths gathered
            // so far are returned, so a failure on the back pictures still keeps the first
            // pictures.
            List<string> result = new List<string>();
            try
            {
                // One GUID per call prefixes both folder names, so separate requests for the same
                // case write to separate folders, such as DownLoadFiles\<guid>FirstPics\.
                string guid = Guid.NewGuid().ToString();

                //首次图片
                string _caseDir = HostingEnvironment.ApplicationPhysicalPath + @"\DownLoadFiles\" + guid + @"FirstPics\";
                string _caseDir1 = HostingEnvironment.ApplicationPhysicalPath + @"\DownLoadFiles\" + guid + @"BackPics\";

                if (firstPics != null)
                {
                    // An existing folder is deleted with its contents and recreated, so the JPEG
                    // listing below sees only this archive's files.
                    if (!Directory.Exists(_caseDir))
                    {
                        Directory.CreateDirectory(_caseDir);
                    }
                    else
                    {
                        Directory.Delete(_caseDir, true);
                        Directory.CreateDirectory(_caseDir);
                    }


                    // The blob is written to the folder under its own GUID file name with a .GZIP
                    // extension.
                    string filepath = System.Guid.NewGuid().ToString() + ".GZIP";

                    string fileName = _caseDir + filepath;

                    MemoryStream mm = new MemoryStream(firstPics);
                    FileStream fs = new FileStream(fileName, FileMode.Create);
                    mm.WriteTo(fs);
                    mm.Close();
                    fs.Close();
                    mm = null;
                    fs = null;
                    //解压文件

                    GZip.Decompress(_caseDir, _caseDir.Substring(0, _caseDir.LastIndexOf(@"\")), filepath);

                    // GZip.Decompress is given the folder, the same folder with its trailing
                    // backslash cut off by the Substring, and the archive name. Only *.jpg files
                    // lying directly in the folder are then listed, so other extensions and
                    // subfolders are not returned.
                    string[] bb = Directory.GetFiles(_caseDir, "*.jpg");

                    if (bb != null && bb.Length > 0)
                    {
                        for (int j = 0; j < bb.Length; j++)
                        {
                            // GetFiles returns full paths; this check and the next keep only the
                            // text after the last slash or backslash, leaving a bare file name.
                            if (bb[j].IndexOf("/") > 0)
                            {

                                bb[j] = bb[j].Substring(bb[j].LastIndexOf("/") + 1);

                            }
                            if (bb[j].IndexOf(@"\") > 0)
                            {

                                bb[j] = bb[j].Substring(bb[j].LastIndexOf(@"\") + 1);

                            }
                            // Paths use forward slashes and are relative to the application root,
                            // for example DownLoadFiles/<guid>FirstPics/x.jpg.
                            result.Add(@"DownLoadFiles/" + guid + @"FirstPics/" + bb[j]);
                        }
                    }
                }

                // The scene pictures go through the same steps, except that the folder is passed
                // to GZip.Decompress with its trailing backslash kept.
                if (backPics != null)
                {

                    //处理事发图片
                    if (!Directory.Exists(_caseDir1))
                    {
                        Directory.CreateDirectory(_caseDir1);
                    }
                    else
                    {
                        Directory.Delete(_caseDir1, true);
                        Directory.CreateDirectory(_caseDir1);
                    }

                    string filepath = System.Guid.NewGuid().ToString() + ".GZIP";

                    string fileName = _caseDir1 + filepath;

                    MemoryStream mm = new MemoryStream(backPics);
                    FileStream fs = new FileStream(fileName, FileMode.Create);
                    mm.WriteTo(fs);
                    mm.Close();
                    fs.Close();
                    mm = null;
                    fs = null;
                    //解压文件

                    GZip.Decompress(_caseDir1, _caseDir1, filepath);

                    string[] bb = Directory.GetFiles(_caseDir1, "*.jpg");

                    if (bb != null && bb.Length > 0)
                    {
                        for (int j = 0; j < bb.Length; j++)
                        {
                            if (bb[j].IndexOf("/") > 0)
                            {

                                bb[j] = bb[j].Substring(bb[j].LastIndexOf("/") + 1);

                            }
                            if (bb[j].IndexOf(@"\") > 0)
                            {

                                bb[j] = bb[j].Substring(bb[j].LastIndexOf(@"\") + 1);

                            }
                            result.Add(@"DownLoadFiles/" + guid + @"BackPics/" + bb[j]);
                        }
                    }
                }
            }
            catch
            {
            }

            return result;
        }
    }

}
