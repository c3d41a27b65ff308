/*
 * Carries out the Oracle work of the patrol service: patrol staff and phones, positions, short
 * messages, user-defined plan-type tables with feedback tables and daily jobs, area plans,
 * abnormities, events and statistics. Each public method builds SQL text or a stored-procedure
 * parameter array, passes it to the static OracleHelper with ConnectionStringLocalTransaction, and
 * maps the returned rows into model objects. Most failures are caught and turned into sentinels
 * such as -1, 0, false, "" or null, but ExecuteCreateProcess has no try block. It builds a plan
 * type's table, PTMTTBL row, feedback table, link words and regular-task job, which
 * DropPlanTypeByName tears down again.
 */
using System;
using System.Collections.Generic;
using System.Text;
using Peldavia.MapGISCitySvr.PatrolService.DatabaseOper.Model;
using Peldavia.MapGISCitySvr.PatrolService.DatabaseOper.IDAL;
using System.Data.OracleClient;
using System.Data;
using Peldavia.MapGISCitySvr.PatrolService.DatabaseOper.DBUtility;
using System.IO;
using Peldavia.MapGISCitySvr.PatrolService.DatabaseOper.OracleServerDAL;
namespace Peldavia.MapGISCitySvr.PatrolService.DatabaseOper.OracleDAL
{
    /// <summary>
    /// Holds no fields: every method creates its own connection or passes the connection string, so
    /// nothing carries over between calls on one instance, and call order matters only through the
    /// rows the calls leave in the database.
    /// </summary>
    public class ComOpr:IComOpr
    {
        /// <summary>
        /// 添加巡检员
        /// </summary>
        /// <param name="pmen">巡检员信息</param>
        /// <returns></returns>
        public int AddPatrolMen(PatrolMenMod pmen)
        {
            int nResult = 0;
            try
            {
                // The connection is created but never opened in this method; it is handed to
                // OracleHelper and disposed by the using block once the procedure call returns or
                // throws.
                using (OracleConnection conn = new OracleConnection(OracleHelper.ConnectionStringLocalTransaction))
                {
                    // The four inputs are bound to P67_ADDPATROLMEN by name and type; name and
                    // department are declared with a size of 50, and the names must match the
                    // procedure's own parameter names.
                    OracleParameter[] paras = {
                                             new OracleParameter("i_PTMen_ID", OracleType.Number),
                                             new OracleParameter("i_PTMen_PhoneNumID", OracleType.Number),
                                             new OracleParameter("i_PTMen_Name", OracleType.VarChar, 50),
                                             new OracleParameter("i_PTMen_Dept", OracleType.VarChar, 50)
                                            };
                    paras[0].Value = pmen.PTMen_ID;
                    paras[1].Value = pmen.PTMen_PhoneNumID;
                    paras[2].Value = pmen.PTMen_Name;
                    paras[3].Value = pmen.PTMen_Dept;
                    // The count OracleHelper reports is returned as is; any exception, from the
                    // database or from the conversion, becomes -1 below, which callers can tell
                    // apart from a count of 0.
                    nResult = Convert.ToInt32(OracleHelper.ExecuteNonQuery(conn, CommandType.StoredProcedure, "P67_ADDPATROLMEN", paras));
                    return nResult;
                }
            }
            catch
            {
                return -1;
            }
        }
        /// <summary>
        /// 上传巡检员相片
        /// </summary>
        /// <param name="userlogname">工号</param>
        /// <param name="userguid">上传文件名</param>
        /// <returns></returns>
        public int UploadPatrolManPhoto(string userlogname, string userguid)
        {
            try
            {
                // The photo must already be on disk under UpLoadFile beside the application base
                // directory, named after userguid with a .jpg extension: userguid "a1b2" gives
                // BaseDirectory + "UpLoadFile/a1b2.jpg". A missing file returns -1 before any
                // database work.
                string filePath = AppDomain.CurrentDomain.BaseDirectory + "UpLoadFile/" + userguid + ".jpg";
                if (!File.Exists(filePath))
                    return -1;
                OracleConnection conn = new OracleConnection(OracleHelper.ConnectionStringLocalTransaction);
                // Resets 相片 to an empty BLOB for the row whose 工号 matches, so the SELECT ... FOR
                // UPDATE below finds a LOB locator to write into; a NULL column has no locator to
                // write through.
                OracleHelper.ExecuteNonQuery(conn, CommandType.Text, "update flow_user_history set 相片=EMPTY_BLOB() where 工号=:pLogName", new OracleParameter[] { new OracleParameter("pLogName", ToDbValue(userlogname)) });
                // A second connection is opened explicitly because the LOB write needs an open
                // connection and a transaction that lasts from the row lock until the commit.
                using (OracleConnection lobConn = new OracleConnection(OracleHelper.ConnectionStringLocalTransaction))
                {
                    lobConn.Open();
                    OracleCommand cmd = lobConn.CreateCommand();
                    // The transaction is attached to the command before ExecuteReader so that the
                    // FOR UPDATE lock and the LOB write both belong to it; the lock is held until
                    // tran.Commit.
                    OracleTransaction tran = cmd.Connection.BeginTransaction();
                    cmd.Transaction = tran;
                    cmd.CommandText = "select 相片 from FLOW_USER_HISTORY where 工号=:pLogName FOR UPDATE";
                    cmd.Parameters.Add(new OracleParameter("pLogName", ToDbValue(userlogname)));
                    using (OracleDataReader reader = cmd.ExecuteReader())
                    {
                        // The return value of Read is not checked: when no row has this 工号,
                        // GetOracleLob throws, the catch returns -1 and the uploaded file stays on
                        // disk.
                        reader.Read();
                        OracleLob lob = reader.GetOracleLob(0);
                        // The whole file is loaded into one buffer of exactly its length;
                        // Convert.ToInt32 on the length limits this to files whose byte count fits
                        // an int.
                        FileStream fs = new FileInfo(filePath).OpenRead();
                        // BeginBatch in ReadWrite mode groups the LOB writes that follow until
                        // EndBatch is called.
                        lob.BeginBatch(OracleLobOpenMode.ReadWrite);
                        byte[] buffer = new byte[fs.Length];
                        fs.Read(buffer, 0, Convert.ToInt32(fs.Length));
                        // Returning here skips the commit, so nothing written through the LOB is
                        // committed and the uploaded file is left in place.
                        if (lob.Connection == null)
                            return -1;
                        lob.Write(buffer, 0, buffer.Length);
                        fs.Close();
                        lob.EndBatch();
                        cmd.Parameters.Clear();
                    }
                    // Commit makes the written bytes permanent and releases the row lock taken by
                    // FOR UPDATE.
                    tran.Commit();
                }
                // The uploaded file is removed only after a successful commit; any earlier failure
                // leaves it where it was.
                File.Delete(filePath);
                return 1;
            }
            catch
            {
                return -1;
            }
        }
        /// <summary>
        /// 下载巡检员相片
        /// </summary>
        /// <param name="userlogname">用户ID</param>
        /// <returns>相片的相对路径</returns>
        public string DownloadPatrolManPhoto(string userlogname)
        {
            string strResult = "";
            try
            {
                // Looks the row up by 用户ID, whereas UploadPatrolManPhoto matches on 工号, so the
                // argument here has to be the user ID whatever its parameter name says.
                string sql = "select 相片 from FLOW_USER_HISTORY where 用户ID=:pUserID";
                DataSet ds = OracleHelper.ExecuteDataSet(OracleHelper.ConnectionStringLocalTransaction, CommandType.Text, sql, new OracleParameter("pUserID", ToDbValue(userlogname)));
                // No table or no row leaves strResult as "" and writes no file.
                if (ds != null && ds.Tables.Count > 0 && ds.Tables[0].Rows.Count > 0)
                {
                    // A NULL photo column becomes null, which again yields "" with no file
                    // written.
                    byte[] photo = ds.Tables[0].Rows[0][0] is DBNull ? null : (byte[])ds.Tables[0].Rows[0][0];
                    if (photo != null)
                    {
                        // A fresh GUID with its dashes removed, 32 hex characters, names the file,
                        // so each download writes a new file instead of replacing an earlier one.
                        string fileName = Guid.NewGuid().ToString().Replace("-", "");
                        // The type is picked from the first two bytes written as decimal text and
                        // joined: bytes 255 and 216 give "255216". A photo shorter than two bytes
                        // throws here and the method returns "".
                        string fileType = GetPictureFileType(photo[0].ToString() + photo[1].ToString());
                        // The DownLoadFiles folder must already exist under the base directory; if
                        // it does not, WriteAllBytes throws and the result is "".
                        string filePath = AppDomain.CurrentDomain.BaseDirectory + "DownLoadFiles/" + fileName + "." + fileType;
                        File.WriteAllBytes(filePath, photo);
                        // The returned path is relative to the base directory, e.g.
                        // "DownLoadFiles/<32 hex chars>.png", while the file itself was written to
                        // the absolute path above.
                        strResult = "DownLoadFiles/" + fileName + "." + fileType;
                    }
                }
            }
            catch
            {
                strResult = "";
            }
            return strResult;
        }
        /// <summary>
        /// 根据文件头判断图片类型
        /// </summary>
        /// <param name="headerinfo">文件头两个字节</param>
        /// <returns></returns>
        private string GetPictureFileType(string headerinfo)
        {
            // Any header text not listed in the switch falls back to "jpg".
            string fileType = "jpg";
            // Keys are the two header bytes as joined decimal strings built in
            // DownloadPatrolManPhoto: a first byte 66 and second byte 77 produce "6677" and select
            // "bmp".
            switch (headerinfo)
            {
                case "6677":
                    fileType = "bmp";
                    break;
                case "255216":
                    fileType = "jpg";
                    break;
                case "13780":
                    fileType = "png";
                    break;
            }
            return fileType;
        }
        /// <summary>
        /// 修改巡检员信息
        /// </summary>
        /// <param name="pmen">巡检员信息</param>
        /// <returns></returns>
        public bool EditPatrolMen(PatrolMenMod pmen)
        {
            int nResult = 0;
            try
            {
                using (OracleConnection conn = new OracleConnection(OracleHelper.ConnectionStringLocalTransaction))
                {
                    string sql = "";
                    // A nonzero PTMen_PhoneNumID selects the phone-reassignment branch and leaves
                    // the name alone; zero selects the rename branch and leaves the phone alone,
                    // so one call never changes both.
                    if (pmen.PTMen_PhoneNumID != 0)
                    {
                        // Frees the phone the patrolman holds now: the subquery groups PATROLMEN
                        // by PHONEID and PATROLMANID, keeps the groups for this patrolman and
                        // yields their phone IDs, which get PHONE_USED=0. It has to run before the
                        // PATROLMEN update below, or it would find and free the new phone instead
                        // of the old one.
                        sql = "UPDATE PHONE SET PHONE_USED=0 WHERE PHONE_ID IN (    SELECT PHONEID FROM PATROLMEN GROUP BY PHONEID,PATROLMANID HAVING PATROLMANID=" + pmen.PTMen_ID + ")";
                        nResult += Convert.ToInt32(OracleHelper.ExecuteNonQuery(conn, CommandType.Text, sql, null));
                        sql = "UPDATE PATROLMEN SET PHONEID=" + pmen.PTMen_PhoneNumID + " WHERE PATROLMANID=" + pmen.PTMen_ID;
                        nResult += Convert.ToInt32(OracleHelper.ExecuteNonQuery(conn, CommandType.Text, sql, null));
                        // Marks the new phone as used last; if the new phone equals the old one,
                        // the first statement clears the flag and this one sets it back, leaving
                        // it at 1.
                        sql = "UPDATE PHONE SET PHONE_USED=1 WHERE PHONE_ID=" + pmen.PTMen_PhoneNumID;
                        nResult += Convert.ToInt32(OracleHelper.ExecuteNonQuery(conn, CommandType.Text, sql, null));
                    }
                    else
                    {
                        // Only the name is bound as a parameter; the numeric ID is concatenated
                        // into the text.
                        sql = "UPDATE PATROLMEN SET PATROLMANNAME=:pName WHERE PATROLMANID=" + pmen.PTMen_ID;
                        nResult = Convert.ToInt32(OracleHelper.ExecuteNonQuery(conn, CommandType.Text, sql, new OracleParameter[] { new OracleParameter("pName", ToDbValue(pmen.PTMen_Name)) }));
                        // FLOW_USERS is matched on 用户ID using the PATROLMANID value, so both
                        // tables receive the same new name.
                        sql = "UPDATE FLOW_USERS SET 名称=:pName WHERE 用户ID=" + pmen.PTMen_ID;
                        nResult += Convert.ToInt32(OracleHelper.ExecuteNonQuery(conn, CommandType.Text, sql, new OracleParameter[] { new OracleParameter("pName", ToDbValue(pmen.PTMen_Name)) }));
                    }
                    // True when the summed counts are positive: three one-row updates give 3 and
                    // true, while an ID with no rows in either table gives 0 and false.
                    return nResult > 0;
                }
            }
            catch
            {
                return false;
            }
        }
        /// <summary>
        /// 删除巡检员，并释放其使用的手机
        /// </summary>
        /// <param name="nPTMen_ID">巡检员编号</param>
        /// <returns></returns>
        public int DelPatrolMen(int nPTMen_ID)
        {
            int nResult = 0;
            try
            {
                using (OracleConnection conn = new OracleConnection(OracleHelper.ConnectionStringLocalTransaction))
                {
                    // The current phone is read before P67_DELPATROLMEN runs, since the procedure
                    // receives only the patrolman ID.
                    string sql = "select PHONEID from patrolmen where PATROLMANID=" + nPTMen_ID;
                    // This single-argument ExecuteScalar overload does not use conn; it works from
                    // OracleHelper's side alone.
                    object phoneID = OracleHelper.ExecuteScalar(sql);
                    // No matching row gives null and a NULL PHONEID gives DBNull; either way no
                    // phone flag is changed.
                    if (phoneID != null && !(phoneID is DBNull))
                    {
                        // Clears the used flag of the patrolman's phone before the patrolman
                        // record is removed.
                        sql = "update phone set PHONE_USED=0 where PHONE_ID=" + Convert.ToInt32(phoneID);
                        OracleHelper.ExecuteNonQuery(conn, CommandType.Text, sql, null);
                    }
                    OracleParameter para = new OracleParameter("i_PTMen_ID", OracleType.Number);
                    para.Value = nPTMen_ID;
                    // The returned count comes only from the procedure call, not from the phone
                    // update above; any exception returns -1.
                    nResult = Convert.ToInt32(OracleHelper.ExecuteNonQuery(conn, CommandType.StoredProcedure, "P67_DELPATROLMEN", new OracleParameter[] { para }));
                    return nResult;
                }
            }
            catch
            {
                return -1;
            }
        }
        /// <summary>
        /// 获取所有巡检员
        /// </summary>
        /// <returns></returns>
        public List<PatrolMenMod> GetPatrolMen()
        {
            List<PatrolMenMod> list = new List<PatrolMenMod>();
            try
            {
                // LEFT JOINs keep patrolmen without a phone or without a FLOW_USERS row; their
                // PHONE_NUMBER and 工号 arrive as DBNull, which ToString turns into "".
                string sql = "SELECT A.PATROLMANID,B.PHONE_NUMBER,A.PATROLMANNAME,A.PATROLDETAIL,A.EXIST,A.DEPARTMENT,c.工号 FROM PATROLMEN A LEFT JOIN PHONE B ON A.PHONEID=B.PHONE_ID left join flow_users c on a.patrolmanid=c.用户ID";
                DataSet ds = OracleHelper.ExecuteDataSet(OracleHelper.ConnectionStringLocalTransaction, CommandType.Text, sql, null);
                // An empty table returns null rather than an empty list, the same value a failure
                // gives, so callers must read null as "none or error".
                if (ds == null || ds.Tables.Count < 1 || ds.Tables[0].Rows.Count < 1)
                {
                    return null;
                }
                foreach (DataRow row in ds.Tables[0].Rows)
                {
                    // Columns are read by position, so the SELECT order above is binding: 0 ID, 1
                    // phone number, 2 name, 3 detail, 4 EXIST, 5 department, 6 工号. A NULL ID or
                    // EXIST makes Convert.ToInt32 throw and the whole call returns null; a NULL
                    // detail becomes "" through ToString.
                    PatrolMenMod model = new PatrolMenMod()
                    {
                        PTMen_ID = Convert.ToInt32(row[0]),
                        StrPTMen_Logname = row[6].ToString(),
                        PTMen_PhoneNum = row[1].ToString(),
                        PTMen_Name = row[2].ToString(),
                        PTMen_Detail = row[3] != null ? row[3].ToString() : "",
                        PTMen_Exist = Convert.ToInt32(row[4]),
                        PTMen_Dept = row[5].ToString()
                    };
                    list.Add(model);
                }
                return list;
            }
            catch
            {
                return null;
            }
        }
        /// <summary>
        /// 通过编号获取巡检员
        /// </summary>
        /// <param name="nPTMen_ID">巡检员编号</param>
        /// <returns></returns>
        public PatrolMenMod GetPatrolMen(int nPTMen_ID)
        {
            try
            {
                // The procedure hands back its rows through the CUR_OUT output cursor, which is
                // read as the first table of the DataSet.
                OracleParameter[] paras = {
                                             new OracleParameter("i_USERID", OracleType.Number),
                                             new OracleParameter("CUR_OUT", OracleType.Cursor)
                                         };
                paras[0].Value = nPTMen_ID;
                paras[1].Direction = ParameterDirection.Output;
                DataSet ds = OracleHelper.ExecuteDataSet(OracleHelper.ConnectionStringLocalTransaction, CommandType.StoredProcedure, "P67_GETPATROLMEN_BY_ID", paras);
                if (ds == null || ds.Tables.Count < 1 || ds.Tables[0].Rows.Count < 1)
                {
                    return null;
                }
                // Only the first row is used, with the same positions as the list version but
                // without 工号, so StrPTMen_Logname keeps its default value.
                DataRow row = ds.Tables[0].Rows[0];
                PatrolMenMod model = new PatrolMenMod()
                {
                    PTMen_ID = Convert.ToInt32(row[0]),
                    PTMen_PhoneNum = row[1].ToString(),
                    PTMen_Name = row[2].ToString(),
                    PTMen_Detail = row[3] != null ? row[3].ToString() : "",
                    PTMen_Exist = Convert.ToInt32(row[4]),
                    PTMen_Dept = row[5].ToString()
                };
                return model;
            }
            catch
            {
                return null;
            }
        }
        /// <summary>
        /// 添加手机
        /// </summary>
        /// <param name="phone">手机信息</param>
        /// <returns></returns>
        public int AddPhone(PhoneMod phone)
        {
            int nResult = 0;
            try
            {
                using (OracleConnection conn = new OracleConnection(OracleHelper.ConnectionStringLocalTransaction))
                {
                    // Parameters map in order to P67_ADDPHONE; number and model are declared with
                    // size 20, factory and remark with 50.
                    OracleParameter[] paras = {
                                             new OracleParameter("i_PHONE_Number", OracleType.VarChar, 20),
                                             new OracleParameter("i_PHONE_Factory", OracleType.VarChar, 50),
                                             new OracleParameter("i_PHONE_Model", OracleType.VarChar, 20),
                                             new OracleParameter("i_PHONE_Remark", OracleType.VarChar, 50)
                                            };
                    paras[0].Value = phone.Phone_Number;
                    paras[1].Value = phone.Phone_Factory;
                    paras[2].Value = phone.Phone_Model;
                    paras[3].Value = phone.Phone_Remark;
                    // Returns the helper's count, or -1 below if anything throws.
                    nResult = Convert.ToInt32(OracleHelper.ExecuteNonQuery(conn, CommandType.StoredProcedure, "P67_ADDPHONE", paras));
                    return nResult;
                }
            }
            catch
            {
                return -1;
            }
        }
        /// <summary>
        /// 修改手机信息
        /// </summary>
        /// <param name="phone">手机信息</param>
        /// <returns></returns>
        public int EditPhone(PhoneMod phone)
        {
            int nResult = 0;
            try
            {
                // Phone_Id is concatenated as a number; the four text fields are bound, and
                // ToDbValue turns a null field into DBNull, so that column is set to NULL rather
                // than left as it was.
                string sql = "UPDATE PHONE SET PHONE_Number=:pNumber,PHONE_Factory=:pFactory,PHONE_Model=:pModel,Remark=:pRemark WHERE PHONE_ID=" + phone.Phone_Id;
                // This overload takes the connection string directly, so no local connection
                // object is created.
                nResult = OracleHelper.ExecuteNonQuery(OracleHelper.ConnectionStringLocalTransaction, CommandType.Text, sql,
                    new OracleParameter("pNumber", ToDbValue(phone.Phone_Number)),
                    new OracleParameter("pFactory", ToDbValue(phone.Phone_Factory)),
                    new OracleParameter("pModel", ToDbValue(phone.Phone_Model)),
                    new OracleParameter("pRemark", ToDbValue(phone.Phone_Remark)));
                return nResult;
            }
            catch
            {
                // A failure returns nResult, still 0 at that point, which looks the same as
                // updating no rows.
                return nResult;
            }
        }
        /// <summary>
        /// 删除手机
        /// </summary>
        /// <param name="nPhoneId">手机编号</param>
        /// <returns></returns>
        public int DelPhone(int nPhoneId)
        {
            int nResult = 0;
            try
            {
                using (OracleConnection conn = new OracleConnection(OracleHelper.ConnectionStringLocalTransaction))
                {
                    OracleParameter para = new OracleParameter("i_PHONE_ID", OracleType.Number);
                    para.Value = nPhoneId;
                    // Only the phone ID goes to P67_DELPHONE; the result is the helper's count, or
                    // -1 on any exception.
                    nResult = Convert.ToInt32(OracleHelper.ExecuteNonQuery(conn, CommandType.StoredProcedure, "P67_DELPHONE", new OracleParameter[] { para }));
                    return nResult;
                }
            }
            catch
            {
                return -1;
            }
        }
        /// <summary>
        /// 获取所有手机
        /// </summary>
        /// <returns></returns>
        public List<PhoneMod> GetPhone()
        {
            List<PhoneMod> list = new List<PhoneMod>();
            try
            {
                OracleParameter para = new OracleParameter("CUR_OUT", OracleType.Cursor);
                para.Direction = ParameterDirection.Output;
                DataSet ds = OracleHelper.ExecuteDataSet(OracleHelper.ConnectionStringLocalTransaction, CommandType.StoredProcedure, "P67_GETPHONE", para);
                if (ds == null || ds.Tables.Count < 1 || ds.Tables[0].Rows.Count < 1)
                {
                    return null;
                }
                foreach (DataRow row in ds.Tables[0].Rows)
                {
                    // Six columns are read by position into the PhoneMod constructor, with columns
                    // 0 and 2 converted to int; a NULL in either makes the whole call return null.
                    PhoneMod model = new PhoneMod(Convert.ToInt32(row[0]), row[1].ToString(), Convert.ToInt32(row[2]), row[3].ToString(), row[4].ToString(), row[5].ToString());
                    list.Add(model);
                }
                return list;
            }
            catch
            {
                return null;
            }
        }
        /// <summary>
        /// 为巡检员设置手机
        /// </summary>
        /// <param name="nPTMen_ID">巡检员编号</param>
        /// <param name="nPhoneId">手机编号</param>
        /// <returns></returns>
        public int SetPatrolPhone(int nPTMen_ID, int nPhoneId)
        {
            int nResult = 0;
            try
            {
                using (OracleConnection conn = new OracleConnection(OracleHelper.ConnectionStringLocalTransaction))
                {
                    OracleParameter[] paras = {
                                             new OracleParameter("i_PHONE_ID", OracleType.Number),
                                             new OracleParameter("i_PTMen_ID", OracleType.Number)
                                            };
                    // The procedure takes the phone ID first and the patrolman ID second, the
                    // reverse of this method's argument order.
                    paras[0].Value = nPhoneId;
                    paras[1].Value = nPTMen_ID;
                    nResult = Convert.ToInt32(OracleHelper.ExecuteNonQuery(conn, CommandType.StoredProcedure, "PT_P_SETPATROLPHONE", paras));
                    return nResult;
                }
            }
            catch
            {
                return -1;
            }
        }
        /// <summary>
        /// 获取所有巡检员的当前位置
        /// </summary>
        /// <returns></returns>
        public List<CurLocationMod> GetAllCurLocation()
        {
            List<CurLocationMod> list = new List<CurLocationMod>();
            try
            {
                OracleParameter para = new OracleParameter("CUR_OUT", OracleType.Cursor);
                para.Direction = ParameterDirection.Output;
                DataSet ds = OracleHelper.ExecuteDataSet(OracleHelper.ConnectionStringLocalTransaction, CommandType.StoredProcedure, "PT_P_GETALLCURLOCATION", para);
                if (ds == null || ds.Tables.Count < 1 || ds.Tables[0].Rows.Count < 1)
                {
                    return null;
                }
                foreach (DataRow row in ds.Tables[0].Rows)
                {
                    // Each row gives an int ID in column 0 and the location as text in column 1;
                    // an empty result returns null, just like a failure.
                    CurLocationMod model = new CurLocationMod(Convert.ToInt32(row[0]), row[1].ToString());
                    list.Add(model);
                }
                return list;
            }
            catch
            {
                return null;
            }
        }
        /// <summary>
        /// 获取巡检员的当前位置
        /// </summary>
        /// <param name="nPTMen_ID">巡检员编号</param>
        /// <returns></returns>
        public string GetCurLoction(int nPTMen_ID)
        {
            string strResult = "";
            try
            {
                using (OracleConnection conn = new OracleConnection(OracleHelper.ConnectionStringLocalTransaction))
                {
                    OracleParameter[] paras = {
                                             new OracleParameter("i_PTMen_ID", OracleType.Number),
                                             new OracleParameter("CUR_OUT", OracleType.Cursor)
                                            };
                    paras[0].Value = nPTMen_ID;
                    paras[1].Direction = ParameterDirection.Output;
                    // The value comes from OracleHelper.ExecuteNewScalar with CUR_OUT declared as
                    // output; Convert.ToString turns a null value into "", while a failure returns
                    // null, so the two cases stay distinct.
                    strResult = Convert.ToString(OracleHelper.ExecuteNewScalar(conn, CommandType.StoredProcedure, "P67_GETCURLOCATION", paras));
                    return strResult;
                }
            }
            catch
            {
                return null;
            }
        }
        /// <summary>
        /// 获取巡检员的历史轨迹
        /// </summary>
        /// <param name="PTManID">巡检员编号</param>
        /// <param name="startTime">开始时间</param>
        /// <param name="endTime">结束时间</param>
        /// <param name="type">0、按时间点查询  其他、按日期查询</param>
        /// <returns></returns>
        public Dictionary<DateTime, string> GetHisLoction(int PTManID, DateTime startTime, DateTime endTime, int type)
        {
            Dictionary<DateTime, string> dict = new Dictionary<DateTime, string>();
            DataSet ds = new DataSet();
            try
            {
                using (OracleConnection conn = new OracleConnection(OracleHelper.ConnectionStringLocalTransaction))
                {
                    // type 0 queries the exact instants from startTime to endTime through
                    // P67_GETHISLOCATOIN; any other value widens the range to whole days, from the
                    // start day's 00:00:00 to the end day's 23:59:59, using inline SQL.
                    if (type == 0)
                    {
                        OracleParameter[] paras = {
                                                 new OracleParameter("i_PATROLERID", OracleType.Number),
                                                 new OracleParameter("i_PATROSTARTLTIME", OracleType.DateTime),
                                                 new OracleParameter("i_PATROLENDTIME", OracleType.DateTime),
                                                 new OracleParameter("CUR_OUT", OracleType.Cursor)
                                                };
                        paras[0].Value = PTManID;
                        paras[1].Value = startTime;
                        paras[2].Value = endTime;
                        paras[3].Direction = ParameterDirection.Output;
                        ds = OracleHelper.ExecuteDataSet(OracleHelper.ConnectionStringLocalTransaction, CommandType.StoredProcedure, "P67_GETHISLOCATOIN", paras);
                    }
                    else
                    {
                        // Dates are inserted through ToShortDateString while the mask expects
                        // year-month-day, so this branch depends on the current culture's short
                        // date pattern giving that order; GetHisError formats explicitly with
                        // "yyyy-MM-dd" instead. The patrolman ID is concatenated as a number.
                        string sql = "select PATROLTIME,TRACESTR from PATROLHISTORY where PATROLTIME BETWEEN to_date('" + startTime.ToShortDateString() + " 00:00:00','yyyy-mm-dd hh24:mi:ss') AND to_date('" + endTime.ToShortDateString() + " 23:59:59','yyyy-mm-dd hh24:mi:ss') and PATROLERID=" + PTManID;
                        ds = OracleHelper.ExecuteDataSet(OracleHelper.ConnectionStringLocalTransaction, CommandType.Text, sql, null);
                    }
                    if (ds != null && ds.Tables.Count > 0 && ds.Tables[0].Rows.Count > 0)
                    {
                        for (int i = 0; i < ds.Tables[0].Rows.Count; i++)
                        {
                            // Each row becomes one entry keyed by PATROLTIME with TRACESTR as the
                            // value; two rows with the same time make Add throw, and the whole
                            // result becomes null.
                            dict.Add(Convert.ToDateTime(ds.Tables[0].Rows[i][0]), Convert.ToString(ds.Tables[0].Rows[i][1]));
                        }
                    }
                    // An empty range returns an empty dictionary, whereas any failure returns
                    // null.
                    return dict;
                }
            }
            catch
            {
                return null;
            }
        }
        /// <summary>
        /// 获取巡检员的在线状态
        /// </summary>
        /// <param name="pid">巡检员编号</param>
        /// <returns></returns>
        public bool GetPatrolState(int pid)
        {
            bool bResult = false;
            try
            {
                string sql = "SELECT PATROLERSTATE FROM PATROLSTATE WHERE PATROLERID=" + pid;
                // No PATROLSTATE row makes ExecuteScalar yield null, which Convert.ToBoolean reads
                // as false; a numeric value gives false for 0 and true for anything else, and
                // errors also give false.
                bResult = Convert.ToBoolean(OracleHelper.ExecuteScalar(OracleHelper.ConnectionStringLocalTransaction, CommandType.Text, sql, null));
                return bResult;
            }
            catch
            {
                return false;
            }
        }
        /// <summary>
        /// 向巡检员发送短消息
        /// </summary>
        /// <param name="message">消息内容</param>
        /// <returns></returns>
        public int SendPatrolMessage(PatrolMessage message)
        {
            int nResult = 0;
            try
            {
                // MSG_TIME is sysdate converted to text and back, i.e. the database server's
                // current time to the second, not the web server's clock. The recipient ID is
                // concatenated, the message text is bound, and ISGET starts at 0.
                string sql = " INSERT INTO PATROLSHORTMESSAGE(MSG_TIME,PATROLERID,MSG_DETAIL,ISGET) VALUES (to_date(to_char(sysdate,'yyyy-mm-dd hh24:mi:ss'),'yyyy-mm-dd hh24:mi:ss')," + message.NUserId + ",:pDetail,0)";
                nResult = OracleHelper.ExecuteNonQuery(OracleHelper.ConnectionStringLocalTransaction, CommandType.Text, sql, new OracleParameter("pDetail", ToDbValue(message.StrDetail)));
                return nResult;
            }
            catch
            {
                // On failure nResult is still 0, the same value as an insert that affected
                // nothing.
                return nResult;
            }
        }
        /// <summary>
        /// 获取巡检员的历史异常时段
        /// </summary>
        /// <param name="PTManID">巡检员编号</param>
        /// <param name="startTime">开始日期</param>
        /// <param name="endTime">结束日期</param>
        /// <returns></returns>
        public Dictionary<DateTime, DateTime> GetHisError(int PTManID, DateTime startTime, DateTime endTime)
        {
            Dictionary<DateTime, DateTime> dict = new Dictionary<DateTime, DateTime>();
            try
            {
                using (OracleConnection conn = new OracleConnection(OracleHelper.ConnectionStringLocalTransaction))
                {
                    // Only errtimestart is filtered: a period that starts within the days from
                    // startTime to endTime is included even if it ends later. Explicit
                    // "yyyy-MM-dd" formatting matches the to_date mask whatever the culture.
                    string sql = "select errtimestart,errtimeend from patrolerror where patrolerid=" + PTManID + " and  errtimestart BETWEEN to_date('" + startTime.ToString("yyyy-MM-dd") + " 00:00:00','yyyy-mm-dd hh24:mi:ss') and to_date('" + endTime.ToString("yyyy-MM-dd") + " 23:59:59','yyyy-mm-dd hh24:mi:ss')";
                    DataSet ds = OracleHelper.ExecuteDataSet(OracleHelper.ConnectionStringLocalTransaction, CommandType.Text, sql, null);
                    if (ds != null && ds.Tables.Count > 0 && ds.Tables[0].Rows.Count > 0)
                    {
                        for (int i = 0; i < ds.Tables[0].Rows.Count; i++)
                        {
                            // Rows missing either time are skipped, because DBNull converts to an
                            // empty string; periods that have not ended are therefore not
                            // reported.
                            if (!string.IsNullOrEmpty(ds.Tables[0].Rows[i][0].ToString()) && !string.IsNullOrEmpty(ds.Tables[0].Rows[i][1].ToString()))
                            {
                                // Keys are start times, so two periods starting at the same
                                // instant make Add throw and the method return null.
                                dict.Add(Convert.ToDateTime(ds.Tables[0].Rows[i][0]), Convert.ToDateTime(ds.Tables[0].Rows[i][1]));
                            }
                        }
                    }
                    return dict;
                }
            }
            catch
            {
                return null;
            }
        }
        /// <summary>
        /// 执行SQL语句，返回影响行数
        /// </summary>
        /// <param name="oprstr">SQL语句</param>
        /// <returns></returns>
        public int GetOpeResult(string oprstr)
        {
            int nResult = 0;
            try
            {
                // Runs the given text as it stands; a failure returns 0, the same as a statement
                // that changed no rows.
                nResult = OracleHelper.ExecuteNonQuery(OracleHelper.ConnectionStringLocalTransaction, CommandType.Text, oprstr, null);
            }
            catch
            {
                nResult = 0;
            }
            return nResult;
        }
        /// <summary>
        /// 执行查询语句，以XML形式返回结果
        /// </summary>
        /// <param name="oprstr">查询语句</param>
        /// <returns></returns>
        public string GetXmlDataSet(string oprstr)
        {
            string str = string.Empty;
            try
            {
                // Uses the single-argument ExecuteDataSet overload; an empty or failed query
                // returns "", a non-empty one returns DataSet.WriteXml output without schema,
                // covering every table the query produced.
                DataSet ds = OracleHelper.ExecuteDataSet(oprstr);
                if (ds != null && ds.Tables.Count > 0 && ds.Tables[0].Rows.Count > 0)
                {
                    TextWriter tw = new StringWriter();
                    ds.WriteXml(tw);
                    str = tw.ToString();
                }
            }
            catch { }
            return str;
        }
        /// <summary>
        /// 执行一步操作，包括巡检操作间所有数据库操作，包括1.在巡检类型表中加入新数据项。2.建立新数据表。3.根据数据分组信息，建立新数据项的反馈数据库
        /// </summary>
        /// <param name="baseTypeName">创建时基于父类表名:文件夹表/普通的数据表</param>
        /// <param name="areaType">区域类型:点/线</param>
        /// <param name="isFeedBack">是否需要反馈:是/否</param>
        /// <param name="layerId">线面上的辅助图层ID</param>
        /// <returns></returns>
        public int ExecuteCreateProcess(string newTypeName, string baseTypeName, string areaType,
                                string equipName, int layerId, bool hasChildren,
                                bool isFeedBack, List<EventLinkWord> linkWords,
                                List<FeedBackRow> feedBacks, List<TableColumn> tableColumns)
        {
            // There is no try block, so any failing statement throws to the caller and the steps
            // already run are not undone by this method; nResult adds up the counts of every
            // statement.
            int nResult = 0;
                OracleParameter[] parameters = {
                    new OracleParameter("iTableName", OracleType.VarChar, 50),
	                new OracleParameter("iBaseName", OracleType.VarChar, 50)
                };
                parameters[0].Value = newTypeName;
                parameters[1].Value = baseTypeName;
                // PK9_CreateTableByName receives the new name and the base name and creates the
                // type table; every later step assumes that table exists.
                nResult = OracleHelper.ExecuteNonQuery(OracleHelper.ConnectionStringLocalTransaction, CommandType.StoredProcedure, "PK9_CreateTableByName", parameters);
                string sql = String.Empty;
                //为新数据表添加附加字段
                if (tableColumns != null && tableColumns.Count > 0)
                {
                    // Each extra column becomes its own ALTER TABLE ... ADD statement, with the
                    // definition text built by GetColumnDBProperty.
                    StringBuilder tempBiulder = new StringBuilder();
                    tableColumns.ForEach(column =>
                    {
                        // Clear lets one builder be reused for each column's statement.
                        tempBiulder.Clear();
                        tempBiulder.Append("alter table " + newTypeName + " add " + GetColumnDBProperty(column));
                        nResult += OracleHelper.ExecuteNonQuery(OracleHelper.ConnectionStringLocalTransaction, CommandType.Text, tempBiulder.ToString(), null);
                    });
                }   
                // Any earlier PTMTTBL row with this table name is removed first, so repeating the
                // call for the same name leaves a single registry row.
                sql = "DELETE FROM PTMTTBL WHERE 计划表名=:pTableName";
                nResult += OracleHelper.ExecuteNonQuery(OracleHelper.ConnectionStringLocalTransaction, CommandType.Text, sql, new OracleParameter("pTableName", ToDbValue(newTypeName)));
                // Grouping is decided from the first feedback row only: a non-empty GroupName
                // there sets 是否分组 to 1.
                bool hasGroup = false;
                if (feedBacks != null && feedBacks.Count > 0)
                    if (!string.IsNullOrEmpty(feedBacks[0].GroupName))
                        hasGroup = true;
                // Flags and the layer ID are inlined, names are bound, 计划别名 also receives the
                // table name, and db, owner and DATABASEUSER get empty strings. For hasChildren
                // true, layerId 3, isFeedBack false and hasGroup true the VALUES part reads
                // (:pTableName,:pTableAlias,:pParentName,1,:pEquipName,3,:pAreaType,0,'','','',1).
                sql = "INSERT INTO PTMTTBL (计划表名,计划别名,父类表名,有无子类,设备类型,设备图层,区域类型,是否需反馈,db,owner,DATABASEUSER,是否分组) " +
                "VALUES(:pTableName,:pTableAlias,:pParentName," + (hasChildren ? 1 : 0) + ",:pEquipName," + layerId + ",:pAreaType," + (isFeedBack ? 1 : 0) + ",'','',''," + (hasGroup ? 1 : 0) + ")";
                // When the base is "PatrolPieceModel" the recorded parent is the area type
                // instead; DropPlanTypeByName later finds child types through this 父类表名 value.
                nResult += OracleHelper.ExecuteNonQuery(OracleHelper.ConnectionStringLocalTransaction, CommandType.Text, sql,
                    new OracleParameter("pTableName", ToDbValue(newTypeName)),
                    new OracleParameter("pTableAlias", ToDbValue(newTypeName)),
                    new OracleParameter("pParentName", ToDbValue(baseTypeName == "PatrolPieceModel" ? areaType : baseTypeName)),
                    new OracleParameter("pEquipName", ToDbValue(equipName)),
                    new OracleParameter("pAreaType", ToDbValue(areaType)));
                // Feedback descriptions are replaced wholesale: all rows for newTypeName are
                // deleted, then one row is inserted per FeedBackRow, each stored under that row's
                // own MetaTableName.
                if (feedBacks != null && feedBacks.Count > 0)
                {
                    sql = "DELETE FROM PatrolFeedBackWords WHERE 计划表名称=:pTableName";
                    nResult += OracleHelper.ExecuteNonQuery(OracleHelper.ConnectionStringLocalTransaction, CommandType.Text, sql, new OracleParameter("pTableName", ToDbValue(newTypeName)));
                    feedBacks.ForEach(feedBack =>
                    {
                        // CanActiveEvent is inlined as 1 or 0; the other six values are bound.
                        sql = "INSERT INTO PatrolFeedBackWords (反馈描述,反馈值类型,计划表名称,是否触发事件,触发条件,事件描述,反馈分组) VALUES(:pWord,:pDataType,:pTableName," + (feedBack.CanActiveEvent ? 1 : 0).ToString() + ",:pCondition,:pEventWord,:pGroupName)";
                        nResult += OracleHelper.ExecuteNonQuery(OracleHelper.ConnectionStringLocalTransaction, CommandType.Text, sql,
                            new OracleParameter("pWord", ToDbValue(feedBack.Word)),
                            new OracleParameter("pDataType", ToDbValue(feedBack.DataType)),
                            new OracleParameter("pTableName", ToDbValue(feedBack.MetaTableName)),
                            new OracleParameter("pCondition", ToDbValue(feedBack.ActiveCondition)),
                            new OracleParameter("pEventWord", ToDbValue(feedBack.EventWord)),
                            new OracleParameter("pGroupName", ToDbValue(feedBack.GroupName)));
                    });
                }
                if (feedBacks!=null&&feedBacks.Count > 0)
                {
                    //创建反馈数据表                 
                    OracleParameter[] feedParas = {
                    new OracleParameter("iTableName", OracleType. VarChar, 50)
                    
                };
                    // The feedback table name appends "_反馈", so type "T1" gets "T1_反馈";
                    // GetPlanFeedBack reads the same name.
                    feedParas[0].Value = newTypeName + "_反馈";
                    // A count that is not positive from PK9_CreateEmptyTableByName counts as
                    // failure: the else branch runs DropPlanTypeByName for this name without
                    // children and returns 0, discarding the counts gathered so far.
                    int feedResult = OracleHelper.ExecuteNonQuery(OracleHelper.ConnectionStringLocalTransaction, CommandType.StoredProcedure, "PK9_CreateEmptyTableByName", feedParas);
                    //在反馈数据表中加入两个字段：计划ID、反馈时间
                    if (feedResult > 0)
                    {
                        // Both added columns are NOT NULL; GetPlanFeedBack later skips ID and 计划ID
                        // when it turns the table's columns into feedback items, and selects rows
                        // by 计划ID.
                        sql = "alter table " + feedParas[0].Value + " add 计划ID number not null";
                        feedResult += OracleHelper.ExecuteNonQuery(OracleHelper.ConnectionStringLocalTransaction, CommandType.Text, sql);
                        sql = "alter table " + feedParas[0].Value + " add 反馈时间 date not null";
                        feedResult += OracleHelper.ExecuteNonQuery(OracleHelper.ConnectionStringLocalTransaction, CommandType.Text, sql);
                        //在反馈数据表中加入反馈项
                        foreach(FeedBackRow feedRow in feedBacks)
                        {
                            // Every feedback row adds one nullable column named after its
                            // description, e.g. Word "P" with DataType "double" adds "P number
                            // NULL".
                            sql = "alter table " + feedParas[0].Value + " add " + GetFeedBackColumnDBProperty(feedRow);
                            feedResult += OracleHelper.ExecuteNonQuery(OracleHelper.ConnectionStringLocalTransaction, CommandType.Text, sql);
                        }
                    }
                    else
                    {
                        // Returning 0 here also skips the link words and the regular-task job
                        // below.
                        DropPlanTypeByName(newTypeName, false);
                        return 0;
                    }
                }               
                //在关联表中加入关联信息
                if (linkWords != null && linkWords.Count > 0)
                {
                    // Link words for newTypeName are deleted and then re-inserted, one INSERT per
                    // word, each stored under word.TableName.
                    StringBuilder tempBiulder = new StringBuilder();
                    tempBiulder.Append("DELETE FROM EVENTLINKWORDS WHERE 计划表名=:pTableName");
                    nResult += OracleHelper.ExecuteNonQuery(OracleHelper.ConnectionStringLocalTransaction, CommandType.Text, tempBiulder.ToString(), new OracleParameter("pTableName", ToDbValue(newTypeName)));
                    linkWords.ForEach(word =>
                    {
                        tempBiulder = new StringBuilder();
                        tempBiulder.Append("INSERT INTO EVENTLINKWORDS (计划表名,关联字段) VALUES (:pTableName,:pWord)");
                        nResult += OracleHelper.ExecuteNonQuery(OracleHelper.ConnectionStringLocalTransaction, CommandType.Text, tempBiulder.ToString(),
                            new OracleParameter("pTableName", ToDbValue(word.TableName)),
                            new OracleParameter("pWord", ToDbValue(word.Word)));
                    });
                }
                // Only types without children get a regular-task procedure and daily job;
                // DropPlanTypeByName swallows the failed procedure drop for parent types.
                if (!hasChildren)
                {
                        //创建常规作业的存储过程及任务
                        sql = @"declare
                             column_names varchar(1000);
                             column_values varchar(1000);
                             area_type int;
                             sqlproc varchar(4000);
                             sqljob varchar(4000);
                             CURSOR column_cursor IS select column_name  as 列名 from user_tab_columns where table_name='" + newTypeName + @"';
                             begin
                                column_names := '';
                                column_values := '';
                                area_type := 0;
                                FOR column_record IN column_cursor LOOP     
                                  if column_record.列名 != 'ID'
                                  then   
                                     column_names := column_names || column_record.列名||',';
                                  end if;
                                END LOOP; 
                                column_names := Substr(column_names,0,length(column_names)-1);

                                column_values := replace(column_names,'计划开始时间','sysdate');
                                column_values := replace(column_values,'计划结束时间','sysdate+1');
                                column_values := replace(column_values,'分配时间','sysdate');
                                column_values := replace(column_values,'分配类型','''常规分配''');
                                column_values := replace(column_values,'是否已获取','0');
                                column_values := replace(column_values,'获取时间','NULL');
                                column_values := replace(column_values,'是否已到位','0');
                                column_values := replace(column_values,'到位时间','NULL');
                                column_values := replace(column_values,'是否已反馈','0');
                                column_values := replace(column_values,'反馈时间','NULL');
                                column_values := replace(column_values,'是否已超时','0');
                                column_values := replace(column_values,'计划录入时间','sysdate');
                                column_values := replace(column_values,'是否常规','0');
                                column_values := replace(column_values,'是否启用','1');
    
                                sqlproc := '';
                                sqlproc := sqlproc || 'create or replace procedure ';
                                sqlproc := sqlproc || 'PK9_'||'" + newTypeName + @"'||'_NormalTask ';
                                sqlproc := sqlproc || 'as begin ';
       
                                if area_type = " + (areaType == "线范围" ? 1 : 0) + @"
                                then
                                   sqlproc := sqlproc || 'insert into '||'" + newTypeName + @"'||'('|| column_names||')('||'select '||column_values||' from '||'" + newTypeName + @"'||' where 是否启用=1 and 是否常规=1 and 计划开始时间<sysdate);';
                                else 
                                   sqlproc := sqlproc || ' declare lineplannewid number;';
                                   sqlproc := sqlproc || ' cursor lineplan_cursor is select ID from '||'" + newTypeName + @"'||' where 是否常规=1 and 是否启用=1 and 计划开始时间<=sysdate;';
                                   sqlproc := sqlproc || ' begin';
                                   sqlproc := sqlproc || ' for lineplanid in lineplan_cursor loop ';
                                   sqlproc := sqlproc || ' insert into ' || '" + newTypeName + @"'|| '('||column_names||')('||'select '||column_values||' from '||' " + newTypeName + @" '||'where ID=lineplanid.ID);';
                                   sqlproc := sqlproc || ' select seq_'||'" + newTypeName + @"'||'.currval into lineplannewid from dual;';
                                   sqlproc := sqlproc || ' insert into linepoints(计划表名,位置,备注,计划ID,区域,开始时间,结束时间,是否已到位,是否已超时)(select 计划表名,位置,备注,lineplannewid,区域,开始时间,结束时间,0,0 FROM linepoints where 计划ID=lineplanid.ID);';
                                   sqlproc := sqlproc || ' end loop;';
                                   sqlproc := sqlproc || ' end;';
                                end if;
    
                                sqlproc := sqlproc || ' end;';
                                execute immediate  sqlproc;
                                commit;
                            end;";
                        // The block lists the new table's columns from user_tab_columns except ID,
                        // cuts the trailing comma with Substr, and swaps names for fresh values
                        // (start sysdate, end sysdate+1, flags 0, 是否常规 0, 是否启用 1) to create
                        // PK9_<name>_NormalTask. area_type stays 0, so areaType "线范围" generates
                        // "if area_type = 1", which is false and picks the loop copying each
                        // regular enabled plan with its linepoints under seq_<name>.currval; any
                        // other areaType generates "if area_type = 0" and picks one INSERT ...
                        // SELECT. Newlines become spaces before sending.
                        nResult += OracleHelper.ExecuteNonQuery(OracleHelper.ConnectionStringLocalTransaction, CommandType.Text, sql.Replace("\r\n", " "));
                        string dropJob = @"begin
                                      for v in(select job from user_jobs where what 
                                       in( 
                                        'PK9_" + newTypeName + @"_NormalTask;'
                                            )
                                            ) loop
                                        dbms_job.remove(v.job);
                                      end loop;
                                      commit;
                                    end;";
                        // Removes every job in user_jobs whose what text is exactly
                        // 'PK9_<name>_NormalTask;' before a new job is submitted.
                        nResult += OracleHelper.ExecuteNonQuery(OracleHelper.ConnectionStringLocalTransaction, CommandType.Text, dropJob.Replace("\r\n", " "));
                        // Submits a dbms_job that calls the procedure inside begin ... end, first
                        // at the fixed next_date literal and then with the interval 'sysdate+1',
                        // about once a day.
                        string addJob = @"declare job_num number; begin sys.dbms_job.submit(job => job_num,
                                                  what => 'begin    PK9_" + newTypeName + @"_NormalTask;  end;',
                                                  next_date => to_date('24-11-2011 00:00:00', 'dd-mm-yyyy hh24:mi:ss'),
                                                  interval => 'sysdate+1');
                              commit;
                            end;";
                        nResult += OracleHelper.ExecuteNonQuery(OracleHelper.ConnectionStringLocalTransaction, CommandType.Text, addJob.Replace("\r\n", " "));
                }
            // The result is the sum of every count above, including whatever the helper reports
            // for the anonymous PL/SQL blocks.
            return nResult;
        }

