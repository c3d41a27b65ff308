/*
 * Data access for a patrol service on SQL Server: it manages patrol men, their handheld phones,
 * location history and trace edits, messages and photos, and also has two helpers that run
 * caller-supplied SQL. Every method opens its own connection through SqlHelper with the same
 * connection string, so calls share no state beyond the database and need no set order. Related
 * tables still have to agree: a phone's PHONE_USED flag is cleared before a patrol man is rebound
 * or deleted, and before a phone is deleted. Each method catches every exception and returns a
 * fixed value instead of throwing; that value differs per method (-1, 0, false, null or an empty
 * string), so callers must check the right one. Photos pass through folders under the application
 * base directory: uploads are read from UpLoadFile and then deleted, and downloads are written to
 * DownLoadFiles under a fresh name.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Data.SqlClient;
using System.IO;
using System.Data;
using Peldavia.MapGISCitySvr.PatrolService.DatabaseOper.DBUtility;
using Peldavia.MapGISCitySvr.PatrolService.DatabaseOper.Model;

namespace Peldavia.MapGISCitySvr.PatrolService.DatabaseOper.SqlServerDAL
{
    public partial class ComOpr : IDAL.IComOpr
    {
        #region 巡检员增删改

        /// <summary>
        /// 添加巡检员
        /// </summary>
        /// <param name="pmen">巡检员实体</param>
        /// <returns>-1失败，否则返回PTMen_ID</returns>
        public int AddPatrolMen(PatrolMenMod pmen)
        {
            int nResult = 0;

            try
            {
                SqlConnection conn = new SqlConnection(SqlHelper.ConnectionStringLocalTransaction);

                // Names and order must match what P67_ADDPATROLMEN expects; the entity's own
                // PTMen_ID is sent to the procedure.
                SqlParameter[] parameters = {
											new SqlParameter("@PTMen_ID", SqlDbType.Int),
											new SqlParameter("@PTMen_PhoneNumID", SqlDbType.Int),
											new SqlParameter("@PTMen_Name", SqlDbType.VarChar, 50),
                                            new SqlParameter("@PTMen_Dept", SqlDbType.VarChar, 50)};
                // A null pmen throws here and the catch returns -1.
                parameters[0].Value = pmen.PTMen_ID;
                parameters[1].Value = pmen.PTMen_PhoneNumID;
                parameters[2].Value = pmen.PTMen_Name;
                parameters[3].Value = pmen.PTMen_Dept;

                // The return value is the count SqlHelper.ExecuteNonQuery reports for the
                // procedure, passed through unchanged.
                nResult = Convert.ToInt32(SqlHelper.ExecuteNonQuery(conn, CommandType.StoredProcedure, "P67_ADDPATROLMEN", parameters));
                return nResult;
            }
            catch
            {
                return -1;
            }

        }

        /// <summary>
        /// 为巡检员上传个人图片
        /// </summary>
        /// <param name="userlogname">巡检员登录名</param>
        /// <param name="userguid">图片唯一标识</param>
        /// <returns></returns>
        public int UploadPatrolManPhoto(string userlogname, string userguid)
        {
            int nResult = 0;
            try
            {
                // GetFullPath normalizes the folder so it can serve as the prefix in the
                // containment test below.
                string uploadDir = Path.GetFullPath(AppDomain.CurrentDomain.BaseDirectory + "UpLoadFile/");
                // Resolving the combined path before the StartsWith test means a userguid that
                // climbs out of UpLoadFile with ".." fails the check. In that case the method
                // returns 0 without touching any file; a missing file also returns 0.
                string fileName = Path.GetFullPath(uploadDir + userguid + ".jpg");
                if (fileName.StartsWith(uploadDir, StringComparison.OrdinalIgnoreCase) && File.Exists(fileName))
                {
                    System.IO.FileStream fs = new FileInfo(fileName).OpenRead();
                    // The whole file is read into one buffer sized to its length.
                    byte[] buffer = new byte[fs.Length];
                    fs.Read(buffer, 0, Convert.ToInt32(fs.Length));
                    // The row is matched on 工号, while DownloadPatrolManPhoto matches on 用户ID.
                    string strSql = "UPDATE FLOW_USER_HISTORY SET 相片=@media WHERE 工号=@logname";
                    SqlConnection conn = new SqlConnection(SqlHelper.ConnectionStringLocalTransaction);
                    SqlParameter[] parameters = { 
                    new SqlParameter("@media", SqlDbType.Binary),
                    new SqlParameter("@logname", (object)userlogname ?? string.Empty)
                };
                    parameters[0].Value = buffer;
                    // nResult is the update's row count, so 0 means no row had that 工号. The file
                    // is deleted afterwards either way; only a thrown exception skips the deletion
                    // and yields -1.
                    nResult = Convert.ToInt32(SqlHelper.ExecuteNonQuery(conn, CommandType.Text, strSql, parameters));
                    fs.Close();
                    File.Delete(fileName);
                    return nResult;
                }
            }
            catch
            {
                nResult = -1;
            }
            return nResult;
        }

        /// <summary>
        /// 下载巡检员图片
        /// </summary>
        /// <param name="userlogname">用户id</param>
        /// <returns></returns>
        public string DownloadPatrolManPhoto(string userlogname)
        {
            string strResult = "";
            try
            {
                // The argument is compared with the 用户ID column, and only the first column of the
                // first row is used.
                string strSql = "select 相片 from FLOW_USER_HISTORY where 用户ID=@userid";
                SqlParameter[] parameters = { new SqlParameter("@userid", (object)userlogname ?? string.Empty) };
                DataSet ds = SqlHelper.ExecuteDataSet(SqlHelper.ConnectionStringLocalTransaction, CommandType.Text, strSql, parameters);
                if (ds != null && ds.Tables.Count > 0 && ds.Tables[0].Rows.Count > 0)
                {
                    // A NULL photo leaves buferByte null, so nothing is written and the empty
                    // string is returned.
                    Byte[] buferByte = ds.Tables[0].Rows[0][0] is DBNull ? null : (Byte[])ds.Tables[0].Rows[0][0];
                    if (null != buferByte)
                    {
                        // A new hyphen-free GUID names each download, so repeated downloads get
                        // distinct files.
                        string strGUID = System.Guid.NewGuid().ToString().Replace("-", "");
                        // The first two bytes are written in decimal and joined with no separator;
                        // bytes 255 and 216 give "255216", which GetPictureFileType maps to jpg. A
                        // photo shorter than two bytes throws here, and the catch returns an empty
                        // string.
                        string strtemp = buferByte[0].ToString() + buferByte[1].ToString();
                        string stype = GetPictureFileType(strtemp);
                        string filepath = AppDomain.CurrentDomain.BaseDirectory + "DownLoadFiles/" + strGUID + "." + stype;
                        File.WriteAllBytes(filepath, buferByte);
                        // The returned path is relative to the base directory and names the file
                        // just written.
                        strResult = "DownLoadFiles/" + strGUID + "." + stype;
                    }
                }
            }
            catch
            {
                // Failure and a user with no photo both give an empty string.
                strResult = "";
            }
            return strResult;
        }

        /// <summary>
        /// Maps the joined-decimal string built in DownloadPatrolManPhoto to a file extension; any
        /// string not listed falls back to jpg.
        /// </summary>
        private string GetPictureFileType(string headerinfo)
        {
            string strType = "jpg"; //默认为jpg格式
            switch (headerinfo)
            {
                case "6677":
                    strType = "bmp";
                    break;
                case "255216":
                    strType = "jpg";
                    break;
                case "13780":
                    strType = "png";
                    break;
            }
            return strType;
        }

        /// <summary>
        /// 修改巡检员
        /// </summary>
        /// <param name="pmen">巡检员实体</param>
        /// <returns>成功True，失败False</returns>
        public bool EditPatrolMen(PatrolMenMod pmen)
        {
            int nResult = 0;
            try
            {
                using (SqlConnection conn = new SqlConnection(SqlHelper.ConnectionStringLocalTransaction))
                {
                    string strcmd = "";
                    // A nonzero PTMen_PhoneNumID selects a phone rebind and leaves the name alone.
                    // Zero selects a rename and leaves the binding alone, so one call never does
                    // both.
                    if (pmen.PTMen_PhoneNumID != 0)
                    {
                        // These statements must run in this order. The first finds the phone
                        // currently bound in PATROLMEN and frees it, the second rebinds, and the
                        // third marks the new phone used. With the release placed after the rebind
                        // it would free the new phone instead; with this order, resending the same
                        // phone ID, say 5, frees 5 and then sets it back to used.
                        strcmd = "UPDATE PHONE SET PHONE_USED=0 WHERE PHONE_ID IN (" +
                    "    SELECT PHONEID FROM PATROLMEN GROUP BY PHONEID,PATROLMANID HAVING PATROLMANID=" + pmen.PTMen_ID +
                    ");" + "UPDATE PATROLMEN SET PHONEID=" + pmen.PTMen_PhoneNumID +
                    " WHERE PATROLMANID=" + pmen.PTMen_ID + ";" +
                    "UPDATE PHONE SET PHONE_USED=1 WHERE PHONE_ID=" + pmen.PTMen_PhoneNumID;
                    }
                    else
                    {
                        // The rename writes both PATROLMEN and FLOW_USERS, keyed on the same ID,
                        // so the two tables keep matching names.
                        strcmd = "UPDATE PATROLMEN SET PATROLMANNAME=@name WHERE PATROLMANID=" + pmen.PTMen_ID + ";";
                        strcmd += "UPDATE FLOW_USERS SET 名称=@name WHERE 用户ID=" + pmen.PTMen_ID;
                    }
                    SqlParameter[] parameters = { new SqlParameter("@name", (object)pmen.PTMen_Name ?? string.Empty) };
                    nResult = Convert.ToInt32(SqlHelper.ExecuteNonQuery(conn, CommandType.Text, strcmd, parameters));
                    // True when SqlHelper reports a positive count for the batch.
                    return nResult > 0 ? true : false;
                }
            }
            catch
            {
                return false;
            }


        }

        /// <summary>
        /// 删除巡检员
        /// </summary>
        /// <param name="nPTMen_ID">巡检员ID</param>
        /// <returns>-1失败，否则返回PTMen_ID</returns>
        public int DelPatrolMen(int nPTMen_ID)
        {
            int nResult = 0;
            try
            {
                using (SqlConnection conn = new SqlConnection(SqlHelper.ConnectionStringLocalTransaction))
                {
                    //1.先释放终端，将终端的PHONE_USED置为0
                    string strPatrolPhone = "select PHONEID from patrolmen where PATROLMANID=" + nPTMen_ID;
                    // This lookup uses the one-argument ExecuteScalar overload rather than conn.
                    // An unknown patrol man or a NULL PHONEID skips the release.
                    object objtemp = SqlHelper.ExecuteScalar(strPatrolPhone);
                    int nphoneid = 0;
                    if (objtemp != null && !(objtemp is DBNull))
                    {
                        // The phone must be freed before the delete, because once the patrol man
                        // row is gone its PHONEID can no longer be found.
                        nphoneid = Convert.ToInt32(objtemp);
                        string strsql = "update phone set PHONE_USED=0 where PHONE_ID=" + nphoneid;
                        int nrows = SqlHelper.ExecuteNonQuery(conn, CommandType.Text, strsql, null);
                    }

                    //2.删除巡检员
                    SqlParameter parameters = new SqlParameter("@USERID", SqlDbType.Int);
                    parameters.Value = nPTMen_ID;
                    // The two steps are separate commands; the value returned is the procedure's
                    // reported count.
                    nResult = Convert.ToInt32(SqlHelper.ExecuteNonQuery(conn, CommandType.StoredProcedure, "P67_DELPATROLMEN", parameters));
                    return nResult;
                }
            }
            catch
            {
                return -1;
            }
        }

        /// <summary>
        /// 获取巡检员
        /// </summary>
        /// <returns>巡检员列表</returns>
        public List<PatrolMenMod> GetPatrolMen()
        {
            List<PatrolMenMod> pmenlist = new List<PatrolMenMod>();
            try
            {
                // LEFT JOINs keep patrol men that have no phone or no FLOW_USERS row. Those
                // columns come back NULL and are mapped to empty strings.
                string strsql = "SELECT A.PATROLMANID,B.PHONE_NUMBER,A.PATROLMANNAME,A.PATROLDETAIL,A.EXIST,A.DEPARTMENT,c.工号 FROM PATROLMEN A LEFT JOIN PHONE B ON A.PHONEID=B.PHONE_ID left join flow_users c on a.patrolmanid=c.用户ID";
                using (SqlDataReader sdr = SqlHelper.ExecuteReader(SqlHelper.ConnectionStringLocalTransaction, CommandType.Text, strsql, null))
                while (sdr.HasRows && sdr.Read())
                {
                    // Name and department are read without a NULL check, so a NULL in either makes
                    // GetString throw and the whole call returns null rather than a partial list.
                    // EXIST is read by name through Convert, so it need not be stored as an int.
                    PatrolMenMod pmen = new PatrolMenMod()
                    {
                        PTMen_ID = sdr.GetInt32(0),
                        StrPTMen_Logname = (!sdr.IsDBNull(6)) ? sdr.GetString(6) : "",
                        PTMen_PhoneNum = (!sdr.IsDBNull(1)) ? sdr.GetString(1) : "",
                        PTMen_Name = sdr.GetString(2),
                        PTMen_Detail = (!sdr.IsDBNull(3)) ? sdr.GetString(3) : "",
                        PTMen_Exist = Convert.ToInt32(sdr["EXIST"]),
                        PTMen_Dept = sdr.GetString(5),
                    };
                    pmenlist.Add(pmen);
                }
                return pmenlist;
            }
            catch
            {
                // null signals failure, while an empty list means there are no patrol men.
                return null;
            }
        }


        /// <summary>
        /// 根据巡检员id获取指定巡检员
        /// </summary>
        /// <param name="nPTMen_ID">巡检员ID</param>
        /// <returns>巡检员列表</returns>
        public PatrolMenMod GetPatrolMen(int nPTMen_ID)
        {
            try
            {
                // Columns are read by position, so P67_GETPATROLMEN_BY_ID must return ID, phone
                // number, name, detail, EXIST as an int, and department, in that order.
                // StrPTMen_Logname is not filled here, unlike in the list query.
                SqlParameter parameters = new SqlParameter("@USERID", SqlDbType.Int);
                parameters.Value = nPTMen_ID;
                using (SqlDataReader sdr = SqlHelper.ExecuteReader(SqlHelper.ConnectionStringLocalTransaction, CommandType.StoredProcedure, "P67_GETPATROLMEN_BY_ID", parameters))
                if (sdr.HasRows && sdr.Read())
                {
                    PatrolMenMod pmen = new PatrolMenMod()
                    {
                        PTMen_ID = sdr.GetInt32(0),
                        PTMen_PhoneNum = (!sdr.IsDBNull(1)) ? sdr.GetString(1) : "",
                        PTMen_Name = sdr.GetString(2),
                        PTMen_Detail = (!sdr.IsDBNull(3)) ? sdr.GetString(3) : "",
                        PTMen_Exist = sdr.GetInt32(4),
                        PTMen_Dept = sdr.GetString(5),

                    };
                    return pmen;
                }
                else
                {
                    // null covers both an unknown ID and a failure.
                    return null;
                }
            }
            catch
            {
                return null;
            }
        }

        #endregion

        #region 终端增删改

        /// <summary>
        /// 增加终端
        /// </summary>
        /// <param name="phone">手机终端实体</param>
        /// <returns>成功0，失败-1</returns>
        public int AddPhone(PhoneMod phone)
        {
            int nResult = 0;

            try
            {
                using (SqlConnection conn = new SqlConnection(SqlHelper.ConnectionStringLocalTransaction))
                {
                    // No phone ID is sent; only number, factory, model and remark go to
                    // P67_ADDPHONE.
                    SqlParameter[] parameters = {
					new SqlParameter("@PHONE_Number", SqlDbType.VarChar, 20),
					new SqlParameter("@PHONE_Factory", SqlDbType.VarChar, 50),
					new SqlParameter("@PHONE_Model", SqlDbType.VarChar, 20),
					new SqlParameter("@PHONE_Remark",SqlDbType.VarChar, 50)};
                    parameters[0].Value = phone.Phone_Number;
                    parameters[1].Value = phone.Phone_Factory;
                    parameters[2].Value = phone.Phone_Model;
                    parameters[3].Value = phone.Phone_Remark;
                    // The count SqlHelper reports is returned unchanged, and -1 is returned only
                    // on an exception.
                    nResult = Convert.ToInt32(SqlHelper.ExecuteNonQuery(conn, CommandType.StoredProcedure, "P67_ADDPHONE", parameters));
                    return nResult;
                }
            }
            catch
            {
                return -1;
            }
        }

        /// <summary>
        /// 修改终端
        /// </summary>
        /// <param name="phone">手机终端实体</param>
        /// <returns>-1失败，否则返回0</returns>
        public int EditPhone(PhoneMod phone)
        {
            int nResult = 0;
            try
            {
                // Only the four text fields change and PHONE_USED is untouched, so editing never
                // alters a binding. Null fields are stored as empty strings.
                string strsql = "UPDATE PHONE SET PHONE_Number=@number,PHONE_Factory=@factory" +
                    ",PHONE_Model=@model,Remark=@remark" +
                    " WHERE PHONE_ID=" + phone.Phone_Id;
                SqlParameter[] parameters = {
                    new SqlParameter("@number", (object)phone.Phone_Number ?? string.Empty),
                    new SqlParameter("@factory", (object)phone.Phone_Factory ?? string.Empty),
                    new SqlParameter("@model", (object)phone.Phone_Model ?? string.Empty),
                    new SqlParameter("@remark", (object)phone.Phone_Remark ?? string.Empty)};
                nResult = SqlHelper.ExecuteNonQuery(SqlHelper.ConnectionStringLocalTransaction, CommandType.Text, strsql, parameters);
                return nResult;
            }
            catch
            {
                // On failure this returns the initial 0, the same value as an update that matched
                // no phone.
                return nResult;
            }
        }

        /// <summary>
        /// 删除终端
        /// </summary>
        /// <param name="nPhoneId">手机ID</param>
        /// <returns>成功0，失败-1</returns>
        public int DelPhone(int nPhoneId)
        {
            int nResult = 0;
            try
            {
                using (SqlConnection conn = new SqlConnection(SqlHelper.ConnectionStringLocalTransaction))
                {
                    SqlParameter parameter = new SqlParameter("@PHONE_ID", SqlDbType.Int);
                    parameter.Value = nPhoneId;
                    // Before the procedure runs, every patrol man holding this phone is set to
                    // PhoneID 0 and the phone is marked unused, so no PATROLMEN row is left
                    // pointing at it.
                    string strResult = Convert.ToString(SqlHelper.ExecuteNonQuery(conn, CommandType.Text, "UPDATE PATROLMEN SET PhoneID=0 WHERE PhoneID =" + nPhoneId + ";UPDATE PHONE SET PHONE_USED=0 WHERE PHONE_ID=" + nPhoneId, null));
                    // The procedure's count is the return value; the preceding batch's count plays
                    // no part.
                    nResult = Convert.ToInt32(SqlHelper.ExecuteNonQuery(conn, CommandType.StoredProcedure, "P67_DELPHONE", parameter));
                    return nResult;
                }
            }
            catch
            {
                return -1;
            }
        }

        /// <summary>
        /// 获取终端
        /// </summary>
        /// <returns>终端列表</returns>
        public List<PhoneMod> GetPhone()
        {
            List<PhoneMod> phonelist = new List<PhoneMod>();
            try
            {
                using (SqlDataReader sdrPhone = SqlHelper.ExecuteReader(SqlHelper.ConnectionStringLocalTransaction, CommandType.StoredProcedure, "P67_GETPHONE", null))
                {
                    while (sdrPhone.Read())
                    {
                        // Columns are read by position except PHONE_USED, which is read by name
                        // and converted. P67_GETPHONE must therefore return columns 1, 3, 4 and 5
                        // as non-NULL strings; a NULL in any of them makes the call return null.
                        PhoneMod phone = new PhoneMod(
                            sdrPhone.GetInt32(0),
                            sdrPhone.GetString(1),
                            Convert.ToInt32(sdrPhone["PHONE_USED"]),
                            sdrPhone.GetString(3),
                            sdrPhone.GetString(4),
                            sdrPhone.GetString(5));
                        phonelist.Add(phone);
                    }
                }

                return phonelist;
            }
            catch
            {
                return null;
            }
        }


        /// <summary>
        /// 设置巡检员的手机终端
        /// </summary>
        /// <param name="nPTMen_ID">巡检员ID</param>
        /// <param name="nPhoneId">手机ID</param>
        /// <returns>成功0，失败-1</returns>
        public int SetPatrolPhone(int nPTMen_ID, int nPhoneId)
        {
            int nResult = 0;

            try
            {
                using (SqlConnection conn = new SqlConnection(SqlHelper.ConnectionStringLocalTransaction))
                {
                    SqlParameter[] parameters = {
					new SqlParameter("@PHONE_ID", SqlDbType.Int),
					new SqlParameter("@PTMen_ID", SqlDbType.Int)
                    };
                    parameters[0].Value = nPhoneId;
                    parameters[1].Value = nPTMen_ID;

                    // The binding itself is done entirely by PT_P_SETPATROLPHONE; this method
                    // returns its reported count, or -1 on an exception.
                    nResult = Convert.ToInt32(SqlHelper.ExecuteNonQuery(conn, CommandType.StoredProcedure, "PT_P_SETPATROLPHONE", parameters));
                    return nResult;
                }
            }
            catch
            {
                return -1;
            }
        }
        #endregion

        #region 定位增删改

        /// <summary>
        /// 取所有巡检员的当前位置
        /// </summary>
        /// <returns></returns>
        public List<CurLocationMod> GetAllCurLocation()
        {
            List<CurLocationMod> curLocList = new List<CurLocationMod>();
            try
            {
                using (SqlDataReader sdrCurLoc = SqlHelper.ExecuteReader(SqlHelper.ConnectionStringLocalTransaction, CommandType.StoredProcedure, "PT_P_GETALLCURLOCATION", null))
                {
                    while (sdrCurLoc.Read())
                    {
                        // Each row must give a non-NULL int ID and a non-NULL string, or the whole
                        // call returns null.
                        CurLocationMod curLoc = new CurLocationMod(
                            sdrCurLoc.GetInt32(0),
                            sdrCurLoc.GetString(1));
                        curLocList.Add(curLoc);
                    }
                }

                return curLocList;
            }
            catch
            {
                return null;
            }
        }


        /// <summary>
        /// 获取指定巡检员当前的位置
        /// </summary>
        /// <param name="nPTMen_ID">巡检员ID</param>
        /// <returns>执行结果</returns>
        public string GetCurLoction(int nPTMen_ID)
        {
            string strResult = "";

            try
            {
                using (SqlConnection conn = new SqlConnection(SqlHelper.ConnectionStringLocalTransaction))
                {
                    SqlParameter parameter = new SqlParameter("@PATROLERID", SqlDbType.Int);
                    parameter.Value = nPTMen_ID;
                    // Convert.ToString turns a missing row or a NULL into an empty string, so ""
                    // means no location and null means an exception.
                    strResult = Convert.ToString(SqlHelper.ExecuteScalar(conn, CommandType.StoredProcedure, "P67_GETCURLOCATOIN", parameter));
                    return strResult;
                }
            }
            catch
            {
                return null;
            }
        }


        /// <summary>
        /// 获取巡检员的指定时间段的历史轨迹
        /// </summary>
        /// <param name="nPTMen_ID">巡检员id</param>
        /// <param name="startTime">开始时间</param>
        /// <param name="endTime">结束时间</param>
        /// <param name="type">0接口调用1语句调用</param>
        /// <returns>轨迹</returns>
        public Dictionary<DateTime, string> GetHisLoction(int nPTMen_ID, DateTime startTime, DateTime endTime, int type)
        {
            Dictionary<DateTime, string> hisLocDic = new Dictionary<DateTime, string>();
            DataSet hisTempDatadts = new DataSet();
            try
            {
                using (SqlConnection conn = new SqlConnection(SqlHelper.ConnectionStringLocalTransaction))
                {
                    // type 0 passes the exact bounds to P67_GETHISLOCATOIN; any other value builds
                    // the query text here.
                    if (type == 0)
                    {
                        SqlParameter[] parameters = {
					new SqlParameter("@PATROLERID", SqlDbType.Int),
					new SqlParameter("@PATROSTARTLTIME", SqlDbType.DateTime),
                    new SqlParameter("@PATROLENDTIME",SqlDbType.DateTime)};
                        parameters[0].Value = nPTMen_ID;
                        parameters[1].Value = startTime;
                        parameters[2].Value = endTime;
                        hisTempDatadts = SqlHelper.ExecuteDataSet(SqlHelper.ConnectionStringLocalTransaction, CommandType.StoredProcedure, "P67_GETHISLOCATOIN", parameters);
                    }
                    else
                    {
                        // In the text query the start is widened to 00:00:00 of its day, while the
                        // end keeps its full time; a start of 14:00 therefore begins the range at
                        // midnight of that day. Both bounds use the current culture's formatting,
                        // so SQL Server must be able to parse that format.
                        string strsql = "select PATROLTIME,TRACESTR from PATROLHISTORY where PATROLTIME " +
                            "BETWEEN '" + startTime.ToShortDateString() + " 00:00:00' AND '" + endTime.ToString() + "' and PATROLERID=" + nPTMen_ID + " ORDER BY PATROLTIME";
                        hisTempDatadts = SqlHelper.ExecuteDataSet(SqlHelper.ConnectionStringLocalTransaction, CommandType.Text, strsql, null);
                    }

                    if (hisTempDatadts != null && hisTempDatadts.Tables.Count > 0 && hisTempDatadts.Tables[0].Rows.Count > 0)
                    {
                        for (int i = 0; i < hisTempDatadts.Tables[0].Rows.Count; i++)
                        {
                            // Dictionary.Add throws on a repeated PATROLTIME, which sends the
                            // whole call to the catch and returns null.
                            hisLocDic.Add(Convert.ToDateTime(hisTempDatadts.Tables[0].Rows[i][0]), hisTempDatadts.Tables[0].Rows[i][1].ToString());
                        }
                    }


                    return hisLocDic;
                }
            }
            catch
            {
                return null;
            }
        }

        //轨迹异常表
        /// <summary>
        /// 获取巡检员轨迹异常
        /// </summary>
        /// <param name="PTManID">巡检员ID</param>
        /// <param name="startTime">开始时间</param>
        /// <param name="endTime">结束时间</param>
        /// <returns></returns>
        public Dictionary<DateTime, DateTime> GetHisError(int PTManID, DateTime startTime, DateTime endTime)
        {
            Dictionary<DateTime, DateTime> hisErrorDic = new Dictionary<DateTime, DateTime>();

            try
            {
                // Both ends are widened to whole days, from 00:00:00 of the start date to 23:59:59
                // of the end date. Only an error's start time is tested against that range.
                string strsql = "select errtimestart,errtimeend from patrolerror where patrolerid=" + PTManID + " and "
                    + " errtimestart BETWEEN '" + startTime.ToShortDateString() + " 00:00:00' and '" + endTime.ToShortDateString() + " 23:59:59'";
                DataSet hisTempDatadts = SqlHelper.ExecuteDataSet(strsql);
                if (hisTempDatadts != null && hisTempDatadts.Tables.Count > 0 && hisTempDatadts.Tables[0].Rows.Count > 0)
                {
                    for (int i = 0; i < hisTempDatadts.Tables[0].Rows.Count; i++)
                    {
                        // A NULL in either column converts to an empty string, so that row is
                        // skipped instead of failing the conversion.
                        if (!string.IsNullOrEmpty(hisTempDatadts.Tables[0].Rows[i][0].ToString()) && !string.IsNullOrEmpty(hisTempDatadts.Tables[0].Rows[i][1].ToString()))
                        {
                            // A repeated start time makes Add throw, and the whole call returns
                            // null.
                            hisErrorDic.Add(Convert.ToDateTime(hisTempDatadts.Tables[0].Rows[i][0]), Convert.ToDateTime(hisTempDatadts.Tables[0].Rows[i][1]));
                        }
                    }
                }

                return hisErrorDic;
            }
            catch
            {
                return null;
            }
        }

        /// <summary>
        /// 提交轨迹的删除
        /// </summary>
        /// <param name="patrolerID">巡检员id</param>
        /// <param name="points">轨迹的实体类的集合</param>
        /// <returns></returns>
        public bool CommitTraceDelete(int patrolerID, List<TracePoint> points)
        {
            try
            {
                // Points are grouped by TraceTime, the key of the history row they belong to, so
                // each row is read and written once however many points it loses.
                Dictionary<DateTime, List<string>> strs = new Dictionary<DateTime, List<string>>();
                foreach (TracePoint item in points)
                {
                    DateTime time = item.TraceTime;
                    // Each entry is the point's own Time formatted yyyy-MM-dd HH:mm:ss, then a
                    // comma, its Position and a trailing bar.
                    string trace = item.Time.ToString("yyyy-MM-dd HH:mm:ss") + "," + item.Position + "|";
                    if (!strs.ContainsKey(time))
                        strs.Add(time, new List<string>() { trace });
                    else
                        strs[time].Add(trace);
                }
                int readreslut = 0;
                foreach (var item in strs)
                {
                    try
                    {
                        ADeletTrace dt = new ADeletTrace();
                        DateTime trackTime = Convert.ToDateTime(item.Key);
                        // The row is matched on patrolerid and on a patroltime whose seconds
                        // DATEDIFF from the key is zero. When no row matches, Rows[0] throws and
                        // the inner catch skips that group.
                        DataRow temp = SqlHelper.ExecuteDataSet("select patroltime,tracestr from patrolhistory where patrolerid=" + patrolerID + " and ABS(datediff(ss,patroltime,'" + trackTime.ToString() + "'))<1").Tables[0].Rows[0];
                        dt.trace = temp["tracestr"].ToString();
                        // Each entry in the group is passed to dt.s. dt.trace, seeded with the
                        // stored string, is what gets written back.
                        item.Value.ForEach(dt.s);
                        SqlParameter[] parameters = { new SqlParameter("@trace", (object)dt.trace ?? string.Empty) };
                        // The update uses the same time match as the read, so it targets the row
                        // that was just read.
                        readreslut += SqlHelper.ExecuteNonQuery(SqlHelper.ConnectionStringLocalTransaction, CommandType.Text,
                                                                "update patrolhistory " +
                                                                "set tracestr=@trace " +
                                                                "where patrolerid=" + patrolerID + " and " +
                                                                "ABS(datediff(ss,patroltime,'" + trackTime.ToString() + "'))<1", parameters);
                    }
                    catch { }
                }
                // Success means the summed update counts equal the number of groups, so any
                // skipped group gives false. An empty points list gives 0 == 0 and returns true.
                return readreslut == strs.Count;
            }
            catch
            {
                return false;
            }
        }

        #endregion

        #region 短信增删改

        /// <summary>
        /// 下发短信
        /// </summary>
        /// <param name="message">短信实体类</param>
        /// <returns>影响行数</returns>
        public int SendPatrolMessage(PatrolMessage message)
        {
            int nResult = 0;
            try
            {
                // MSG_TIME comes from the server clock through GETDATE() and ISGET starts at 0;
                // only the detail text is a parameter.
                string StrSql = " INSERT INTO PATROLSHORTMESSAGE(MSG_TIME,PATROLERID,MSG_DETAIL,ISGET) VALUES (GETDATE()," + message.NUserId + ",@detail,0)";
                SqlParameter[] parameters = { new SqlParameter("@detail", (object)message.StrDetail ?? string.Empty) };
                nResult = SqlHelper.ExecuteNonQuery(SqlHelper.ConnectionStringLocalTransaction, CommandType.Text, StrSql, parameters);
                return nResult;
            }
            catch
            {
                // Failure returns 0, not -1, which is the same value as an insert that affected no
                // row.
                return nResult;
            }
        }
        #endregion



        /// <summary>
        /// Reads PATROLERSTATE for one patrol man. Convert.ToBoolean gives false when there is no
        /// row, and a NULL or unconvertible value throws and is caught as false, so false covers
        /// offline, unknown and failure.
        /// </summary>
        public bool GetPatrolState(int pid)
        {
            bool isonline = false;
            try
            {
                string strsql = "SELECT PATROLERSTATE FROM PATROLSTATE WHERE PATROLERID=" + pid;           
                isonline = Convert.ToBoolean(SqlHelper.ExecuteScalar(SqlHelper.ConnectionStringLocalTransaction, CommandType.Text, strsql, null));
                return isonline;
            }
            catch
            {
                return false;               
            }
        }

        /// <summary>
        /// Runs caller-supplied SQL text as given and returns the affected-row count; 0 stands for
        /// failure as well as for no rows.
        /// </summary>
        public int GetOpeResult(string oprstr)
        {
            int result = 0;
            try
            {
                result = SqlHelper.ExecuteNonQuery(SqlHelper.ConnectionStringLocalTransaction, CommandType.Text, oprstr, null);
            }
            catch
            {
                result = 0;
            }

            return result;
        }

        /// <summary>
        /// Runs caller-supplied SQL through the one-argument ExecuteDataSet overload and serializes
        /// the whole DataSet, all tables included, as XML. No tables, an empty first table or a
        /// failure all give an empty string.
        /// </summary>
        public string GetXmlDataSet(string oprstr)
        {
            string strResult = string.Empty;
            try
            {
                DataSet ds = SqlHelper.ExecuteDataSet(oprstr);
                if (ds != null && ds.Tables.Count > 0 && ds.Tables[0].Rows.Count > 0)
                {
                    TextWriter txtWriter = new StringWriter();
                    ds.WriteXml(txtWriter);
                    strResult = txtWriter.ToString();
                }
            }
            catch { }

            return strResult;
        }
    }
}