        /// <summary>
        /// 获得反馈表字段的属性字段
        /// </summary>
        /// <param name="row"></param>
        /// <returns></returns>
        private string GetFeedBackColumnDBProperty(FeedBackRow row)
        {
            string str = string.Empty;
            try
            {
                string dataType = "";
                // Maps feedback type names to Oracle column types: "string" to varchar2(256),
                // "int", "double" and "bool" to number, "image" to blob. Any other name leaves the
                // type empty, giving text such as "P  NULL", which is not a valid column
                // definition.
                switch (row.DataType)
                {
                    case "string":
                        dataType = "varchar2(256)";
                        break;
                    case "int":
                        dataType = "number";
                        break;
                    case "double":
                        dataType = "number";
                        break;
                    case "image":
                        dataType = "blob";
                        break;
                    case "bool":
                        dataType = "number";
                        break;
                }
                // The column name is the feedback description itself, which is why GetPlanFeedBack
                // can look a column up in patrolfeedbackwords by 反馈描述.
                str += row.Word + " " + dataType + " NULL";

            }
            catch
            {
                return "";
            }
            return str;
        }
        /// <summary>
        /// 查找列的属性字段
        /// </summary>
        /// <param name="column"></param>
        /// <returns></returns>
        private string GetColumnDBProperty(TableColumn column)
        {
            string str = string.Empty;
            try
            {
                // Builds name, type and length separated by spaces, then NULL or NOT NULL and an
                // optional DEFAULT; Length is inserted through its text form as it stands. The
                // default is quoted only when DataType is exactly "varchar": Name "R", DataType
                // "varchar", CanBeNull true and default "x" give "R varchar <Length>  NULL DEFAULT
                // 'x'", while a "number" column with default 0 ends in "DEFAULT 0".
                str += column.Name + " " + column.DataType + " " + column.Length + " " 
                        +((column.CanBeNull)?" NULL ":" NOT NULL ")
                        +(string.IsNullOrEmpty(column.DefaultValue)?"":(column.DataType=="varchar")?"DEFAULT '"+column.DefaultValue+"'":"DEFAULT "+column.DefaultValue)
                        ;
            }
            catch
            {
                // An exception, such as a null column object, makes the result "".
                str = "";
            }
            return str;
        }
        /// <summary>
        /// 获取所有巡检类型表的结构
        /// </summary>
        /// <returns></returns>
        public List<K9PatrolMetaType> GetPatrolMetaTypes()
        {
            List<K9PatrolMetaType> list = new List<K9PatrolMetaType>();
            try
            {
                OracleParameter para = new OracleParameter("CUR_OUT", OracleType.Cursor);
                para.Direction = ParameterDirection.Output;
                // PK9_GetMetaType returns the registry through CUR_OUT; columns are then read by
                // name rather than position.
                DataSet ds = OracleHelper.ExecuteDataSet(OracleHelper.ConnectionStringLocalTransaction,CommandType.StoredProcedure,"PK9_GetMetaType",para);
                if (ds != null && ds.Tables.Count > 0 && ds.Tables[0].Rows.Count > 0)
                {
                    K9PatrolMetaType metaType;
                    foreach (DataRow row in ds.Tables[0].Rows)
                    {
                        metaType = new K9PatrolMetaType();
                        // Convert.ToInt32 and Convert.ToBoolean throw on DBNull, so a NULL ID,
                        // 设备图层, 有无子类 or 是否分组 makes the whole list null, while text columns turn
                        // NULL into ""; GetMetaTypePlans reads the same table with a default for
                        // every NULL.
                        metaType.MtID = Convert.ToInt32(row["ID"]);
                        metaType.MetaTypeName = Convert.ToString(row["计划表名"]);
                        metaType.MetaTypeAlias = Convert.ToString(row["计划别名"]);
                        metaType.MtParentTypeName = Convert.ToString(row["父类表名"]);
                        metaType.HasChildren = Convert.ToBoolean(row["有无子类"]);
                        metaType.Equipment = Convert.ToString(row["设备类型"]);
                        metaType.LayerID = Convert.ToInt32(row["设备图层"]);
                        metaType.MetaDataBaseType = Convert.ToString(row["区域类型"]);
                        metaType.DataBase = Convert.ToString(row["db"]);
                        metaType.DBOwner = Convert.ToString(row["owner"]);
                        metaType.DBUser = Convert.ToString(row["DATABASEUSER"]);
                        metaType.SupportGroup = Convert.ToBoolean(row["是否分组"]);
                        list.Add(metaType);
                    }
                }
            }
            catch 
            {
                list = null;
            }
            return list;
        }
        /// <summary>
        /// 获取新建的巡检工作类型中的数据项信息
        /// </summary>
        /// <param name="TableName">对应的巡检工作类型表</param>
        /// <returns></returns>
        public List<TableColumn> GetTableColumns(string TableName)
        {
            List<TableColumn> list = new List<TableColumn>();
            try
            {
                OracleParameter[] paras ={
                                             new OracleParameter("TABLENAME",OracleType.VarChar,50),
	                                         new OracleParameter("CUR_OUT", OracleType.Cursor)	
                                         };
                paras[0].Value = TableName;
                paras[1].Direction = ParameterDirection.Output;
                // PK9_GetBaseTableColumn returns one row per column of the given table, with 列名,
                // 类型 and 可为空.
                DataSet ds = OracleHelper.ExecuteDataSet(OracleHelper.ConnectionStringLocalTransaction, CommandType.StoredProcedure, "PK9_GetBaseTableColumn", paras);
                if (ds != null && ds.Tables.Count > 0 && ds.Tables[0].Rows.Count > 0)
                {
                    TableColumn column;
                    foreach (DataRow row in ds.Tables[0].Rows)
                    {
                        // The ID column is left out, so GetRowPlanDetail never fills or returns
                        // it.
                        if (Convert.ToString(row["列名"]) == "ID")
                            continue;
                        column = new TableColumn();
                        column.Name = Convert.ToString(row["列名"]);
                        column.DataType = Convert.ToString(row["类型"]);
                        // "Y" becomes true and any other value false.
                        column.CanBeNull = Convert.ToBoolean(Convert.ToString(row["可为空"]) == "Y" ? 1 : 0);
                        // GetSqlDBType rewrites DataType in place, so the returned objects carry
                        // names like "int" or "image" instead of the Oracle type.
                        GetSqlDBType(column);
                        list.Add(column);
                    }
                }
            }
            catch 
            {

                list = null;
            }
            return list;
        }

        /// <summary>
        /// 从数据库类型 映射为sql server 数据库类型
        /// </summary>
        /// <param name="column"></param>
        private void GetSqlDBType(TableColumn column)
        {
            // Matching is case-insensitive through ToLower; types not listed, such as "char", keep
            // their text unchanged.
            switch (column.DataType.ToLower())
            {
                case "number":
                    // A number column becomes smallint only when "是否" occurs after the first
                    // character: "X是否" has index 1 and gives smallint, while "是否启用" has index 0
                    // and gives int.
                    if (column.Name.IndexOf("是否") > 0)
                        column.DataType = "smallint";
                    else
                        column.DataType = "int";
                    break;
                case "date":
                    column.DataType = "datetime";
                    break;
                case "varchar2":
                    column.DataType = "varchar";
                    break;
                case "clob":
                    column.DataType = "text";
                    break;
                // blob maps to "image", the value GetRowPlanDetail checks to read a column as
                // bytes.
                case "blob":
                    column.DataType = "image";
                    break;
            }
        }
        /// <summary>
        /// 通过巡检工作类型表名获得巡检计划对象的数据列表
        /// </summary>
        /// <param name="TableName">巡检工作类型表名</param>
        /// <returns></returns>
        public List<PatrolPieceModel> GetPlanListFromTable(string TableName)
        {
            List<PatrolPieceModel> list = new List<PatrolPieceModel>();
            try
            {
                // The table name is concatenated, so it must name a table carrying every column
                // read below. Rows come with not-overtime and unassigned first, then the newest
                // entries and newest feedback first.
                string sql = "SELECT * FROM " + TableName + " ORDER BY 是否已超时 ASC, 是否已分配 ASC,计划录入时间 DESC,反馈时间 DESC";
                DataSet ds = OracleHelper.ExecuteDataSet(OracleHelper.ConnectionStringLocalTransaction, CommandType.Text, sql, null);
                if (ds != null && ds.Tables.Count > 0 && ds.Tables[0].Rows.Count > 0)
                {
                    PatrolPieceModel item;
                    foreach (DataRow row in ds.Tables[0].Rows)
                    {
                        item = new PatrolPieceModel();
                        // Every column is guarded: NULL gives 0, "", false or a null DateTime. A
                        // column absent from the table makes the indexer throw and the method
                        // return null.
                        item.NID = row["ID"] is DBNull ? 0 : Convert.ToInt32(row["ID"]);
                        item.NPlanID = row["计划编号"] is DBNull ? 0 : Convert.ToInt32(row["计划编号"]);
                        item.StrGeoArea = row["区域"] is DBNull ? "" : Convert.ToString(row["区域"]);
                        item.NPatrolManID = row["巡检员编号"] is DBNull ? 0 : Convert.ToInt32(row["巡检员编号"]);
                        item.StrPatrolManName = row["巡检员名称"] is DBNull ? "" : Convert.ToString(row["巡检员名称"]);
                        item.StrPatrolDept = row["巡检单位"] is DBNull ? "" : Convert.ToString(row["巡检单位"]);
                        item.DtmPlanTimeStart = row["计划开始时间"] is DBNull ? (DateTime?)null : Convert.ToDateTime(row["计划开始时间"]);
                        item.DtmPlanTimeEnd = row["计划结束时间"] is DBNull ? (DateTime?)null : Convert.ToDateTime(row["计划结束时间"]);
                        item.BIsAssigned = row["是否已分配"] is DBNull ? false : Convert.ToBoolean(row["是否已分配"]);
                        item.DtmAssignTime = row["分配时间"] is DBNull ? (DateTime?)null : Convert.ToDateTime(row["分配时间"]);
                        item.StrAssignMan = row["分配人"] is DBNull ? "" : Convert.ToString(row["分配人"]);
                        item.StrAssignType = row["分配类型"] is DBNull ? "" : Convert.ToString(row["分配类型"]);
                        item.BIsGeted = row["是否已获取"] is DBNull ? false : Convert.ToBoolean(row["是否已获取"]);
                        item.DtmGetTime = row["获取时间"] is DBNull ? (DateTime?)null : Convert.ToDateTime(row["获取时间"]);
                        item.BIsArrived = row["是否已到位"] is DBNull ? false : Convert.ToBoolean(row["是否已到位"]);
                        item.DtmArriveTime = row["到位时间"] is DBNull ? (DateTime?)null : Convert.ToDateTime(row["到位时间"]);
                        item.BIsFeeded = row["是否已反馈"] is DBNull ? false : Convert.ToBoolean(row["是否已反馈"]);
                        item.DtmFeedTime = row["反馈时间"] is DBNull ? (DateTime?)null : Convert.ToDateTime(row["反馈时间"]);
                        item.BIsOverTime = row["是否已超时"] is DBNull ? false : Convert.ToBoolean(row["是否已超时"]);
                        item.StrAddMan = row["计划录入人"] is DBNull ? "" : Convert.ToString(row["计划录入人"]);
                        item.DtmAddTime = row["计划录入时间"] is DBNull ? (DateTime?)null : Convert.ToDateTime(row["计划录入时间"]);
                        item.BIsNormal = row["是否常规"] is DBNull ? false : Convert.ToBoolean(row["是否常规"]);
                        item.BIsUsed = row["是否启用"] is DBNull ? false : Convert.ToBoolean(row["是否启用"]);
                        // Runs one extra linepoints query per plan row to fill the completion
                        // text, e.g. "2 / 3".
                        item.StrCompeteRate = GetLineCompleteRate(TableName, item.NID);
                        list.Add(item);
                    }
                }
            }
            catch 
            {
                return null;
            }
            return list;
        }
        /// <summary>
        /// 通过巡检工作类型表名以及巡检员编号获得巡检计划对象的数据列表
        /// </summary>
        /// <param name="tableName">巡检工作类型表名</param>
        /// <param name="patrolmanid">巡检员编号</param>
        /// <returns></returns>
        public List<PatrolPieceModel> GetPlanListFromTableByPatrolManID(string tableName, string patrolmanid)
        {
            List<PatrolPieceModel> list = new List<PatrolPieceModel>();
            try
            {
                // Only the table name is concatenated; the patrolman number is bound as a string
                // and compared with 巡检员编号 by Oracle.
                string sql = "SELECT * FROM " + tableName + " where 巡检员编号=:pPatrolManID ORDER BY 是否已超时 ASC, 是否已分配 ASC,计划录入时间 DESC,反馈时间 DESC";
                DataSet ds = OracleHelper.ExecuteDataSet(OracleHelper.ConnectionStringLocalTransaction, CommandType.Text, sql, new OracleParameter("pPatrolManID", ToDbValue(patrolmanid)));
                if (ds != null && ds.Tables.Count > 0 && ds.Tables[0].Rows.Count > 0)
                {
                    PatrolPieceModel item;
                    foreach (DataRow row in ds.Tables[0].Rows)
                    {
                        item = new PatrolPieceModel();
                        item.NID = row["ID"] is DBNull ? 0 : Convert.ToInt32(row["ID"]);
                        item.NPlanID = row["计划编号"] is DBNull ? 0 : Convert.ToInt32(row["计划编号"]);
                        item.StrGeoArea = row["区域"] is DBNull ? "" : Convert.ToString(row["区域"]);
                        item.NPatrolManID = row["巡检员编号"] is DBNull ? 0 : Convert.ToInt32(row["巡检员编号"]);
                        item.StrPatrolManName = row["巡检员名称"] is DBNull ? "" : Convert.ToString(row["巡检员名称"]);
                        item.StrPatrolDept = row["巡检单位"] is DBNull ? "" : Convert.ToString(row["巡检单位"]);
                        item.DtmPlanTimeStart = row["计划开始时间"] is DBNull ? (DateTime?)null : Convert.ToDateTime(row["计划开始时间"]);
                        item.DtmPlanTimeEnd = row["计划结束时间"] is DBNull ? (DateTime?)null : Convert.ToDateTime(row["计划结束时间"]);
                        item.BIsAssigned = row["是否已分配"] is DBNull ? false : Convert.ToBoolean(row["是否已分配"]);
                        item.DtmAssignTime = row["分配时间"] is DBNull ? (DateTime?)null : Convert.ToDateTime(row["分配时间"]);
                        item.StrAssignMan = row["分配人"] is DBNull ? "" : Convert.ToString(row["分配人"]);
                        item.StrAssignType = row["分配类型"] is DBNull ? "" : Convert.ToString(row["分配类型"]);
                        item.BIsGeted = row["是否已获取"] is DBNull ? false : Convert.ToBoolean(row["是否已获取"]);
                        item.DtmGetTime = row["获取时间"] is DBNull ? (DateTime?)null : Convert.ToDateTime(row["获取时间"]);
                        item.BIsArrived = row["是否已到位"] is DBNull ? false : Convert.ToBoolean(row["是否已到位"]);
                        item.DtmArriveTime = row["到位时间"] is DBNull ? (DateTime?)null : Convert.ToDateTime(row["到位时间"]);
                        item.BIsFeeded = row["是否已反馈"] is DBNull ? false : Convert.ToBoolean(row["是否已反馈"]);
                        item.DtmFeedTime = row["反馈时间"] is DBNull ? (DateTime?)null : Convert.ToDateTime(row["反馈时间"]);
                        item.BIsOverTime = row["是否已超时"] is DBNull ? false : Convert.ToBoolean(row["是否已超时"]);
                        item.StrAddMan = row["计划录入人"] is DBNull ? "" : Convert.ToString(row["计划录入人"]);
                        item.DtmAddTime = row["计划录入时间"] is DBNull ? (DateTime?)null : Convert.ToDateTime(row["计划录入时间"]);
                        item.BIsNormal = row["是否常规"] is DBNull ? false : Convert.ToBoolean(row["是否常规"]);
                        item.BIsUsed = row["是否启用"] is DBNull ? false : Convert.ToBoolean(row["是否启用"]);
                        // Same per-row completion query and the same NULL defaults as
                        // GetPlanListFromTable.
                        item.StrCompeteRate = GetLineCompleteRate(tableName, item.NID);
                        list.Add(item);
                    }
                }
            }
            catch
            {
                return null;
            }
            return list;
        }
        /// <summary>
        /// 得到已完成率
        /// </summary>
        /// <param name="linePlanTableName"></param>
        /// <param name="linePlanID"></param>
        /// <returns></returns>
        protected string GetLineCompleteRate(string linePlanTableName, int linePlanID)
        {
            string strResult = "";
            try
            {
                // count(是否已到位) counts points whose flag is not NULL and sum adds the flags, so
                // with 0/1 flags the pair is total and arrived: points flagged 1, 0 and 1 give
                // count 3 and sum 2.
                string sql = "select count(是否已到位) as 到位点个数,sum(是否已到位) as 到位个数 from linepoints where 计划ID=" + linePlanID + " and 计划表名=:pTableName";
                DataSet ds = OracleHelper.ExecuteDataSet(OracleHelper.ConnectionStringLocalTransaction, CommandType.Text, sql, new OracleParameter("pTableName", ToDbValue(linePlanTableName)));
                if (ds != null && ds.Tables.Count > 0 && ds.Tables[0].Rows.Count > 0)
                {
                    // Formatted as "arrived / total", e.g. "2 / 3". A plan without linepoints
                    // still returns one row with count 0 and a NULL sum, which concatenates as "",
                    // giving " / 0".
                    strResult = ds.Tables[0].Rows[0][1] + " / " + ds.Tables[0].Rows[0][0];
                }
            }
            catch
            {
                // Errors give the text "0 / 0".
                strResult = 0 + " / " + 0;
            }
            return strResult;
        }
        /// <summary>
        /// 通过巡检工作类型表名及巡检计划ID获得计划详细信息
        /// </summary>
        /// <param name="TableName">巡检工作类型表名</param>
        /// <param name="id">巡检计划ID</param>
        /// <returns></returns>
        public string GetPlanListItemFromTableByID(string TableName, int id)
        {
            string str = string.Empty;
            try
            {
                // The ORDER BY names the same columns as the list queries, so the table must have
                // them even though only rows with this ID are returned.
                string sql = "SELECT * FROM " + TableName + " WHERE ID=" + id + " ORDER BY 是否已超时 ASC, 是否已分配 ASC,计划录入时间 DESC,反馈时间 DESC";
                DataSet ds = OracleHelper.ExecuteDataSet(OracleHelper.ConnectionStringLocalTransaction, CommandType.Text, sql,null);
                if (ds != null && ds.Tables.Count > 0 && ds.Tables[0].Rows.Count > 0)
                {
                    // The result is the DataSet's XML without schema, or "" when nothing matched
                    // or the query failed.
                    TextWriter tw = new StringWriter();
                    ds.WriteXml(tw);
                    str = tw.ToString();
                }
            }
            catch { }
            return str;
        }
        /// <summary>
        /// 获得符合条件的巡检类型的列表
        /// </summary>
        /// <returns></returns>
        public List<PTMTTBL> GetMetaTypePlans()
        {
            List<PTMTTBL> list = new List<PTMTTBL>();
            try
            {
                string sql = "SELECT * FROM PTMTTBL";
                DataSet ds = OracleHelper.ExecuteDataSet(OracleHelper.ConnectionStringLocalTransaction, CommandType.Text, sql,null);
                if (ds != null && ds.Tables.Count > 0 && ds.Tables[0].Rows.Count > 0)
                {
                    PTMTTBL item;
                    foreach (DataRow row in ds.Tables[0].Rows)
                    {
                        item = new PTMTTBL();
                        item.NMTID = row["ID"] is DBNull ? 0 : Convert.ToInt32(row["ID"]);
                        item.StrPlanTableName = row["计划表名"] is DBNull ? "" : Convert.ToString(row["计划表名"]);
                        item.StrPlanTypeAlias = row["计划别名"] is DBNull ? "" : Convert.ToString(row["计划别名"]);
                        item.StrParentTabelName = row["父类表名"] is DBNull ? "" : Convert.ToString(row["父类表名"]);
                        item.BHasChildren = row["有无子类"] is DBNull ? false : Convert.ToBoolean(row["有无子类"]);
                        item.StrEquipmentName = row["设备类型"] is DBNull ? "" : Convert.ToString(row["设备类型"]);
                        // A NULL 设备图层 becomes -1 rather than 0; the other NULLs give "", false or
                        // 0.
                        item.NLayerID = row["设备图层"] is DBNull ? -1 : Convert.ToInt32(row["设备图层"]);
                        item.StrAreaType = row["区域类型"] is DBNull ? "" : Convert.ToString(row["区域类型"]);
                        item.BNeedFeedBack = row["是否需反馈"] is DBNull ? false : Convert.ToBoolean(row["是否需反馈"]);
                        item.StrDataBase = row["db"] is DBNull ? "" : Convert.ToString(row["db"]);
                        item.StrOwner = row["owner"] is DBNull ? "" : Convert.ToString(row["owner"]);
                        item.StrUser = row["DATABASEUSER"] is DBNull ? "" : Convert.ToString(row["DATABASEUSER"]);
                        item.BIsSupportGroup = row["是否分组"] is DBNull ? false : Convert.ToBoolean(row["是否分组"]);
                        list.Add(item);
                    }
                }
            }
            catch 
            {
                list = null;
            }
            return list;
        }
        /// <summary>
        /// 通过巡检工作类型的表名及对应的巡检工作类型ID获得巡检工作详细信息
        /// </summary>
        /// <param name="tableName">表名</param>
        /// <param name="id">巡检工作ID</param>
        /// <returns></returns>
        public List<TableColumn> GetRowPlanDetail(string tableName, int id)
        {
            List<TableColumn> rowPlanDetail = new List<TableColumn>();
            try
            {
                // Columns come from GetTableColumns, which drops ID and maps types through
                // GetSqlDBType; a null list from there makes ForEach throw and this method return
                // null.
                List<TableColumn> list = GetTableColumns(tableName);
                string sql = "SELECT * FROM " + tableName + " WHERE ID=" + id;
                DataSet ds = OracleHelper.ExecuteDataSet(OracleHelper.ConnectionStringLocalTransaction, CommandType.Text, sql,null);
                if (ds != null && ds.Tables.Count > 0 && ds.Tables[0].Rows.Count > 0)
                {
                    foreach (DataRow row in ds.Tables[0].Rows)
                    {
                        // The same TableColumn objects are filled from each matching row and
                        // appended again, so with several rows later values overwrite earlier ones
                        // in every entry.
                        list.ForEach(column =>
                        {
                            // "image" comes from a blob column in GetSqlDBType; those go to Images
                            // as bytes, NULL becoming null, and every other column goes to Value
                            // as text.
                            if (column.DataType == "image")
                                column.Images = !(row[column.Name] is DBNull) ? (byte[])row[column.Name] : null;
                            else
                                column.Value = Convert.ToString(row[column.Name]);
                            rowPlanDetail.Add(column);
                        });
                    }
                }
            }
            catch 
            {
                rowPlanDetail = null;
            }
            return rowPlanDetail;
        }
        /// <summary>
        /// 通过巡检任务类型表名及巡检工作项获得该任务项的反馈信息
        /// </summary>
        /// <param name="tableName">巡检工作类型表名</param>
        /// <param name="id">巡检工作项ID</param>
        /// <returns></returns>
        public List<FeedBackRow> GetRowPlanFeedBack(string tableName, int id)
        {
            List<FeedBackRow> list = new List<FeedBackRow>();
            try
            {
                // The same three parameters serve both procedure calls below, so the table name
                // and ID are set only once.
                OracleParameter[] para ={
                     new OracleParameter("TABLENAME",OracleType.VarChar,50),
                     new OracleParameter("ID0", OracleType.Number),
	                 new OracleParameter("CUR_OUT", OracleType.Cursor)	
                };
                para[0].Value = tableName;
                para[1].Value = id;
                para[2].Direction = ParameterDirection.Output;
                DataSet ds = OracleHelper.ExecuteDataSet(OracleHelper.ConnectionStringLocalTransaction, CommandType.StoredProcedure, "PK9_GetRowPlanFeedBack", para);
                if (ds != null && ds.Tables.Count > 0 && ds.Tables[0].Rows.Count > 0)
                {
                    FeedBackRow row;
                    foreach (DataRow r in ds.Tables[0].Rows)
                    {
                        row = new FeedBackRow();
                        // Each feedback item carries description, value type and value as text.
                        row.Word = Convert.ToString(r["反馈描述"]);
                        row.DataType = Convert.ToString(r["反馈值类型"]);
                        row.Value = Convert.ToString(r["反馈值"]);
                        list.Add(row);
                    }
                }
                // PK9_GetRowPlanFeedMedia receives the same array, CUR_OUT included, and fetches
                // the media for the same row.
                ds = OracleHelper.ExecuteDataSet(OracleHelper.ConnectionStringLocalTransaction, CommandType.StoredProcedure, "PK9_GetRowPlanFeedMedia", para);
                // Only the first row's 多媒体 is looked at. A NULL value converts to "" and is
                // skipped; a byte array converts to its type name, which is non-empty, so it is
                // added.
                if (ds != null && ds.Tables.Count > 0 && ds.Tables[0].Rows.Count > 0 && !string.IsNullOrEmpty(Convert.ToString(ds.Tables[0].Rows[0]["多媒体"])))
                {
                    FeedBackRow row = new FeedBackRow();
                    row.Word = "多媒体";
                    // This entry is typed "blob", whereas other methods label binary values
                    // "image".
                    row.DataType = "blob";
                    row.Images = ds.Tables[0].Rows[0]["多媒体"] is DBNull ? new byte[0] : (byte[])ds.Tables[0].Rows[0]["多媒体"];
                    list.Add(row);
                }
            }
            catch 
            {
                list = null;
            }
            return list;
        }
        /// <summary>
        /// 通过巡检工作类型的表名及巡检工作类型对应的计划ID获得计划反馈
        /// </summary>
        /// <param name="tableName">巡检工作类型表名</param>
        /// <param name="id">巡检工作ID（计划编号）</param>
        /// <returns></returns>
        public List<FeedBackRow> GetPlanFeedBack(string tableName, int id)
        {
            List<FeedBackRow> list = new List<FeedBackRow>();
            try
            {
                // Reads the "_反馈" table that ExecuteCreateProcess creates for this type; only the
                // first row found for the plan is used below.
                string sql = "select * from " + tableName + "_反馈 where 计划ID=" + id;
                DataSet ds = OracleHelper.ExecuteDataSet(OracleHelper.ConnectionStringLocalTransaction, CommandType.Text, sql,null);
                if (ds != null && ds.Tables.Count > 0 && ds.Tables[0].Rows.Count > 0)
                {
                    string sql1 = "";
                    DataSet ds1 = new DataSet();
                    FeedBackRow row;
                    // Every column except ID and 计划ID becomes one FeedBackRow named after the
                    // column, 反馈时间 included.
                    foreach (DataColumn column in ds.Tables[0].Columns)
                    {
                        if (column.ColumnName == "ID" || column.ColumnName == "计划ID")
                            continue;
                        row = new FeedBackRow();
                        row.Word = column.ColumnName;
                        sql1 = "select 反馈分组,反馈值类型 from patrolfeedbackwords where 计划表名称=:pTableName and 反馈描述=:pWord";
                        // One lookup per column fetches the group and value type from
                        // patrolfeedbackwords by table name and description.
                        ds1 = OracleHelper.ExecuteDataSet(OracleHelper.ConnectionStringLocalTransaction, CommandType.Text, sql1,
                            new OracleParameter("pTableName", ToDbValue(tableName)),
                            new OracleParameter("pWord", ToDbValue(row.Word)));
                        if (ds1 != null && ds1.Tables.Count > 0 && ds1.Tables[0].Rows.Count > 0)
                        {
                            row.GroupName = ds1.Tables[0].Rows[0][0].ToString();
                            row.DataType = ds1.Tables[0].Rows[0][1].ToString();
                        }
                        else
                        {
                            row.GroupName = "";
                            // Columns with no registered description get no group and type
                            // "string".
                            row.DataType = "string";
                        }
                        // Only "image" columns are read as bytes, NULL becoming an empty array;
                        // all others are read as text from the first row.
                        if (row.DataType != "image")
                            row.Value = ds.Tables[0].Rows[0][row.Word].ToString();
                        else
                        {
                            row.Images = ds.Tables[0].Rows[0][row.Word] is DBNull ? new byte[0] : (byte[])ds.Tables[0].Rows[0][row.Word];
                        }
                        list.Add(row);
                    }
                }
                else
                {
                    // No feedback rows give null; an exception leaves the list as far as it got,
                    // because the catch below is empty.
                    list = null;
                }
            }
            catch 
            { 
            }
            return list;
        }
        /// <summary>
        /// 将归档的任务信息导入到巡检工作类型数据表中
        /// </summary>
        /// <param name="tableName">巡检工作类型表名</param>
        /// <param name="receivedPlans">需要导入的计划工作记录字符串</param>
        /// <returns></returns>
        public int ImportRowPlanToTable(string tableName, string receivedPlans)
        {
            int result = 0;
            try
            {
                string[] planArray;
                // Text with a ';' after the first character is treated as ';'-terminated
                // statements: the last character is removed and the rest split. "a;b;" gives "a"
                // and "b"; text without a trailing ';', like "a;b", loses its final character and
                // yields "a" and "".
                if (receivedPlans.IndexOf(';') > 0)
                {
                    receivedPlans = receivedPlans.Substring(0, receivedPlans.Length - 1);
                    planArray = receivedPlans.Split(';');
                }
                else
                    planArray = new string[1] { receivedPlans };
                if (planArray != null && planArray.Length > 0)
                {
                    // Each statement is lower-cased as a whole, string literals included, and
                    // every getdate() becomes the Oracle current-time expression. An empty or
                    // failing statement throws and -1 is returned, after the earlier statements
                    // have run.
                    for (int i = 0; i < planArray.Length; i++)
                        result += OracleHelper.ExecuteNonQuery(OracleHelper.ConnectionStringLocalTransaction, CommandType.Text, planArray[i].ToLower().Replace("getdate()", "to_date(to_char(sysdate,'yyyy-mm-dd hh24:mi:ss'),'yyyy-mm-dd hh24:mi:ss')"),null);
                }
            }
            catch
            {
                result = -1;
            }
            return result;
        }
        /// <summary>
        /// 通过巡检工作类型表名及巡检工作项的编号集合来从对应的表中删除巡检工作项
        /// </summary>
        /// <param name="tableName">巡检工作类型表名</param>
        /// <param name="rowPlanIDs">巡检工作项的编号集合</param>
        /// <returns></returns>
        public int DeleteRowPlanFromTable(string tableName, List<int> rowPlanIDs, string AreaType)
        {
            int result = 0;
            try
            {
                string sqlCondition = "DELETE FROM " + tableName + " WHERE ";
                string curID = "";
                string tempstr2 = "";
                // Builds two OR lists from the IDs: for [5, 7] they are " ID = 5 OR  ID = 7 OR "
                // and " 计划ID = 5 OR  计划ID = 7 OR "; the Substring calls below cut the last three
                // characters "OR ".
                rowPlanIDs.ForEach(ID =>
                {
                    curID = " ID = " + ID + " OR ";
                    tempstr2 += " 计划ID = " + ID + " OR ";
                    sqlCondition += curID;
                });
                // An empty list leaves tempstr2 empty, Substring throws, and -1 comes back before
                // any delete runs.
                tempstr2 = tempstr2.Substring(0, tempstr2.Length - 3);
                sqlCondition = sqlCondition.Substring(0, sqlCondition.Length - 3);
                // Deletes the plan rows themselves; their count starts the running total.
                result = OracleHelper.ExecuteNonQuery(OracleHelper.ConnectionStringLocalTransaction, CommandType.Text, sqlCondition,null);
                // The parentheses keep the OR list inside the table-name condition, so only this
                // table's feedback rows are deleted.
                sqlCondition = "DELETE FROM PATROLFEEDBACK WHERE 计划表名称=:pTableName AND (" + tempstr2 + ")";
                result += OracleHelper.ExecuteNonQuery(OracleHelper.ConnectionStringLocalTransaction, CommandType.Text, sqlCondition, new OracleParameter("pTableName", ToDbValue(tableName)));
                // For line types, EVENTINFO cases go first because their subquery reads EVENTLINK,
                // which is deleted next; the line points follow.
                if (AreaType == "线范围")
                {
                    sqlCondition = "DELETE FROM EVENTINFO WHERE CASENO IN (SELECT 事件编号 FROM EVENTLINK WHERE 计划表名=:pTableName AND (" + tempstr2 + "))";
                    result += OracleHelper.ExecuteNonQuery(OracleHelper.ConnectionStringLocalTransaction, CommandType.Text, sqlCondition, new OracleParameter("pTableName", ToDbValue(tableName)));
                    sqlCondition = "DELETE FROM EVENTLINK WHERE  计划表名=:pTableName AND (" + tempstr2 + ")";
                    result += OracleHelper.ExecuteNonQuery(OracleHelper.ConnectionStringLocalTransaction, CommandType.Text, sqlCondition, new OracleParameter("pTableName", ToDbValue(tableName)));
                    sqlCondition = "delete from linepoints where 计划表名=:pTableName AND (" + tempstr2 + ")";
                    result += OracleHelper.ExecuteNonQuery(OracleHelper.ConnectionStringLocalTransaction, CommandType.Text, sqlCondition, new OracleParameter("pTableName", ToDbValue(tableName)));
                }
            }
            catch 
            {
                result = -1;
            }
            return result;
        }
        /// <summary>
        /// 对点状巡检工作类型的计划工作进行分配工作
        /// </summary>
        /// <param name="tableName">巡检工作类型表名</param>
        /// <param name="pointPlan">分配工作的内容对象</param>
        /// <returns></returns>
        public int AssignPointRowPlan(string tableName, AssignPointPlan pointPlan)
        {
            int nResult = 0;
            try
            {
                //巡检计划作业紧急计划插入操作
                string sqlTemp = "INSERT INTO PATROLPLAN(CHECKUSERID,ISGET,PLANTYPEID) VALUES (" + pointPlan.CheckerID + ",0," + pointPlan.PlanTypeID + ")";
                // Every call first inserts a PATROLPLAN row, even when it later returns 0 for a
                // repeated assignment.
                OracleHelper.ExecuteNonQuery(sqlTemp);
                // CURRVAL gives the value last taken from seq_patrolplan in the current session,
                // so this relies on the INSERT above having drawn from that sequence in the same
                // session.
                string nPlanID = OracleHelper.ExecuteScalar("SELECT seq_patrolplan.CURRVAL FROM DUAL").ToString();//读取最新计划ID
                //分配信息的参数
                Func<OracleParameter[]> assignParas = () => new OracleParameter[] {
                    new OracleParameter("pCheckerName", ToDbValue(pointPlan.CheckerName)),
                    new OracleParameter("pPatrolDept", ToDbValue(pointPlan.PatrolDept)),
                    new OracleParameter("pStart", ToDbValue(Convert.ToString(pointPlan.Start))),
                    new OracleParameter("pEnd", ToDbValue(Convert.ToString(pointPlan.End))),
                    new OracleParameter("pAssignerName", ToDbValue(pointPlan.AssignerName))
                };
                // The 区域巡检 table has its own flow; every other table gets a plain UPDATE of the
                // chosen or the unassigned rows.
                if (tableName == "区域巡检")
                {
                    //区域巡检中有是否已分配标志，为判断是否已分配，来选择更新或者创建新的区域
                    string getTable = "SELECT 是否已分配 FROM 区域巡检 WHERE ID=" + pointPlan.PointIds[0];
                    string getName = "SELECT 巡检员名称 FROM 区域巡检 WHERE ID=" + pointPlan.PointIds[0];
                    object result = OracleHelper.ExecuteScalar(OracleHelper.ConnectionStringLocalTransaction, CommandType.Text, getTable, null);
                    // An area already assigned to a checker with the same name returns 0 as a
                    // repeated operation.
                    if (!(result is DBNull) && Convert.ToBoolean(result))//已分配
                    {
                        result = OracleHelper.ExecuteScalar(OracleHelper.ConnectionStringLocalTransaction, CommandType.Text, getName, null);
                        if (!(result is DBNull) && result.ToString() == pointPlan.CheckerName)
                        {
                            return 0;//返回重复操作
                        }
                        else//更新当前巡检员之前的巡检区域，及创建当前巡检员新的巡检区域
                        {
                            // First clears every area now held by this checker, so the checker
                            // ends up with only the new area.
                            string update = "UPDATE 区域巡检  SET 是否已分配=0,巡检员编号=0,巡检员名称='',巡检单位='',计划编号=0,计划开始时间=NULL,计划结束时间=NULL,分配时间=NULL,分配人='' WHERE 巡检员编号=" + pointPlan.CheckerID;
                            nResult = OracleHelper.ExecuteNonQuery(OracleHelper.ConnectionStringLocalTransaction, CommandType.Text, update);
                            //通过临时区域表创建新区域，保证新区域与被分配的计划顺序一致
                            string insert1 = "CREATE TABLE AREATMP AS ( SELECT 区域名称,区域格网,区域边界,原始区域,外接矩形,巡检员编号,巡检员名称,巡检单位,计划编号,计划开始时间,计划结束时间,备注,是否已分配,分配时间,分配人,分配类型,计划录入人,计划录入时间 FROM 区域巡检 WHERE ID=" + pointPlan.PointIds[0] + ")";
                            nResult += OracleHelper.ExecuteNonQuery(OracleHelper.ConnectionStringLocalTransaction,CommandType.Text,insert1);
                            string temp6 = "UPDATE AREATMP  SET 是否已分配=1,巡检员编号=" + pointPlan.CheckerID + ",巡检员名称=:pCheckerName,巡检单位=:pPatrolDept,计划编号=" + nPlanID + ",计划开始时间=to_date(:pStart,'yyyy-mm-dd hh24:mi:ss'),计划结束时间=to_date(:pEnd,'yyyy-mm-dd hh24:mi:ss'),分配时间=to_date(to_char(sysdate,'yyyy-mm-dd hh24:mi:ss'),'yyyy-mm-dd hh24:mi:ss'),分配人=:pAssignerName";
                            nResult += OracleHelper.ExecuteNonQuery(OracleHelper.ConnectionStringLocalTransaction, CommandType.Text, temp6, assignParas());
                            sqlTemp = "INSERT INTO 区域巡检(区域名称,区域格网,区域边界,原始区域,外接矩形,巡检员编号,巡检员名称,巡检单位,计划编号,计划开始时间,计划结束时间,备注,是否已分配,分配时间,分配人,分配类型,计划录入人,计划录入时间) SELECT 区域名称,区域格网,区域边界,原始区域,外接矩形,巡检员编号,巡检员名称,巡检单位,计划编号,计划开始时间,计划结束时间,备注,是否已分配,分配时间,分配人,分配类型,计划录入人,计划录入时间 FROM AREATMP";
                            nResult += OracleHelper.ExecuteNonQuery(OracleHelper.ConnectionStringLocalTransaction, CommandType.Text, sqlTemp);
                            sqlTemp = "DROP TABLE AREATMP";
                            nResult += OracleHelper.ExecuteNonQuery(OracleHelper.ConnectionStringLocalTransaction, CommandType.Text, sqlTemp);
                            // Any positive total is reported as 1.
                            if (nResult > 0)
                                nResult = 1;
                        }
                    }
                    else//未分配，则更新
                    {
                        //先清除当前巡检员之前的分配信息、计划等信息
                        string update = "UPDATE 区域巡检  SET 是否已分配=0,巡检员编号=0,巡检员名称='',巡检单位='',计划编号=0,计划开始时间=NULL,计划结束时间=NULL,分配时间=NULL,分配人='' WHERE 巡检员编号=" + pointPlan.CheckerID;
                        // Same clearing step as above; its count is overwritten by the assignment
                        // below, so the result reflects only the assignment.
                        nResult += OracleHelper.ExecuteNonQuery(OracleHelper.ConnectionStringLocalTransaction, CommandType.Text, update, null);
                        string temp6 = "UPDATE 区域巡检  SET 是否已分配=1,巡检员编号=" + pointPlan.CheckerID + ",巡检员名称=:pCheckerName,巡检单位=:pPatrolDept,计划编号=" + nPlanID + ",计划开始时间=to_date(:pStart,'yyyy-mm-dd hh24:mi:ss'),计划结束时间=to_date(:pEnd,'yyyy-mm-dd hh24:mi:ss'),分配时间=to_date(to_char(sysdate,'yyyy-mm-dd hh24:mi:ss'),'yyyy-mm-dd hh24:mi:ss'),分配人=:pAssignerName WHERE ID=" + pointPlan.PointIds[0];
                        nResult = OracleHelper.ExecuteNonQuery(OracleHelper.ConnectionStringLocalTransaction, CommandType.Text, temp6, assignParas());
                        if (nResult > 0)
                            nResult = 1;
                    }
                }
                else//创建巡检计划作业计划
                {
                    //创建巡检员巡检计划作业SQL拼接
                    //初步拼接SQL
                    string sqlPreTemp = "UPDATE " + tableName +
                                " SET 是否已分配=1,"
                       + "巡检员编号=" + pointPlan.CheckerID + ",巡检员名称=:pCheckerName,巡检单位=:pPatrolDept,"
                       + "计划编号=" + nPlanID + ","
                       + "计划开始时间=to_date(:pStart,'yyyy-mm-dd hh24:mi:ss'),计划结束时间=to_date(:pEnd,'yyyy-mm-dd hh24:mi:ss'),分配时间=to_date(to_char(sysdate,'yyyy-mm-dd hh24:mi:ss'),'yyyy-mm-dd hh24:mi:ss'),分配人=:pAssignerName,"
                       + "是否常规=" + (pointPlan.IsNormal ? 1 : 0) + ",是否启用=" + (pointPlan.IsUsed ? 1 : 0) + "";
                    // dispatchSingle appends 分配类型 (常规分配 for IsNormal, 临时分配 otherwise) and a WHERE
                    // on one ID to the shared SET text built above, and adds its count to nResult.
                    Action<int> dispatchSingle = id => {
                        StringBuilder sqlsb = new StringBuilder();
                        sqlsb.Append(sqlPreTemp + ",分配类型='" + (pointPlan.IsNormal ? "常规分配" : "临时分配") + "' WHERE ID=" + id);
                        //区域巡检计划作业SQl创建
                        string temp3 = sqlsb.ToString();
                        //执行SQL语句
                        nResult += OracleHelper.ExecuteNonQuery(OracleHelper.ConnectionStringLocalTransaction, CommandType.Text, temp3, assignParas());
                    };
                    // IsAll ignores PointIds and assigns every row with 是否已分配=0 in one statement;
                    // its count replaces nResult.
                    if (pointPlan.IsAll)
                    {
                        StringBuilder sqlsb = new StringBuilder();
                        sqlsb.Append(sqlPreTemp + ",分配类型='" + (pointPlan.IsNormal ? "常规分配" : "临时分配") + "' WHERE 是否已分配=0");
                        //区域巡检计划作业SQl创建
                        string temp3 = sqlsb.ToString();
                        //执行SQL语句
                        nResult = OracleHelper.ExecuteNonQuery(OracleHelper.ConnectionStringLocalTransaction, CommandType.Text, temp3, assignParas());
                    }
                    else
                    {
                        // Otherwise each listed ID is updated on its own, whether or not it was
                        // already assigned.
                        pointPlan.PointIds.ForEach(id => { dispatchSingle(id); });
                    }
                }
            }
            catch 
            {
                // -1 on any failure, after whatever statements already ran.
                nResult = -1;
            }
            return nResult;
        }
        /// <summary>
        /// 插入线路巡检工作数据项
        /// </summary>
        /// <param name="linePlan">巡检工作数据项的对象</param>
        /// <param name="LinePoints">巡检工作数据项中的巡检点列表集合</param>
        /// <returns></returns>
        public int InsertLinePlanRow(LinePlanRow linePlan, List<LinePoint> LinePoints)
        {
            int nResult = 0;
            string sql = "";
            int ID = 0;
            try
            {
                // A plan without points inserts nothing and returns 0.
                if (LinePoints.Count > 0)
                {
                    sql = "INSERT INTO " + linePlan.TableName + " (区域,计划录入人,计划录入时间,是否常规,是否启用,是否已分配,是否已获取,是否已到位,是否已反馈,是否已超时) VALUES (:pArea,:pAddMan,to_date(:pAddTime,'yyyy-mm-dd hh24:mi:ss')," + (linePlan.IsNormal ? 1 : 0) + "," + (linePlan.IsUsed ? 1 : 0) + ",0,0,0,0,0)";
                    // New plan rows start with all status flags at 0, and AddTime goes as text
                    // through the 'yyyy-mm-dd hh24:mi:ss' mask. Right after this insert the ID is
                    // read from seq_<TableName>.CURRVAL, which relies on the insert having drawn
                    // from that sequence in the same session.
                    OracleHelper.ExecuteNonQuery(OracleHelper.ConnectionStringLocalTransaction, CommandType.Text, sql,
                        new OracleParameter("pArea", ToDbValue(linePlan.Area)),
                        new OracleParameter("pAddMan", ToDbValue(linePlan.AddMan)),
                        new OracleParameter("pAddTime", ToDbValue(Convert.ToString(linePlan.AddTime))));
                    //读取计划编号
                    ID = Convert.ToInt32((OracleHelper.ExecuteScalar("SELECT seq_" + linePlan.TableName + ".CURRVAL FROM DUAL")).ToString());
                    //循环新建线路工作项中的巡检点
                    if (ID > 0)
                    {
                        sql = "";
                        LinePoints.ForEach(point =>
                        {
                            // Coordinates are stored as "X,Y" text, e.g. 12.5 and 30 give
                            // "12.5,30"; GetLinePoints splits on the comma, so the numbers must
                            // not render with a comma as decimal separator.
                            string temp5 = point.CoordernateX + "," + point.CoordernateY;
                            // The plan ID and coordinate text are inlined; table name, position,
                            // remark and the start and end times are bound.
                            sql = "INSERT INTO LINEPOINTS (计划表名,计划ID,区域,位置,备注,开始时间,结束时间,是否已到位,是否已超时) VALUES (:pTableName," + ID + ",'" + temp5 + "',:pPosition,:pRemark,:pStartTime,:pEndTime,0,0)";
                            nResult += OracleHelper.ExecuteNonQuery(OracleHelper.ConnectionStringLocalTransaction, CommandType.Text, sql,
                                new OracleParameter("pTableName", ToDbValue(linePlan.TableName)),
                                new OracleParameter("pPosition", ToDbValue(point.Position)),
                                new OracleParameter("pRemark", ToDbValue(point.Remark)),
                                new OracleParameter("pStartTime", ToDbValue(point.StartTime)),
                                new OracleParameter("pEndTime", ToDbValue(point.EndTime)));
                        });
                    }
                    else
                    {
                        nResult = 0;
                    }
                }
                else
                {
                    nResult = 0;
                }
            }
            catch 
            {
                // On failure the plan row is deleted by ID; if the failure came before the ID was
                // read, ID is still 0 and the DELETE targets ID=0. Points inserted before the
                // failure are not removed here.
                sql = "DELETE FROM " + linePlan.TableName + " WHERE ID=" + ID;
                OracleHelper.ExecuteNonQuery(OracleHelper.ConnectionStringLocalTransaction, CommandType.Text, sql, null);
                nResult = 0;
            }
            // Returns the summed point insert counts, not the count of the plan row insert.
            return nResult;
        }
        /// <summary>
        /// 获得计划表名为tableName的计划ID为lineID的巡检点列表集合
        /// </summary>
        /// <param name="tableName">巡检工作类型表名</param>
        /// <param name="lineID">巡检工作项ID</param>
        /// <returns></returns>
        public List<LinePoint> GetLinePoints(string tableName, int lineID)
        {
            List<LinePoint> list = new List<LinePoint>();
            try
            {
                // Points are matched by the bound table name and the concatenated plan ID.
                string sql = "SELECT * FROM LINEPOINTS WHERE 计划表名=:pTableName AND 计划ID=" + lineID;
                DataSet ds = OracleHelper.ExecuteDataSet(OracleHelper.ConnectionStringLocalTransaction, CommandType.Text, sql, new OracleParameter("pTableName", ToDbValue(tableName)));
                if (ds != null && ds.Tables.Count > 0 && ds.Tables[0].Rows.Count > 0)
                {
                    LinePoint point;
                    foreach (DataRow row in ds.Tables[0].Rows)
                    {
                        point = new LinePoint();
                        point.ID = row["ID"] is DBNull ? 0 : Convert.ToInt32(row["ID"]);
                        point.PlanTypeName = row["计划表名"] is DBNull ? "" : Convert.ToString(row["计划表名"]);
                        point.PlanID = row["计划ID"] is DBNull ? 0 : Convert.ToInt32(row["计划ID"]);
                        // The "X,Y" text is split on the comma; a value without a comma throws and
                        // the whole list becomes null.
                        point.CoordernateX = (row["区域"] is DBNull ? 0 : Convert.ToDouble(row["区域"].ToString().Split(',')[0]));
                        point.CoordernateY = (row["区域"] is DBNull ? 0 : Convert.ToDouble(row["区域"].ToString().Split(',')[1]));
                        point.Position = row["位置"] is DBNull ? "" : Convert.ToString(row["位置"]);
                        point.Remark = row["备注"] is DBNull ? "" : Convert.ToString(row["备注"]);
                        // Start and end times come back as text, the form InsertLinePlanRow bound
                        // them in.
                        point.StartTime = row["开始时间"] is DBNull ? "" : Convert.ToString(row["开始时间"]);
                        point.EndTime = row["结束时间"] is DBNull ? "" : Convert.ToString(row["结束时间"]);
                        point.IsArrived = row["是否已到位"] is DBNull ? false : Convert.ToBoolean(row["是否已到位"]);
                        point.ArriveTime = row["到位时间"] is DBNull ? (DateTime?)null : Convert.ToDateTime(row["到位时间"]);
                        point.IsOverTime = row["是否已超时"] is DBNull ? false : Convert.ToBoolean(row["是否已超时"]);
                        list.Add(point);
                    }
                }
            }
            catch 
            { 
                list = null;
            }
            return list;
        }
        /// <summary>
        /// 获取巡检工作项关联的事件列表
        /// </summary>
        /// <param name="tableName">巡检工作类型表名</param>
        /// <param name="planItemID">巡检工作项ID</param>
        /// <returns></returns>
        public List<EventLink> GetCaseLinks(string tableName, int planItemID)
        {
            List<EventLink> list = new List<EventLink>();
            try
            {
                // The inner join drops links whose event has no EVENTINFO row; HAPPENTIME is
                // exposed as 上报时间 and orders the links newest first.
                string sql = "SELECT A.*,B.HAPPENTIME AS 上报时间 FROM EVENTLINK A JOIN EVENTINFO B ON A.事件编号=B.CASENO WHERE 计划表名=:pTableName AND 计划ID=" + planItemID + " ORDER BY 上报时间 DESC";
                DataSet ds = OracleHelper.ExecuteDataSet(OracleHelper.ConnectionStringLocalTransaction, CommandType.Text, sql, new OracleParameter("pTableName", ToDbValue(tableName)));
                if (ds != null && ds.Tables.Count > 0 && ds.Tables[0].Rows.Count > 0)
                {
                    EventLink link;
                    foreach (DataRow row in ds.Tables[0].Rows)
                    {
                        link = new EventLink();
                        link.ID = row["ID"] is DBNull ? 0 : Convert.ToInt32(row["ID"]);
                        link.PlanItemID = row["计划ID"] is DBNull ? 0 : Convert.ToInt32(row["计划ID"]);
                        link.TableName = row["计划表名"] is DBNull ? "" : Convert.ToString(row["计划表名"]);
                        link.CaseNo = row["事件编号"] is DBNull ? "" : Convert.ToString(row["事件编号"]);
                        link.ReportTime = row["上报时间"] is DBNull ? (DateTime?)null : Convert.ToDateTime(row["上报时间"]);
                        link.LinkWord = row["关联字段"] is DBNull ? "" : Convert.ToString(row["关联字段"]);
                        link.LinkValue = row["字段值"] is DBNull ? "" : Convert.ToString(row["字段值"]);
                        link.GUID = row["GUID"] is DBNull ? "" : Convert.ToString(row["GUID"]);
                        list.Add(link);
                    }
                }
            }
            catch
            {
                list = null;
            }
            return list;
        }
        /// <summary>
        /// 获取巡检工作类型的所有事件关联字段
        /// </summary>
        /// <param name="tableName">巡检工作类型表名</param>
        /// <returns></returns>
        public List<EventLinkWord> GetAllEventLinkWords(string tableName)
        {
            List<EventLinkWord> list = new List<EventLinkWord>();
            try
            {
                OracleParameter[] paras ={
                                             new OracleParameter("TABLENAME",OracleType.VarChar,50),
                                             new OracleParameter("CUR_OUT", OracleType.Cursor)
                                         };
                paras[0].Value = tableName;
                paras[1].Direction = ParameterDirection.Output;
                // PK9_GetAllEventLinkWords returns the rows through CUR_OUT.
                DataSet ds = OracleHelper.ExecuteDataSet(OracleHelper.ConnectionStringLocalTransaction, CommandType.StoredProcedure, "PK9_GetAllEventLinkWords", paras);
                if (ds != null && ds.Tables.Count > 0 && ds.Tables[0].Rows.Count > 0)
                {
                    EventLinkWord word;
                    foreach (DataRow row in ds.Tables[0].Rows)
                    {
                        word = new EventLinkWord();
                        word.ID = row["ID"] is DBNull ? 0 : Convert.ToInt32(row["ID"]);
                        // The table name comes from the argument, not from the row.
                        word.TableName = tableName;
                        word.Word = row["关联字段"] is DBNull ? "" : Convert.ToString(row["关联字段"]);
                        list.Add(word);
                    }
                }
            }
            catch
            {
                list = null;
            }
            return list;
        }
        /// <summary>
        /// 获取点巡检工作项的事件关联信息，格式为 字段:值;
        /// </summary>
        /// <param name="tableName">巡检工作类型表名</param>
        /// <param name="planItemID">巡检工作项ID</param>
        /// <returns></returns>
        public string GetPointPlanEventLinkInfos(string tableName, int planItemID)
        {
            string strResult = "";
            try
            {
                // A null result from GetAllEventLinkWords makes ForEach throw, and the method
                // returns "".
                List<EventLinkWord> linkWords = GetAllEventLinkWords(tableName);
                string sql = "SELECT * FROM " + tableName + " WHERE ID=" + planItemID;
                DataSet ds = OracleHelper.ExecuteDataSet(OracleHelper.ConnectionStringLocalTransaction, CommandType.Text, sql, null);
                if (ds != null && ds.Tables.Count > 0 && ds.Tables[0].Rows.Count > 0)
                {
                    linkWords.ForEach(linkword =>
                    {
                        foreach (DataRow row in ds.Tables[0].Rows)
                        {
                            // Builds "word:value;" pairs: words A and B with values 1 and NULL
                            // give "A:1;B:;". A link word that is not a column of the table throws
                            // and the result is "".
                            strResult += linkword.Word + ":" + (row[linkword.Word] is DBNull ? "" : Convert.ToString(row[linkword.Word])) + ";";
                        }
                    });
                }
            }
            catch
            {
                strResult = "";
            }
            return strResult;
        }
        /// <summary>
        /// 删除巡检工作类型，包括数据表、常规作业任务及存储过程
        /// </summary>
        /// <param name="tableName">巡检工作类型表名</param>
        /// <param name="conjunct">是否同时删除子类</param>
        /// <returns></returns>
        public bool DropPlanTypeByName(string tableName, bool conjunct)
        {
            bool bResult = false;
            int nResult = 0;
            try
            {
                // dropPlanType handles one type: PK9_DeleteTableByName for the table, removal of
                // every user_jobs entry whose what text is 'PK9_<name>_NormalTask;', then the
                // procedure drop, returning the summed counts.
                Func<string, int> dropPlanType = name =>
                {
                    int count = 0;
                    OracleParameter para = new OracleParameter("iTableName", OracleType.VarChar, 50);
                    para.Value = name;
                    count += OracleHelper.ExecuteNonQuery(OracleHelper.ConnectionStringLocalTransaction, CommandType.StoredProcedure, "PK9_DeleteTableByName", para);
                    string dropJob = @"begin
                                      for v in(select job from user_jobs where what 
                                       in( 
                                        'PK9_" + name + @"_NormalTask;'
                                            )
                                            ) loop
                                        dbms_job.remove(v.job);
                                      end loop;
                                      commit;
                                    end;";
                    count += OracleHelper.ExecuteNonQuery(OracleHelper.ConnectionStringLocalTransaction, CommandType.Text, dropJob.Replace("\r\n", " "), null);
                    // The procedure drop has its own empty catch because types created with
                    // children never got a procedure, so a failed drop here leaves the count and
                    // the caller unaffected.
                    try
                    {
                        string dropProc = "drop procedure pk9_" + name + "_NormalTask";
                        count += OracleHelper.ExecuteNonQuery(OracleHelper.ConnectionStringLocalTransaction, CommandType.Text, dropProc, null);
                    }
                    catch
                    {
                    }
                    return count;
                };
                nResult = dropPlanType(tableName);
                // With conjunct, the direct children registered in PTMTTBL with this name as 父类表名
                // are dropped as well; their own children are not visited.
                if (conjunct)
                {
                    string sql = "SELECT 计划表名 FROM PTMTTBL WHERE 父类表名=:pTableName";
                    DataSet ds = OracleHelper.ExecuteDataSet(OracleHelper.ConnectionStringLocalTransaction, CommandType.Text, sql, new OracleParameter("pTableName", ToDbValue(tableName)));
                    if (ds != null && ds.Tables.Count > 0 && ds.Tables[0].Rows.Count > 0)
                    {
                        foreach (DataRow row in ds.Tables[0].Rows)
                        {
                            string childName = row["计划表名"] is DBNull ? "" : Convert.ToString(row["计划表名"]);
                            if (!string.IsNullOrEmpty(childName))
                                nResult += dropPlanType(childName);
                        }
                    }
                }
                // true when any step reported a positive count.
                bResult = nResult > 0;
            }
            catch
            {
                bResult = false;
            }
            return bResult;
        }
        /// <summary>
        /// 增加或删除事件描述
        /// </summary>
        /// <param name="flowNameCode">流程及描述</param>
        /// <param name="operCode">add、delete</param>
        /// <returns></returns>
        public int ModifyFlowDescription(FlowNameCode flowNameCode, string operCode)
        {
            try
            {
                string sql = "";
                // "add" inserts the description for FlowID; "delete" removes every EVENTWORDS row
                // with that text, whatever its flowid. Any other operCode leaves sql empty, and
                // the result then depends on what the helper does with empty text, 0 if it throws.
                if (operCode == "add")
                {
                    sql = "INSERT INTO EVENTWORDS (flowid,worddetail) VALUES (" + flowNameCode.FlowID + ",:pDescription)";
                }
                if (operCode == "delete")
                {
                    sql = "DELETE FROM EVENTWORDS WHERE worddetail=:pDescription";
                }
                int nResult = OracleHelper.ExecuteNonQuery(OracleHelper.ConnectionStringLocalTransaction, CommandType.Text, sql, new OracleParameter("pDescription", ToDbValue(flowNameCode.Description)));
                return nResult;
            }
            catch
            {
                return 0;
            }
        }
        /// <summary>
        /// 创建区域巡检计划
        /// </summary>
        /// <param name="area">巡检区域</param>
        /// <returns></returns>
        public int CreateAreaPlan(PatrolArea area)
        {
            int nResult = 0;
            try
            {
                // Original area and boundary are bound as CLOBs and the grid as a BLOB, so large
                // values go through LOB parameters; the other three are sized VarChars.
                OracleParameter[] paras ={
                                             new OracleParameter("iAreaName", OracleType.VarChar, 50),
                                             new OracleParameter("iOriginalArea", OracleType.Clob),
                                             new OracleParameter("iCircumRectangle", OracleType.VarChar, 100),
                                             new OracleParameter("iAreaGrid", OracleType.Blob),
                                             new OracleParameter("iAreaBoundary", OracleType.Clob),
                                             new OracleParameter("iRemark", OracleType.VarChar, 500)
                                         };
                paras[0].Value = area.AreaName;
                paras[1].Value = area.OriginalArea;
                paras[2].Value = area.CircumRectangle;
                paras[3].Value = area.AreaGrid;
                paras[4].Value = area.AreaBoundary;
                paras[5].Value = area.Remark;
                nResult = OracleHelper.ExecuteNonQuery(OracleHelper.ConnectionStringLocalTransaction, CommandType.StoredProcedure, "PK9_CreateAreaPlan", paras);
                return nResult;
            }
            catch
            {
                return -1;
            }
        }
        /// <summary>
        /// 获取区域巡检计划列表
        /// </summary>
        /// <returns></returns>
        public List<PatrolArea> GetAreaPlanList()
        {
            List<PatrolArea> list = new List<PatrolArea>();
            try
            {
                // 区域格网 and 外接矩形 are not selected, so AreaGrid and CircumRectangle stay at their
                // defaults in the returned objects.
                string sql = "SELECT ID,区域名称,区域边界,原始区域,巡检员编号,巡检员名称,巡检单位,计划编号,计划开始时间,计划结束时间,备注,是否已分配,分配时间,分配人,分配类型,是否已获取,获取时间,是否已到位,到位时间,计划录入人,计划录入时间 FROM 区域巡检";
                DataSet ds = OracleHelper.ExecuteDataSet(OracleHelper.ConnectionStringLocalTransaction, CommandType.Text, sql, null);
                if (ds != null && ds.Tables.Count > 0 && ds.Tables[0].Rows.Count > 0)
                {
                    PatrolArea area;
                    foreach (DataRow row in ds.Tables[0].Rows)
                    {
                        area = new PatrolArea();
                        area.ID = row["ID"] is DBNull ? 0 : Convert.ToInt32(row["ID"]);
                        area.AreaName = row["区域名称"] is DBNull ? "" : Convert.ToString(row["区域名称"]);
                        area.OriginalArea = row["原始区域"] is DBNull ? "" : Convert.ToString(row["原始区域"]);
                        area.AreaBoundary = row["区域边界"] is DBNull ? "" : Convert.ToString(row["区域边界"]);
                        area.PatrolManID = row["巡检员编号"] is DBNull ? 0 : Convert.ToInt32(row["巡检员编号"]);
                        area.PatrolManName = row["巡检员名称"] is DBNull ? "" : Convert.ToString(row["巡检员名称"]);
                        area.PatrolDept = row["巡检单位"] is DBNull ? "" : Convert.ToString(row["巡检单位"]);
                        area.NPlanID = row["计划编号"] is DBNull ? 0 : Convert.ToInt32(row["计划编号"]);
                        area.PlanStartTime = row["计划开始时间"] is DBNull ? (DateTime?)null : Convert.ToDateTime(row["计划开始时间"]);
                        area.PlanEndTime = row["计划结束时间"] is DBNull ? (DateTime?)null : Convert.ToDateTime(row["计划结束时间"]);
                        area.Remark = row["备注"] is DBNull ? "" : Convert.ToString(row["备注"]);
                        area.BIsAssigned = row["是否已分配"] is DBNull ? false : Convert.ToBoolean(row["是否已分配"]);
                        area.DtmAssignTime = row["分配时间"] is DBNull ? (DateTime?)null : Convert.ToDateTime(row["分配时间"]);
                        area.StrAssignMan = row["分配人"] is DBNull ? "" : Convert.ToString(row["分配人"]);
                        area.StrAssignType = row["分配类型"] is DBNull ? "" : Convert.ToString(row["分配类型"]);
                        area.BIsGeted = row["是否已获取"] is DBNull ? false : Convert.ToBoolean(row["是否已获取"]);
                        area.DtmGetTime = row["获取时间"] is DBNull ? (DateTime?)null : Convert.ToDateTime(row["获取时间"]);
                        area.BIsArrived = row["是否已到位"] is DBNull ? false : Convert.ToBoolean(row["是否已到位"]);
                        area.DtmArriveTime = row["到位时间"] is DBNull ? (DateTime?)null : Convert.ToDateTime(row["到位时间"]);
                        area.StrAddMan = row["计划录入人"] is DBNull ? "" : Convert.ToString(row["计划录入人"]);
                        area.DtmAddTime = row["计划录入时间"] is DBNull ? (DateTime?)null : Convert.ToDateTime(row["计划录入时间"]);
                        list.Add(area);
                    }
                }
                // An empty table returns an empty list here, not null; only a failure returns
                // null.
                return list;
            }
            catch
            {
                return null;
            }
        }
        /// <summary>
        /// 分配区域巡检计划
        /// </summary>
        /// <param name="areas">巡检区域集合</param>
        /// <returns></returns>
        public int AssignAreaPlan(List<PatrolArea> areas)
        {
            int nResult = 0;
            try
            {
                string sql = "";
                areas.ForEach(area =>
                {
                    // Nullable start and end times are concatenated in quotes in their .NET text
                    // form, so Oracle must convert that text with its session date format; a null
                    // time becomes ''.
                    sql = "UPDATE 区域巡检 SET 巡检员编号=" + area.PatrolManID + ",巡检员名称=:pName,巡检单位=:pDept,计划开始时间='" + area.PlanStartTime + "',计划结束时间='" + area.PlanEndTime + "' WHERE ID=" + area.ID;
                    // Each assignment replaces nResult, so the result is the count for the last
                    // area; an empty list returns 0.
                    nResult = OracleHelper.ExecuteNonQuery(OracleHelper.ConnectionStringLocalTransaction, CommandType.Text, sql,
                        new OracleParameter("pName", ToDbValue(area.PatrolManName)),
                        new OracleParameter("pDept", ToDbValue(area.PatrolDept)));
                });
                return nResult;
            }
            catch
            {
                return -1;
            }
        }
        /// <summary>
        /// 更新区域巡检计划
        /// </summary>
        /// <param name="area">巡检区域</param>
        /// <returns></returns>
        public int UpdateAreaPlan(PatrolArea area)
        {
            int nResult = 0;
            try
            {
                string sql = "UPDATE 区域巡检 SET 区域名称=:pAreaName,原始区域=:pOriginalArea,外接矩形=:pCircumRectangle,区域格网=:AreaGrid,区域边界=:pAreaBoundary WHERE ID=" + area.ID;
                // Grid, original area and boundary get explicit Blob and Clob parameters; the bind
                // name AreaGrid matches :AreaGrid in the text. The assignment columns are left
                // untouched.
                OracleParameter para = new OracleParameter("AreaGrid", OracleType.Blob);
                para.Value = ToDbValue(area.AreaGrid);
                OracleParameter originalArea = new OracleParameter("pOriginalArea", OracleType.Clob);
                originalArea.Value = ToDbValue(area.OriginalArea);
                OracleParameter areaBoundary = new OracleParameter("pAreaBoundary", OracleType.Clob);
                areaBoundary.Value = ToDbValue(area.AreaBoundary);
                nResult = OracleHelper.ExecuteNonQuery(OracleHelper.ConnectionStringLocalTransaction, CommandType.Text, sql,
                    new OracleParameter("pAreaName", ToDbValue(area.AreaName)),
                    originalArea,
                    new OracleParameter("pCircumRectangle", ToDbValue(area.CircumRectangle)),
                    para,
                    areaBoundary);
                return nResult;
            }
            catch
            {
                return -1;
            }
        }
        /// <summary>
        /// 删除区域巡检计划
        /// </summary>
        /// <param name="areaIDs">区域编号集合</param>
        /// <returns></returns>
        public int DeleteAreaPlan(List<int> areaIDs)
        {
            int nResult = 0;
            try
            {
                // One PK9_DeleteAreaPlan call per ID with counts summed; a failure midway returns
                // -1 after the earlier IDs were already processed.
                areaIDs.ForEach(areaID =>
                {
                    OracleParameter para = new OracleParameter("areaID", OracleType.Number);
                    para.Value = areaID;
                    nResult += OracleHelper.ExecuteNonQuery(OracleHelper.ConnectionStringLocalTransaction, CommandType.StoredProcedure, "PK9_DeleteAreaPlan", para);
                });
                return nResult;
            }
            catch
            {
                return -1;
            }
        }
        /// <summary>
        /// 获取巡检异常列表
        /// </summary>
        /// <param name="abType">0、未处理  1、已处理  2、全部</param>
        /// <param name="endTime">截止时间</param>
        /// <returns></returns>
        public List<PatrolAbnormity> GetAbnormities(string abType, DateTime endTime)
        {
            List<PatrolAbnormity> list = new List<PatrolAbnormity>();
            try
            {
                OracleParameter para = new OracleParameter("CUR_OUT", OracleType.Cursor);
                para.Direction = ParameterDirection.Output;
                // All abnormities are fetched and the filtering happens here rather than in the
                // procedure.
                DataSet ds = OracleHelper.ExecuteDataSet(OracleHelper.ConnectionStringLocalTransaction, CommandType.StoredProcedure, "PK9_GetPatrolAbnormities", para);
                if (ds != null && ds.Tables.Count > 0 && ds.Tables[0].Rows.Count > 0)
                {
                    PatrolAbnormity abnormity;
                    foreach (DataRow row in ds.Tables[0].Rows)
                    {
                        abnormity = new PatrolAbnormity();
                        abnormity.ID = row["patrolerrid"] is DBNull ? 0 : Convert.ToInt32(row["patrolerrid"]);
                        abnormity.PatrolManName = row["patrolmanname"] is DBNull ? "" : Convert.ToString(row["patrolmanname"]);
                        abnormity.PatrolDept = row["department"] is DBNull ? "" : Convert.ToString(row["department"]);
                        abnormity.ErrStartTime = row["errtimestart"] is DBNull ? (DateTime?)null : Convert.ToDateTime(row["errtimestart"]);
                        abnormity.ErrEndTime = row["errtimeend"] is DBNull ? (DateTime?)null : Convert.ToDateTime(row["errtimeend"]);
                        // Periods ending after endTime are skipped; periods without an end time
                        // are kept.
                        if (abnormity.ErrEndTime.HasValue && abnormity.ErrEndTime.Value > endTime)
                            continue;
                        abnormity.ErrDetail = row["checkerr_detail"] is DBNull ? "" : Convert.ToString(row["checkerr_detail"]);
                        abnormity.ErrReason = row["reason"] is DBNull ? "" : Convert.ToString(row["reason"]);
                        abnormity.IsExist = row["isexist"] is DBNull ? false : Convert.ToBoolean(row["isexist"]);
                        // abType "0" keeps isexist 0, "1" keeps isexist 1, "2" keeps all, and any
                        // other value keeps none; with abType "1" a row whose isexist is 1 is
                        // added once.
                        int isExist = row["isexist"] is DBNull ? 0 : Convert.ToInt16(row["isexist"]);
                        if (abType == "0" && isExist == 0)
                            list.Add(abnormity);
                        if (abType == "1" && isExist == 1)
                            list.Add(abnormity);
                        if (abType == "2")
                            list.Add(abnormity);
                    }
                }
                return list;
            }
            catch
            {
                return null;
            }
        }
        /// <summary>
        /// 删除巡检异常
        /// </summary>
        /// <param name="abID">异常编号</param>
        /// <returns></returns>
        public int DeleteAbnormity(int abID)
        {
            int nResult = 0;
            try
            {
                OracleParameter para = new OracleParameter("patrolerrid", OracleType.Number);
                para.Value = abID;
                // The only parameter is the abnormity ID; the result is the helper's count, -1 on
                // failure.
                nResult = OracleHelper.ExecuteNonQuery(OracleHelper.ConnectionStringLocalTransaction, CommandType.StoredProcedure, "PK9_DeleteAbnormity", para);
                return nResult;
            }
            catch
            {
                return -1;
            }
        }
        /// <summary>
        /// 处理巡检异常
        /// </summary>
        /// <param name="abnormity">巡检异常</param>
        /// <returns></returns>
        public int ManageAbnormity(PatrolAbnormity abnormity)
        {
            int nResult = 0;
            try
            {
                OracleParameter[] paras ={
                                             new OracleParameter("patrolerrid", OracleType.Number),
                                             new OracleParameter("reason", OracleType.VarChar, 100)
                                         };
                paras[0].Value = abnormity.ID;
                // The reason is bound with a declared size of 100 alongside the abnormity ID.
                paras[1].Value = abnormity.ErrReason;
                nResult = OracleHelper.ExecuteNonQuery(OracleHelper.ConnectionStringLocalTransaction, CommandType.StoredProcedure, "PK9_ManageAbnormity", paras);
                return nResult;
            }
            catch
            {
                return -1;
            }
        }
        /// <summary>
        /// 上报事件
        /// </summary>
        /// <returns></returns>
        public bool addEvent(string CASENO, string username, string roadname, string content, int userID, string position, string pipeID0, string tableName)
        {
            try
            {
                using (OracleConnection conn = new OracleConnection(OracleHelper.ConnectionStringLocalTransaction))
                {
                    // Opens its own connection and command instead of going through OracleHelper;
                    // the eight parameters are added in the procedure's order.
                    conn.Open();
                    OracleCommand cmd = new OracleCommand("PATROL_ADDEVENT", conn);
                    cmd.CommandType = CommandType.StoredProcedure;
                    OracleParameter caseNoPara = new OracleParameter("iCASENO", OracleType.VarChar, 50);
                    caseNoPara.Value = CASENO;
                    cmd.Parameters.Add(caseNoPara);
                    OracleParameter userNamePara = new OracleParameter("iUSERNAME", OracleType.VarChar, 20);
                    // CASENO, username and position are assigned directly, while road name,
                    // content, pipe ID and table name pass through ToDbValue, so only the latter
                    // turn null into DBNull.
                    userNamePara.Value = username;
                    cmd.Parameters.Add(userNamePara);
                    OracleParameter roadNamePara = new OracleParameter("iROADNAME", OracleType.VarChar, 50);
                    roadNamePara.Value = ToDbValue(roadname);
                    cmd.Parameters.Add(roadNamePara);
                    OracleParameter contentPara = new OracleParameter("iCONTENT", OracleType.VarChar, 250);
                    contentPara.Value = ToDbValue(content);
                    cmd.Parameters.Add(contentPara);
                    OracleParameter userIDPara = new OracleParameter("iUSERID", OracleType.Number);
                    userIDPara.Value = userID;
                    cmd.Parameters.Add(userIDPara);
                    OracleParameter positionPara = new OracleParameter("iPOSITION", OracleType.VarChar, 50);
                    positionPara.Value = position;
                    cmd.Parameters.Add(positionPara);
                    OracleParameter pipeIDPara = new OracleParameter("iPIPEID0", OracleType.VarChar, 50);
                    pipeIDPara.Value = ToDbValue(pipeID0);
                    cmd.Parameters.Add(pipeIDPara);
                    OracleParameter tableNamePara = new OracleParameter("iTABLENAME", OracleType.VarChar, 50);
                    tableNamePara.Value = ToDbValue(tableName);
                    cmd.Parameters.Add(tableNamePara);
                    int nResult = cmd.ExecuteNonQuery();
                    conn.Close();
                    // true when the reported count is positive; any exception gives false.
                    return nResult > 0;
                }
            }
            catch
            {
                return false;
            }
        }
        /// <summary>
        /// 更新事件的多媒体
        /// </summary>
        /// <param name="caseNo">事件编号</param>
        /// <param name="FirstPics">多媒体内容</param>
        /// <returns></returns>
        public bool updateEventMedia(string caseNo, byte[] FirstPics)
        {
            try
            {
                using (OracleConnection conn = new OracleConnection(OracleHelper.ConnectionStringLocalTransaction))
                {
                    conn.Open();
                    OracleCommand cmd = new OracleCommand("PATROL_UPDATEEVENTMEDIA", conn);
                    cmd.CommandType = CommandType.StoredProcedure;
                    OracleParameter caseNoPara = new OracleParameter("iCASENO", OracleType.VarChar, 50);
                    caseNoPara.Value = caseNo;
                    cmd.Parameters.Add(caseNoPara);
                    OracleParameter picsPara = new OracleParameter("iFIRSTPICS", OracleType.Blob);
                    // The whole byte array is bound as one BLOB parameter.
                    picsPara.Value = FirstPics;
                    cmd.Parameters.Add(picsPara);
                    int nResult = cmd.ExecuteNonQuery();
                    conn.Close();
                    return nResult > 0;
                }
            }
            catch
            {
                return false;
            }
        }
        /// <summary>
        /// 统计巡检员的巡检情况
        /// </summary>
        /// <param name="start">开始日期</param>
        /// <param name="end">结束日期</param>
        /// <returns></returns>
        public List<PatrolManStatistics> GetPatrolManStatistics(DateTime start, DateTime end)
        {
            try
            {
                // Only patrolmen with EXIST=1 are included.
                DataSet ds = OracleHelper.ExecuteDataSet("SELECT PATROLMANID,PATROLMANNAME FROM PATROLMEN WHERE EXIST=1");
                if (ds != null && ds.Tables.Count > 0 && ds.Tables[0].Rows.Count > 0)
                {
                    // ToTable copies the rows into a table that can take the six extra text
                    // columns.
                    DataTable table = ds.Tables[0].DefaultView.ToTable();
                    table.Columns.Add("NORMALPOINTCOUNT");
                    table.Columns.Add("UNNORMALPOINTCOUNT");
                    table.Columns.Add("REPORTEVENTCOUNT");
                    table.Columns.Add("ERRORCOUNT");
                    table.Columns.Add("TRACEDISTANCE");
                    table.Columns.Add("EQUIPMENTCOUNT");
                    // The range starts at start and ends one second before the day after end: an
                    // end at midnight becomes 23:59:59 of that day. Both are passed in their
                    // culture text form.
                    PatrolStat stat = new PatrolStat(start.ToString(), end.AddDays(1).AddSeconds(-1).ToString());
                    //统计 到位数/总到位点数/路径数
                    Func<DataTable, string> pointStat = statTable =>
                    {
                        if (statTable == null || statTable.Rows.Count == 0)
                            return "0/0/0";
                        int arrived = 0, total = 0, routes = 0;
                        foreach (DataRow statRow in statTable.Rows)
                        {
                            arrived += Convert.ToInt32(statRow["到位数"] is DBNull ? "0" : statRow["到位数"].ToString());
                            total += Convert.ToInt32(statRow["总到位点数"] is DBNull ? "0" : statRow["总到位点数"].ToString());
                            routes += Convert.ToInt32(statRow["路径数"] is DBNull ? "0" : statRow["路径数"].ToString());
                        }
                        return arrived + "/" + total + "/" + routes;
                    };
                    foreach (DataRow row in table.Rows)
                    {
                        // One PatrolStat object serves every row; Userid is set first and each
                        // statistic is read right after for that patrolman.
                        stat.Userid = row[0].ToString();
                        row["NORMALPOINTCOUNT"] = pointStat(stat.NormalPointStat);
                        row["UNNORMALPOINTCOUNT"] = pointStat(stat.UnNormalPointStat);
                        row["REPORTEVENTCOUNT"] = stat.ReportEvent;
                        row["ERRORCOUNT"] = stat.ErrDetail;
                        row["TRACEDISTANCE"] = stat.TraceDistance;
                        // The equipment count is the number of rows PatrolStat returns, or "0"
                        // when it returns null.
                        row["EQUIPMENTCOUNT"] = stat.EquipmentPatrolRecordStat == null ? "0" : stat.EquipmentPatrolRecordStat.Rows.Count.ToString();
                    }
                    List<PatrolManStatistics> list = new List<PatrolManStatistics>();
                    foreach (DataRow row in table.Rows)
                    {
                        PatrolManStatistics item = new PatrolManStatistics();
                        item.PATROLMANID = row["PATROLMANID"].ToString();
                        item.PATROLMANNAME = row["PATROLMANNAME"].ToString();
                        item.NORMALPOINTCOUNT = row["NORMALPOINTCOUNT"].ToString();
                        item.UNNORMALPOINTCOUNT = row["UNNORMALPOINTCOUNT"].ToString();
                        item.REPORTEVENTCOUNT = row["REPORTEVENTCOUNT"].ToString();
                        item.ERRORCOUNT = row["ERRORCOUNT"].ToString();
                        item.TRACEDISTANCE = row["TRACEDISTANCE"].ToString();
                        item.EQUIPMENTCOUNT = row["EQUIPMENTCOUNT"].ToString();
                        list.Add(item);
                    }
                    return list;
                }
            }
            catch
            {
            }
            // null when there are no active patrolmen or anything failed.
            return null;
        }
        /// <summary>
        /// 上报巡检员位置
        /// </summary>
        /// <param name="userID">巡检员编号</param>
        /// <param name="position">位置</param>
        /// <returns></returns>
        public int ReportPosition(int userID, string position)
        {
            int nResult = 0;
            try
            {
                using (OracleConnection conn = new OracleConnection(OracleHelper.ConnectionStringLocalTransaction))
                {
                    OracleParameter[] paras = {
                                             new OracleParameter("i_USERID", OracleType.Number),
                                             new OracleParameter("i_POSITION", OracleType.VarChar, 50)
                                            };
                    paras[0].Value = userID;
                    paras[1].Value = position;
                    // The position text is declared with size 50; the result is the helper's
                    // count, -1 on failure.
                    nResult = Convert.ToInt32(OracleHelper.ExecuteNonQuery(conn, CommandType.StoredProcedure, "PT_P_REPORTPOSITION", paras));
                    return nResult;
                }
            }
            catch
            {
                return -1;
            }
        }
        /// <summary>
        /// 更新手机状态
        /// </summary>
        /// <param name="userID">巡检员编号</param>
        /// <returns></returns>
        public int UpdatePhoneState(int userID)
        {
            int nResult = 0;
            try
            {
                using (OracleConnection conn = new OracleConnection(OracleHelper.ConnectionStringLocalTransaction))
                {
                    OracleParameter para = new OracleParameter("i_USERID", OracleType.Number);
                    para.Value = userID;
                    // Only the user ID is sent; the result is the helper's count, -1 on failure.
                    nResult = Convert.ToInt32(OracleHelper.ExecuteNonQuery(conn, CommandType.StoredProcedure, "PT_P_UPDATEPHONESTATE", new OracleParameter[] { para }));
                    return nResult;
                }
            }
            catch
            {
                return -1;
            }
        }
        /// <summary>
        /// 获取巡检员的短消息
        /// </summary>
        /// <param name="userID">巡检员编号</param>
        /// <returns></returns>
        public List<MessageMod> GetShortMsg(int userID)
        {
            List<MessageMod> list = new List<MessageMod>();
            try
            {
                OracleParameter[] paras = {
                                             new OracleParameter("i_USERID", OracleType.Number),
                                             new OracleParameter("CUR_OUT", OracleType.Cursor)
                                         };
                paras[0].Value = userID;
                paras[1].Direction = ParameterDirection.Output;
                DataSet ds = OracleHelper.ExecuteDataSet(OracleHelper.ConnectionStringLocalTransaction, CommandType.StoredProcedure, "PT_P_GETSHORTMSG", paras);
                if (ds == null || ds.Tables.Count < 1 || ds.Tables[0].Rows.Count < 1)
                {
                    return null;
                }
                foreach (DataRow row in ds.Tables[0].Rows)
                {
                    // Six columns by position: ints at 0, 3 and 5, times at 1 and 2, text at 4; a
                    // NULL in any converted int or time column makes the whole call return null.
                    MessageMod model = new MessageMod(Convert.ToInt32(row[0]), Convert.ToDateTime(row[1]), Convert.ToDateTime(row[2]), Convert.ToInt32(row[3]), Convert.ToString(row[4]), Convert.ToInt32(row[5]));
                    list.Add(model);
                }
                return list;
            }
            catch
            {
                return null;
            }
        }
        /// <summary>
        /// 添加巡检计划类型
        /// </summary>
        /// <param name="patrolPlanTypeMod">巡检计划类型</param>
        /// <returns></returns>
        public int AddPatrolPlanType(PatrolPlanTypeMod patrolPlanTypeMod)
        {
            int nResult = 0;
            try
            {
                using (OracleConnection conn = new OracleConnection(OracleHelper.ConnectionStringLocalTransaction))
                {
                    OracleParameter[] paras = {
                                             new OracleParameter("i_PPT_Name", OracleType.VarChar, 50),
                                             new OracleParameter("i_PPT_HasFdBkField", OracleType.Number)
                                            };
                    paras[0].Value = patrolPlanTypeMod.PatrolPlanTypeName;
                    paras[1].Value = patrolPlanTypeMod.HasFdBkField;
                    // The result is the scalar the procedure yields through ExecuteScalar, not a
                    // row count; a failure returns 0 rather than -1.
                    nResult = Convert.ToInt32(OracleHelper.ExecuteScalar(conn, CommandType.StoredProcedure, "PT_P_ADDPTPLTYPE", paras));
                    return nResult;
                }
            }
            catch
            {
                return nResult;
            }
        }
        /// <summary>
        /// 获取巡检计划类型列表
        /// </summary>
        /// <returns></returns>
        public List<PatrolPlanTypeMod> GetPatrolPlanType()
        {
            List<PatrolPlanTypeMod> list = new List<PatrolPlanTypeMod>();
            try
            {
                OracleParameter para = new OracleParameter("CUR_OUT", OracleType.Cursor);
                para.Direction = ParameterDirection.Output;
                DataSet ds = OracleHelper.ExecuteDataSet(OracleHelper.ConnectionStringLocalTransaction, CommandType.StoredProcedure, "PT_P_GETPTPLTYPE", para);
                if (ds == null || ds.Tables.Count < 1 || ds.Tables[0].Rows.Count < 1)
                {
                    return null;
                }
                foreach (DataRow row in ds.Tables[0].Rows)
                {
                    // Three columns by position: ID and flag as ints around the name text.
                    PatrolPlanTypeMod model = new PatrolPlanTypeMod(Convert.ToInt32(row[0]), row[1].ToString(), Convert.ToInt32(row[2]));
                    list.Add(model);
                }
                return list;
            }
            catch
            {
                return null;
            }
        }
        /// <summary>
        /// 添加巡检计划分类
        /// </summary>
        /// <returns></returns>
        public int AddPatrolPlanClass(int PatrolPlanTypeID, string PatrolPlanClassName, string FatherIDs, int Extendable)
        {
            int nResult = 0;
            try
            {
                using (OracleConnection conn = new OracleConnection(OracleHelper.ConnectionStringLocalTransaction))
                {
                    OracleParameter[] paras = {
                                             new OracleParameter("i_PPC_PPT_ID", OracleType.Number),
                                             new OracleParameter("i_PPC_Name", OracleType.VarChar, 50),
                                             new OracleParameter("i_PPC_FatherIds", OracleType.VarChar, 100),
                                             new OracleParameter("i_PPC_Extendable", OracleType.Number)
                                            };
                    paras[0].Value = PatrolPlanTypeID;
                    paras[1].Value = PatrolPlanClassName;
                    paras[2].Value = FatherIDs;
                    paras[3].Value = Extendable;
                    // Same scalar pattern as AddPatrolPlanType; FatherIDs is declared with size
                    // 100.
                    nResult = Convert.ToInt32(OracleHelper.ExecuteScalar(conn, CommandType.StoredProcedure, "PT_P_ADDPTPLCLASS", paras));
                    return nResult;
                }
            }
            catch
            {
                return nResult;
            }
        }
        /// <summary>
        /// 获取巡检计划分类列表
        /// </summary>
        /// <returns></returns>
        public List<PatrolPlanClassMod> GetPatrolPlanClass()
        {
            List<PatrolPlanClassMod> list = new List<PatrolPlanClassMod>();
            try
            {
                OracleParameter para = new OracleParameter("CUR_OUT", OracleType.Cursor);
                para.Direction = ParameterDirection.Output;
                DataSet ds = OracleHelper.ExecuteDataSet(OracleHelper.ConnectionStringLocalTransaction, CommandType.StoredProcedure, "PT_P_GETPTPLCLASS", para);
                if (ds == null || ds.Tables.Count < 1 || ds.Tables[0].Rows.Count < 1)
                {
                    return null;
                }
                foreach (DataRow row in ds.Tables[0].Rows)
                {
                    // Nine columns by position, ints at 0, 1 and 4 and a time at 5; a NULL there
                    // makes the call return null.
                    PatrolPlanClassMod model = new PatrolPlanClassMod(Convert.ToInt32(row[0]), Convert.ToInt32(row[1]), row[2].ToString(), row[3].ToString(), Convert.ToInt32(row[4]), Convert.ToDateTime(row[5]), row[6].ToString(), row[7].ToString(), row[8].ToString());
                    list.Add(model);
                }
                return list;
            }
            catch
            {
                return null;
            }
        }
        /// <summary>
        /// 设置巡检计划
        /// </summary>
        /// <returns></returns>
        public int SetPatrolPlan(string PlanTableName, int PlanClassID, int PatrolManID, string PlanCreator, DateTime PlanStartTime, DateTime PlanEndTime)
        {
            int nResult = 0;
            try
            {
                using (OracleConnection conn = new OracleConnection(OracleHelper.ConnectionStringLocalTransaction))
                {
                    OracleParameter[] paras = {
                                             new OracleParameter("i_TAB", OracleType.VarChar, 50),
                                             new OracleParameter("i_PPC_ID", OracleType.Number),
                                             new OracleParameter("i_PPl_PTMen_ID", OracleType.Number),
                                             new OracleParameter("i_PPl_Creator", OracleType.VarChar, 50),
                                             new OracleParameter("i_PPl_StartTime", OracleType.DateTime),
                                             new OracleParameter("i_PPl_EndTime", OracleType.DateTime)
                                            };
                    paras[0].Value = PlanTableName;
                    paras[1].Value = PlanClassID;
                    paras[2].Value = PatrolManID;
                    paras[3].Value = PlanCreator;
                    // Start and end are bound as DateTime values here, whereas AddPatrolPlan
                    // passes them as text.
                    paras[4].Value = PlanStartTime;
                    paras[5].Value = PlanEndTime;
                    nResult = Convert.ToInt32(OracleHelper.ExecuteScalar(conn, CommandType.StoredProcedure, "PT_P_SETPTPL", paras));
                    return nResult;
                }
            }
            catch
            {
                return nResult;
            }
        }
        /// <summary>
        /// 设置巡检计划反馈项
        /// </summary>
        /// <returns></returns>
        public int SetPatrolFeedBack(string PlanTableName, int PlanClassID, string PatrolFeedBackName, string FatherIDs, int Extendable, string ValueType, string DefaultValue)
        {
            int nResult = 0;
            try
            {
                using (OracleConnection conn = new OracleConnection(OracleHelper.ConnectionStringLocalTransaction))
                {
                    OracleParameter[] paras = {
                                             new OracleParameter("i_TAB", OracleType.VarChar, 50),
                                             new OracleParameter("i_PPC_ID", OracleType.Number),
                                             new OracleParameter("i_PFF_Name", OracleType.VarChar, 50),
                                             new OracleParameter("i_PPl_Creator", OracleType.VarChar, 50),
                                             new OracleParameter("i_PFF_FatherIds", OracleType.VarChar, 50),
                                             new OracleParameter("i_PFF_Extendable", OracleType.Number),
                                             new OracleParameter("i_PFF_ValueType", OracleType.VarChar, 20),
                                             new OracleParameter("i_PFF_DefaultValue", OracleType.VarChar, 50)
                                            };
                    paras[0].Value = PlanTableName;
                    paras[1].Value = PlanClassID;
                    paras[2].Value = PatrolFeedBackName;
                    // The creator slot is always sent as NULL; FatherIDs, fourth in the signature,
                    // goes to i_PFF_FatherIds in the fifth slot.
                    paras[3].Value = DBNull.Value;
                    paras[4].Value = FatherIDs;
                    paras[5].Value = Extendable;
                    paras[6].Value = ValueType;
                    paras[7].Value = DefaultValue;
                    nResult = Convert.ToInt32(OracleHelper.ExecuteScalar(conn, CommandType.StoredProcedure, "PT_P_SETPTPLFDBK", paras));
                    return nResult;
                }
            }
            catch
            {
                return nResult;
            }
        }
        /// <summary>
        /// 通过巡检计划分类名称获取巡检计划列表
        /// </summary>
        /// <param name="PPCName">巡检计划分类名称</param>
        /// <returns></returns>
        public List<PatrolPlanMod> GetPatrolPlan(string PPCName)
        {
            List<PatrolPlanMod> list = new List<PatrolPlanMod>();
            try
            {
                using (OracleConnection conn = new OracleConnection(OracleHelper.ConnectionStringLocalTransaction))
                {
                    OracleParameter[] paras = {
                                             new OracleParameter("i_PPC_Name", OracleType.VarChar, 50),
                                             new OracleParameter("CUR_OUT", OracleType.Cursor)
                                            };
                    paras[0].Value = PPCName;
                    paras[1].Direction = ParameterDirection.Output;
                    // The query uses the connection-string overload; each row needs ten non-NULL
                    // values in order, the last four of them times.
                    DataSet ds = OracleHelper.ExecuteDataSet(OracleHelper.ConnectionStringLocalTransaction, CommandType.StoredProcedure, "PT_P_GETPTPL", paras);
                    if (ds == null || ds.Tables.Count < 1 || ds.Tables[0].Rows.Count < 1)
                    {
                        return null;
                    }
                    foreach (DataRow row in ds.Tables[0].Rows)
                    {
                        PatrolPlanMod model = new PatrolPlanMod(Convert.ToInt32(row[0]), Convert.ToInt32(row[1]), Convert.ToInt32(row[2]), Convert.ToString(row[3]), Convert.ToInt32(row[4]), Convert.ToInt32(row[5]), Convert.ToDateTime(row[6]), Convert.ToDateTime(row[7]), Convert.ToDateTime(row[8]), Convert.ToDateTime(row[9]));
                        list.Add(model);
                    }
                }
                return list;
            }
            catch
            {
                return null;
            }
        }
        /// <summary>
        /// 添加巡检计划
        /// </summary>
        /// <returns></returns>
        public int AddPatrolPlan(int PpcID, int PPLPTMenID, string PPLCreator, string PPLStartTime, string PPLEndTime)
        {
            int nResult = 0;
            try
            {
                using (OracleConnection conn = new OracleConnection(OracleHelper.ConnectionStringLocalTransaction))
                {
                    OracleParameter[] paras = {
                                             new OracleParameter("i_PPC_ID", OracleType.Number),
                                             new OracleParameter("i_PPl_PTMen_ID", OracleType.Number),
                                             new OracleParameter("i_PPl_Creator", OracleType.VarChar, 50),
                                             new OracleParameter("i_PPl_StartTime", OracleType.VarChar, 50),
                                             new OracleParameter("i_PPl_EndTime", OracleType.VarChar, 50)
                                            };
                    paras[0].Value = PpcID;
                    paras[1].Value = PPLPTMenID;
                    paras[2].Value = PPLCreator;
                    // Times are passed as text in whatever format the caller supplies.
                    paras[3].Value = PPLStartTime;
                    paras[4].Value = PPLEndTime;
                    nResult = Convert.ToInt32(OracleHelper.ExecuteScalar(conn, CommandType.StoredProcedure, "PT_P_ADDPTPL", paras));
                    return nResult;
                }
            }
            catch
            {
                return nResult;
            }
        }
        /// <summary>
        /// 修改巡检计划
        /// </summary>
        /// <returns></returns>
        public int UpdatePatrolPlan(int PplID, int PpcID, int PplIfOpen, string PplStartTime, string PplEndTime)
        {
            int nResult = 0;
            try
            {
                using (OracleConnection conn = new OracleConnection(OracleHelper.ConnectionStringLocalTransaction))
                {
                    OracleParameter[] paras = {
                                             new OracleParameter("i_PPl_ID", OracleType.Number),
                                             new OracleParameter("i_PPC_ID", OracleType.Number),
                                             new OracleParameter("i_PPl_IfOpen", OracleType.Number),
                                             new OracleParameter("i_PPl_StartTime", OracleType.VarChar, 50),
                                             new OracleParameter("i_PPl_EndTime", OracleType.VarChar, 50)
                                            };
                    paras[0].Value = PplID;
                    paras[1].Value = PpcID;
                    paras[2].Value = PplIfOpen;
                    paras[3].Value = PplStartTime;
                    paras[4].Value = PplEndTime;
                    // Returns the procedure's scalar converted to int, or 0 when anything fails.
                    nResult = Convert.ToInt32(OracleHelper.ExecuteScalar(conn, CommandType.StoredProcedure, "PT_P_MODPTPL", paras));
                    return nResult;
                }
            }
            catch
            {
                return nResult;
            }
        }
        /// <summary>
        /// 分配巡检计划
        /// </summary>
        /// <returns></returns>
        public int AssignPatrolPlan(int PplID, int PpcID, int PplPTMenID)
        {
            int nResult = 0;
            try
            {
                using (OracleConnection conn = new OracleConnection(OracleHelper.ConnectionStringLocalTransaction))
                {
                    OracleParameter[] paras = {
                                             new OracleParameter("i_PPl_ID", OracleType.Number),
                                             new OracleParameter("i_PPC_ID", OracleType.Number),
                                             new OracleParameter("i_PPl_PTMen_ID", OracleType.Number)
                                            };
                    paras[0].Value = PplID;
                    paras[1].Value = PpcID;
                    paras[2].Value = PplPTMenID;
                    // Same scalar pattern, with plan, class and patrolman IDs as numbers.
                    nResult = Convert.ToInt32(OracleHelper.ExecuteScalar(conn, CommandType.StoredProcedure, "PT_P_ASSIGNPTPL", paras));
                    return nResult;
                }
            }
            catch
            {
                return nResult;
            }
        }
        /// <summary>
        /// 删除巡检计划
        /// </summary>
        /// <returns></returns>
        public int DelPatrolPlan(int PplID, int PpcID)
        {
            int nResult = 0;
            try
            {
                using (OracleConnection conn = new OracleConnection(OracleHelper.ConnectionStringLocalTransaction))
                {
                    OracleParameter[] paras = {
                                             new OracleParameter("i_PPl_ID", OracleType.Number),
                                             new OracleParameter("i_PPC_ID", OracleType.Number)
                                            };
                    paras[0].Value = PplID;
                    paras[1].Value = PpcID;
                    // Same scalar pattern; 0 on failure as well as whatever the procedure yields.
                    nResult = Convert.ToInt32(OracleHelper.ExecuteScalar(conn, CommandType.StoredProcedure, "PT_P_DELPTPL", paras));
                    return nResult;
                }
            }
            catch
            {
                return nResult;
            }
        }
        /// <summary>
        /// 添加巡检点计划
        /// </summary>
        /// <returns></returns>
        public int AddPatrolPointPlan(int PplID, int PpcID, PatrolPointMod patrolPoint)
        {
            int nResult = 0;
            try
            {
                using (OracleConnection conn = new OracleConnection(OracleHelper.ConnectionStringLocalTransaction))
                {
                    OracleParameter[] paras = {
                                             new OracleParameter("i_PPl_ID", OracleType.Number),
                                             new OracleParameter("i_PPC_ID", OracleType.Number),
                                             new OracleParameter("i_PPnt_PatrolCoordX", OracleType.Number),
                                             new OracleParameter("i_PPnt_PatrolCoordY", OracleType.Number),
                                             new OracleParameter("i_PPnt_PTMen_ID", OracleType.Number),
                                             new OracleParameter("i_PPnt_Creator", OracleType.Number),
                                             new OracleParameter("i_PPnt_StartTime", OracleType.DateTime),
                                             new OracleParameter("i_PPnt_EntTime", OracleType.DateTime),
                                             new OracleParameter("i_PPnt_Position", OracleType.VarChar, 256),
                                             new OracleParameter("i_PPnt_Department", OracleType.VarChar, 50),
                                             new OracleParameter("i_PPnt_Remark", OracleType.VarChar, 256),
                                             new OracleParameter("i_PPnt_PntType", OracleType.VarChar, 50),
                                             new OracleParameter("i_PPnt_PntNo", OracleType.VarChar, 50),
                                             new OracleParameter("i_PPnt_PipeRound", OracleType.Number),
                                             new OracleParameter("i_PPnt_PipeType", OracleType.VarChar, 50),
                                             new OracleParameter("i_PPnt_Deep", OracleType.Number)
                                            };
                    paras[0].Value = PplID;
                    paras[1].Value = PpcID;
                    paras[2].Value = patrolPoint.PPNT_PatrolCoordX;
                    paras[3].Value = patrolPoint.PPNT_PatrolCoordY;
                    paras[4].Value = patrolPoint.PPNT_PTMen_ID;
                    // PPNT_Creator is bound as a Number, and the end time two lines below goes to
                    // the parameter named i_PPnt_EntTime.
                    paras[5].Value = patrolPoint.PPNT_Creator;
                    paras[6].Value = patrolPoint.PPNT_StartTime;
                    paras[7].Value = patrolPoint.PPNT_EndTime;
                    paras[8].Value = patrolPoint.PPNT_Position;
                    paras[9].Value = patrolPoint.PPNT_Department;
                    paras[10].Value = patrolPoint.PPNT_Remark;
                    paras[11].Value = patrolPoint.PPNT_PntType;
                    paras[12].Value = patrolPoint.PPNT_PntNo;
                    paras[13].Value = patrolPoint.PPNT_PipeRound;
                    paras[14].Value = patrolPoint.PPNT_PipeType;
                    paras[15].Value = patrolPoint.PPNT_Deep;
                    nResult = Convert.ToInt32(OracleHelper.ExecuteScalar(conn, CommandType.StoredProcedure, "PT_P_ADDPTPLPNT", paras));
                    return nResult;
                }
            }
            catch
            {
                return nResult;
            }
        }
        /// <summary>
        /// 获取巡检点计划的反馈信息
        /// </summary>
        /// <param name="PpntID">巡检点编号</param>
        /// <param name="PpcID">巡检计划分类编号</param>
        /// <returns></returns>
        public PatrolPointFeedBack GetPatrolPointPlanFeedBack(int PpntID, int PpcID)
        {
            PatrolPointFeedBack feedBack = null;
            try
            {
                OracleParameter[] paras = {
                                             new OracleParameter("i_PPNT_ID", OracleType.Number),
                                             new OracleParameter("i_PPC_ID", OracleType.Number),
                                             new OracleParameter("cur_out1", OracleType.Cursor),
                                             new OracleParameter("cur_out2", OracleType.Cursor)
                                         };
                paras[0].Value = PpntID;
                paras[1].Value = PpcID;
                paras[2].Direction = ParameterDirection.Output;
                paras[3].Direction = ParameterDirection.Output;
                // A dedicated connection and OracleDataAdapter read both output cursors; Fill puts
                // cur_out1 into Tables[0] and cur_out2 into Tables[1].
                using (OracleConnection conn = new OracleConnection(OracleHelper.ConnectionStringLocalTransaction))
                {
                    conn.Open();
                    OracleCommand cmd = new OracleCommand("PT_P_GETPTPLFDBK", conn);
                    cmd.CommandType = CommandType.StoredProcedure;
                    foreach (OracleParameter para in paras)
                        cmd.Parameters.Add(para);
                    OracleDataAdapter adapter = new OracleDataAdapter(cmd);
                    DataSet ds = new DataSet();
                    adapter.Fill(ds);
                    // Only Tables.Count > 0 is checked before Tables[1] is used; if a single table
                    // comes back, the indexer throws and the catch returns null.
                    if (ds.Tables.Count > 0 && ds.Tables[0] != null && ds.Tables[0].Rows.Count > 0 && ds.Tables[1] != null && ds.Tables[1].Rows.Count > 0)
                    {
                        feedBack = new PatrolPointFeedBack();
                        // The fixed fields come from the first row of the second table.
                        feedBack.PF_ID = Convert.ToInt32(ds.Tables[1].Rows[0]["PF_ID"]);
                        feedBack.PF_PpcID = Convert.ToInt32(ds.Tables[1].Rows[0]["PF_PPC_ID"]);
                        feedBack.PF_PplID = Convert.ToInt32(ds.Tables[1].Rows[0]["PF_PPL_ID"]);
                        feedBack.PF_PpntID = Convert.ToInt32(ds.Tables[1].Rows[0]["PF_PPNT_ID"]);
                        feedBack.PF_BackTime = Convert.ToDateTime(ds.Tables[1].Rows[0]["PF_BACKTIME"]);
                        //字段名:字段值;
                        StringBuilder fields = new StringBuilder();
                        // Field names start at column 5 of the first table's first row and their
                        // values sit three columns further right in the second table, so the name
                        // in column 5 pairs with the value in column 8: "Depth" and 1.2 give
                        // "Depth:1.2;". The loop stops at the first empty name.
                        for (int i = 5; i < ds.Tables[0].Columns.Count && !string.IsNullOrEmpty(ds.Tables[0].Rows[0][i].ToString()); i++)
                        {
                            fields.Append(ds.Tables[0].Rows[0][i] + ":" + ds.Tables[1].Rows[0][i + 3] + ";");
                        }
                        feedBack.FieldCollection = fields.ToString();
                    }
                }
                return feedBack;
            }
            catch
            {
                // A failure after feedBack was created returns the partly filled object; a failure
                // before that returns null.
                return feedBack;
            }
        }

        /// <summary>
        /// 删除轨迹点
        /// </summary>
        /// <param name="patrolerID"></param>
        /// <param name="points"></param>
        /// <returns></returns>
        public bool CommitTraceDelete(int patrolerID, List<TracePoint> points)
        {
            return false;
        }

        /// <summary>
        /// 将空值转换为数据库空值
        /// </summary>
        /// <param name="value"></param>
        /// <returns></returns>
        private static object ToDbValue(object value)
        {
            // Null becomes DBNull.Value so the parameter is sent as a database NULL; every other
            // value passes through unchanged.
            return value ?? DBNull.Value;
        }
    }
}
