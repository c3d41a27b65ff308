/*
 * Stores and reads water-outage records and the areas they cover in SQL Server, and exports them
 * to an Excel report. Each public method takes a connection string and opens its own connection.
 * It builds SQL from fixed text plus optional filters, whose values travel as parameters made by
 * CreateParameter and BuildInList, and maps reader rows into WaterAreaBase, WaterInfoBase or user
 * objects. The outage insert and update first write the area through InsertWaterArea or
 * UpdateWaterArea and stop if that returns null, so those methods' null-on-failure results drive
 * the outage results. The class holds no fields, so calls share nothing but the database, and
 * caught exceptions become null, -1, an empty string or a result with IsSuccess false.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Peldavia.MapGISCitySvr.Lawer.Base;
using Peldavia.MapGISCitySvr.PipeApplication;
using System.Data.SqlClient;
using System.Reflection;
using System.IO;
using System.Data;

namespace Peldavia.MapGISCitySvr.Plug.ServiceManage
{
    /// <summary>
    /// Methods here work only through their arguments and the database, with no instance state to
    /// set up first, so any instance can serve any call in any order.
    /// </summary>
    public class PipeApplication : IPipeApplicationFactory, IServiceFactory, ICloneable
    {
        #region 参数辅助
        /// <summary>
        /// A null value is sent as an empty string, not as a database null. So a column written
        /// from a null argument stores empty text, and a filter built from one compares with empty
        /// text. The value is always a string, so each parameter goes as text and SQL Server
        /// converts it where a column has another type.
        /// </summary>
        private static SqlParameter CreateParameter(string name, string value)
        {
            return new SqlParameter(name, (object)value ?? string.Empty);
        }

        private static string BuildInList(string idList, string prefix, List<SqlParameter> parameters)
        {
            string[] ids = idList.Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries);
            List<string> names = new List<string>();
            for (int i = 0; i < ids.Length; i++)
            {
                string name = "@" + prefix + i;
                parameters.Add(CreateParameter(name, ids[i].Trim()));
                names.Add(name);
            }
            return string.Join(",", names);
        }
        #endregion

        #region 查询区域信息列表
        /// <summary>
        /// 根据区域ID查询区域信息，默认所有
        /// </summary>
        /// <returns>所有区域信息列表</returns>
        public List<WaterAreaBase> GetWaterArea(string ConnectionString, string IDList, string AreaType)
        {
            // Lists areas, optionally only those whose ID is in IDList and whose AREATYPE equals
            // AreaType; a blank argument drops that filter, so two blanks list every row. Rows are
            // read by column positions 0 to 4 of select *, so the table's column order must match
            // the order the WaterAreaBase constructor takes. If anything throws, the rows already
            // read are returned, which is an empty list when the failure comes before the first
            // read.
            List<WaterAreaBase> returnList = new List<WaterAreaBase>();
            try
            {
                SqlConnection sqlConn = new SqlConnection(ConnectionString);
                sqlConn.Open();
                List<SqlParameter> parameters = new List<SqlParameter>();
                // "where 1=1" lets each optional filter be appended as " and ..." however many
                // filters come before it.
                string sqlStr = "select * from CUTOFFWATER_AREA where 1=1 ";
                if (!string.IsNullOrWhiteSpace(IDList))
                {
                    sqlStr += " and ID in (" + BuildInList(IDList, "ID", parameters) + ")";
                }
                if (!string.IsNullOrWhiteSpace(AreaType))
                {
                    sqlStr += " and AREATYPE=@AreaType";
                    parameters.Add(CreateParameter("@AreaType", AreaType));
                }
                SqlCommand command = new SqlCommand(sqlStr, sqlConn);
                command.Parameters.AddRange(parameters.ToArray());
                SqlDataReader sqlDR = command.ExecuteReader();
                while (sqlDR.Read())
                {
                    returnList.Add(new WaterAreaBase(sqlDR[0].ToString(), sqlDR[1].ToString(), sqlDR[2].ToString(), sqlDR[3].ToString(), sqlDR[4].ToString()));
                }
                sqlDR.Close();
                sqlDR.Dispose();
                command.Dispose();
                sqlConn.Close();
                sqlConn.Dispose();
            }
            catch (Exception)
            {
                return returnList;
            }
            return returnList;
        }
        #endregion

        #region 插入区域信息
        /// <summary>
        /// 新建区域信息
        /// </summary>
        public WaterAreaBase InsertWaterArea(string ConnectionString, string AreaName, string AreaRange, string AreaType)
        {
            // New areas are stored with ISEXIT 1, the flag DeleteWaterArea clears. Null is
            // returned when the insert affects no row, when the read-back finds no row, or on any
            // exception, and InsertWaterInfo treats null as failure.
            WaterAreaBase returnInfo = null;
            try
            {
                SqlConnection sqlConn = new SqlConnection(ConnectionString);
                sqlConn.Open();
                string sqlStr = "insert into CUTOFFWATER_AREA(AREANAME,AREARANGE,ISEXIT,AREATYPE) values(@AreaName,@AreaRange,1,@AreaType)";
                SqlCommand command = new SqlCommand(sqlStr, sqlConn);
                command.Parameters.Add(CreateParameter("@AreaName", AreaName));
                command.Parameters.Add(CreateParameter("@AreaRange", AreaRange));
                command.Parameters.Add(CreateParameter("@AreaType", AreaType));
                int count = command.ExecuteNonQuery();
                command.Dispose();
                // This early return skips the close at the end of the try, so the connection is
                // closed here.
                if (count <= 0)
                {
                    sqlConn.Close();
                    sqlConn.Dispose();
                    return null;
                }
                // The row of the identity this connection's insert generated is read back as the
                // one just inserted.
                sqlStr = "select * from CUTOFFWATER_AREA where ID=@@IDENTITY";
                command = new SqlCommand(sqlStr, sqlConn);
                SqlDataReader sqlDR = command.ExecuteReader();
                // With no row read, returnInfo stays null; if more than one row came back, the
                // last one read would win.
                while (sqlDR.Read())
                {
                    returnInfo = new WaterAreaBase(sqlDR[0].ToString(), sqlDR[1].ToString(), sqlDR[2].ToString(), sqlDR[3].ToString(), sqlDR[4].ToString());
                }
                sqlDR.Close();
                sqlDR.Dispose();
                command.Dispose();
                sqlConn.Close();
                sqlConn.Dispose();
            }
            catch (Exception)
            {
                return null;
            }
            return returnInfo;
        }
        #endregion

        #region 更新区域信息
        /// <summary>
        /// 更新区域信息
        /// </summary>
        /// <param name="AreaID">区域唯一ID</param>
        /// <param name="AreaRange">区域范围</param>
        /// <param name="AreaName">区域名称</param>
        /// <returns>区域信息</returns>
        public WaterAreaBase UpdateWaterArea(string ConnectionString, string AreaID, string AreaRange, string AreaName, string AreaType)
        {
            // AREARANGE is always written, so a blank range replaces the stored one (null becomes
            // empty text), while AREANAME and AREATYPE change only for non-blank arguments. An ID
            // that matches no row gives a count of 0 and a null result, which UpdateWaterInfo
            // reads as failure. Otherwise the updated row is reread by the same ID on the same
            // connection.
            WaterAreaBase returnInfo = null;
            try
            {
                SqlConnection sqlConn = new SqlConnection(ConnectionString);
                sqlConn.Open();
                List<SqlParameter> parameters = new List<SqlParameter>();
                string sqlStr = "update CUTOFFWATER_AREA set AREARANGE=@AreaRange";
                parameters.Add(CreateParameter("@AreaRange", AreaRange));
                if (!string.IsNullOrWhiteSpace(AreaName))
                {
                    sqlStr += ",AREANAME=@AreaName";
                    parameters.Add(CreateParameter("@AreaName", AreaName));
                }
                if (!string.IsNullOrWhiteSpace(AreaType))
                {
                    sqlStr += ",AREATYPE=@AreaType";
                    parameters.Add(CreateParameter("@AreaType", AreaType));
                }
                sqlStr += " where ID=@AreaID";
                parameters.Add(CreateParameter("@AreaID", AreaID));
                SqlCommand command = new SqlCommand(sqlStr, sqlConn);
                command.Parameters.AddRange(parameters.ToArray());
                int count = command.ExecuteNonQuery();
                command.Dispose();
                if (count <= 0)
                {
                    sqlConn.Close();
                    sqlConn.Dispose();
                    return null;
                }
                sqlStr = "select * from CUTOFFWATER_AREA where ID=@AreaID";
                command = new SqlCommand(sqlStr, sqlConn);
                // A new parameter object is made for the second command, because a SqlParameter
                // already in one command's collection cannot be added to another's.
                command.Parameters.Add(CreateParameter("@AreaID", AreaID));
                SqlDataReader sqlDR = command.ExecuteReader();
                while (sqlDR.Read())
                {
                    returnInfo = new WaterAreaBase(sqlDR[0].ToString(), sqlDR[1].ToString(), sqlDR[2].ToString(), sqlDR[3].ToString(), sqlDR[4].ToString());
                }
                sqlDR.Close();
                sqlDR.Dispose();
                command.Dispose();
                sqlConn.Close();
                sqlConn.Dispose();
            }
            catch (Exception)
            {
                return null;
            }
            return returnInfo;
        }
        #endregion

        #region 删除区域
        /// <summary>
        /// 删除区域信息,逻辑删除
        /// </summary>
        public int DeleteWaterArea(string ConnectionString, string AreaID)
        {
            // Marks the area as gone by setting ISEXIT to 0 and returns the rows changed: 1 for a
            // matched ID, 0 for none, -1 on an exception. The row stays in the table, and
            // GetWaterArea applies no ISEXIT filter, so it is still listed there.
            int count = -1;
            try
            {
                SqlConnection sqlConn = new SqlConnection(ConnectionString);
                sqlConn.Open();
                string sqlStr = "update CUTOFFWATER_AREA set ISEXIT=0 where ID=@AreaID";
                SqlCommand command = new SqlCommand(sqlStr, sqlConn);
                command.Parameters.Add(CreateParameter("@AreaID", AreaID));
                count = command.ExecuteNonQuery();
                command.Dispose();
                sqlConn.Close();
                sqlConn.Dispose();
            }
            catch (Exception)
            {
                return -1;
            }
            return count;
        }
        #endregion

        #region 获取停水信息
        /// <summary>
        /// 获取停水信息
        /// </summary>
        public GetWaterInfoResult GetWaterInfo(string ConnectionString, string IDList, string StartSTime, string StartETime, string EndSTime, string EndETime, bool IsOnlyCur)
        {
            // Lists outages joined with their area and submitter; the inner joins drop an outage
            // whose area or submitter row is absent. StartSTime and StartETime bound the planned
            // start 预计停水时间, and EndSTime and EndETime bound the repair finish 维修完成时间. Each bound
            // applies only when non-blank, is inclusive, and compares after SQL Server converts
            // the text. IsOnlyCur keeps outages whose finish time is later than the server's
            // current time, and the latest finish time comes first.
            GetWaterInfoResult returnInfo = new GetWaterInfoResult();
            try
            {
                SqlConnection sqlConn = new SqlConnection(ConnectionString);
                sqlConn.Open();
                List<SqlParameter> parameters = new List<SqlParameter>();
                // t1.* supplies the only column named ID, since the area's ID is not selected, so
                // sqlDR["ID"] below reads the outage ID.
                string sqlStr = "select t1.*,t2.AREANAME,t2.AREARANGE,t2.AREATYPE,t3.名称 from CUTOFFWATER_INFO t1,CUTOFFWATER_AREA t2,FLOW_USERS t3 where t1.停水区域ID=t2.ID and t3.用户ID=t1.停水提交人ID";
                if (!string.IsNullOrWhiteSpace(IDList))
                {
                    sqlStr += " and t1.ID in (" + BuildInList(IDList, "ID", parameters) + ")";
                }
                if (!string.IsNullOrWhiteSpace(StartSTime))
                {
                    sqlStr += " and 预计停水时间>=@StartSTime";
                    parameters.Add(CreateParameter("@StartSTime", StartSTime));
                }
                if (!string.IsNullOrWhiteSpace(StartETime))
                {
                    sqlStr += " and 预计停水时间<=@StartETime";
                    parameters.Add(CreateParameter("@StartETime", StartETime));
                }
                if (!string.IsNullOrWhiteSpace(EndSTime))
                {
                    sqlStr += " and 维修完成时间>=@EndSTime";
                    parameters.Add(CreateParameter("@EndSTime", EndSTime));
                }
                if (!string.IsNullOrWhiteSpace(EndETime))
                {
                    sqlStr += " and 维修完成时间<=@EndETime";
                    parameters.Add(CreateParameter("@EndETime", EndETime));
                }
                if (IsOnlyCur)
                {
                    sqlStr += " and 维修完成时间>getdate()";
                }
                sqlStr += " order by 维修完成时间 desc";
                SqlCommand command = new SqlCommand(sqlStr, sqlConn);
                command.Parameters.AddRange(parameters.ToArray());
                SqlDataReader sqlDR = command.ExecuteReader();
                while (sqlDR.Read())
                {
                    WaterInfoBase info = new WaterInfoBase();
                    info.AreaID = sqlDR["停水区域ID"].ToString();
                    info.SubmiterID = sqlDR["停水提交人ID"].ToString();
                    info.SubmitTime = sqlDR["提交时间"].ToString();
                    info.TimeLength = sqlDR["停水时长"].ToString();
                    info.PlanStartTime = sqlDR["预计停水时间"].ToString();
                    info.Comments = sqlDR["停水备注"].ToString();
                    info.Maintainer = sqlDR["现场维修人员"].ToString();
                    info.EndTime = sqlDR["维修完成时间"].ToString();
                    info.PlanEndTime = sqlDR["预计完成时间"].ToString();
                    info.AreaName = sqlDR["AREANAME"].ToString();
                    info.AreaRange = sqlDR["AREARANGE"].ToString();
                    info.AreaType = sqlDR["AREATYPE"].ToString();
                    info.ID = sqlDR["ID"].ToString();
                    info.SubmiterName = sqlDR["名称"].ToString();
                    returnInfo.waterInfos.Add(info);
                }
                sqlDR.Close();
                sqlDR.Dispose();
                command.Dispose();
                sqlConn.Close();
                sqlConn.Dispose();
                // Zero matching rows still count as success, with an empty list.
                returnInfo.rntinfo.IsSuccess = true;
                returnInfo.rntinfo.Msg = "";
            }
            catch (Exception ex)
            {
                returnInfo.rntinfo.IsSuccess = false;
                returnInfo.rntinfo.Msg = ex.Message;
                return returnInfo;
            }
            return returnInfo;
        }
        #endregion

        #region 插入停水信息
        /// <summary>
        /// 插入停水信息
        /// </summary>
        public InsertWaterInfoResult InsertWaterInfo(string ConnectionString, string SubmiterID, string PlanSTime, string EndTime, string Comments, string Maintainer, string AreaName, string AreaRange, string AreaType)
        {
            // Creates an area first, then the outage that points at it. These are two commands on
            // two connections with no transaction, so an area row made in the first step stays if
            // the second fails. The result carries IsSuccess false with a message when either step
            // fails, and the read-back record otherwise.
            InsertWaterInfoResult returnInfo = new InsertWaterInfoResult();
            try
            {
                WaterAreaBase areaInfo = InsertWaterArea(ConnectionString, AreaName, AreaRange, AreaType);
                if (areaInfo == null)
                {
                    returnInfo.rntinfo.IsSuccess = false;
                    returnInfo.rntinfo.Msg = "插入停水区域失败";
                    return returnInfo;
                }
                SqlConnection sqlConn = new SqlConnection(ConnectionString);
                sqlConn.Open();
                // 停水时长 is computed by the server as the minutes from PlanSTime to EndTime. A start
                // at 08:00 and an end at 10:30 on the same day store 150, and an end before the
                // start stores a negative count. EndTime is stored as the repair finish time
                // 维修完成时间; the planned finish 预计完成时间 is not set here.
                string sqlStr = "insert into CUTOFFWATER_INFO(停水区域ID,停水提交人ID,提交时间,停水时长,预计停水时间,停水备注,现场维修人员,维修完成时间) "
                    + "values(@AreaID,@SubmiterID,getdate(),datediff(minute,@PlanSTime,@EndTime),@PlanSTime,@Comments,@Maintainer,@EndTime)";
                SqlCommand command = new SqlCommand(sqlStr, sqlConn);
                // The new area's ID comes from the row InsertWaterArea read back.
                command.Parameters.Add(CreateParameter("@AreaID", areaInfo.ID));
                command.Parameters.Add(CreateParameter("@SubmiterID", SubmiterID));
                command.Parameters.Add(CreateParameter("@PlanSTime", PlanSTime));
                command.Parameters.Add(CreateParameter("@EndTime", EndTime));
                command.Parameters.Add(CreateParameter("@Comments", Comments));
                command.Parameters.Add(CreateParameter("@Maintainer", Maintainer));
                int count = command.ExecuteNonQuery();
                command.Dispose();
                if (count <= 0)
                {
                    sqlConn.Close();
                    sqlConn.Dispose();
                    returnInfo.rntinfo.IsSuccess = false;
                    returnInfo.rntinfo.Msg = "插入停水区域信息失败";
                    return returnInfo;
                }
                // Reads back the outage of the identity this connection's insert generated as the
                // new record. The submitter join is a left join, so it is returned even if
                // FLOW_USERS lacks the submitter.
                sqlStr = "select t1.*,t2.AREANAME,t2.AREARANGE,t2.AREATYPE,t3.名称 from CUTOFFWATER_INFO t1 inner join CUTOFFWATER_AREA t2 on t1.停水区域ID=t2.ID left join FLOW_USERS t3 on t1.停水提交人ID=t3.用户ID where t1.ID=@@IDENTITY";
                command = new SqlCommand(sqlStr, sqlConn);
                SqlDataReader sqlDR = command.ExecuteReader();
                while (sqlDR.Read())
                {
                    WaterInfoBase info = new WaterInfoBase();
                    info.AreaID = sqlDR["停水区域ID"].ToString();
                    info.SubmiterID = sqlDR["停水提交人ID"].ToString();
                    info.SubmitTime = sqlDR["提交时间"].ToString();
                    info.TimeLength = sqlDR["停水时长"].ToString();
                    info.PlanStartTime = sqlDR["预计停水时间"].ToString();
                    info.Comments = sqlDR["停水备注"].ToString();
                    info.Maintainer = sqlDR["现场维修人员"].ToString();
                    info.EndTime = sqlDR["维修完成时间"].ToString();
                    info.PlanEndTime = sqlDR["预计完成时间"].ToString();
                    info.AreaName = sqlDR["AREANAME"].ToString();
                    info.AreaRange = sqlDR["AREARANGE"].ToString();
                    info.AreaType = sqlDR["AREATYPE"].ToString();
                    info.ID = sqlDR["ID"].ToString();
                    info.SubmiterName = sqlDR["名称"].ToString();
                    returnInfo.waterInfo = info;
                }
                sqlDR.Close();
                sqlDR.Dispose();
                command.Dispose();
                sqlConn.Close();
                sqlConn.Dispose();
                returnInfo.rntinfo.IsSuccess = true;
                returnInfo.rntinfo.Msg = "";
            }
            catch (Exception ex)
            {
                returnInfo.rntinfo.IsSuccess = false;
                returnInfo.rntinfo.Msg = ex.Message;
            }
            return returnInfo;
        }
        #endregion

        #region 更新停水区域信息
        /// <summary>
        /// 更新停水区域信息
        /// </summary>
        public UpdateWaterInfoResult UpdateWaterInfo(string ConnectionString, string SubmiterID, string PlanSTime, string PlanETime, string Comments, string Maintainer, string AreaName, string AreaRange, string AreaType, string SubmitTime, string TimeLength, string ETime, string ID, string AreaID)
        {
            // Updates the area named by AreaID, then the outage named by ID, and rereads the
            // outage. If the area update returns null, because no area matches or an error
            // occurred, the method stops with IsSuccess false and no message before the outage is
            // touched.
            UpdateWaterInfoResult returnInfo = new UpdateWaterInfoResult();
            try
            {
                WaterAreaBase areaInfo = UpdateWaterArea(ConnectionString, AreaID, AreaRange, AreaName, AreaType);
                if (areaInfo == null)
                {
                    returnInfo.rntinfo.IsSuccess = false;
                    return returnInfo;
                }
                SqlConnection sqlConn = new SqlConnection(ConnectionString);
                sqlConn.Open();
                List<SqlParameter> parameters = new List<SqlParameter>();
                // 停水区域ID is always set to AreaID. Every other column changes only for a non-blank
                // argument, so a blank argument keeps the stored value and this method cannot
                // clear a column.
                string sqlStr = "update CUTOFFWATER_INFO set 停水区域ID=@AreaID";
                parameters.Add(CreateParameter("@AreaID", AreaID));
                if (!string.IsNullOrWhiteSpace(SubmiterID))
                {
                    sqlStr += ",停水提交人ID=@SubmiterID";
                    parameters.Add(CreateParameter("@SubmiterID", SubmiterID));
                }
                if (!string.IsNullOrWhiteSpace(PlanSTime))
                {
                    sqlStr += ",预计停水时间=@PlanSTime";
                    parameters.Add(CreateParameter("@PlanSTime", PlanSTime));
                }
                if (!string.IsNullOrWhiteSpace(PlanETime))
                {
                    sqlStr += ",预计完成时间=@PlanETime";
                    parameters.Add(CreateParameter("@PlanETime", PlanETime));
                }
                if (!string.IsNullOrWhiteSpace(Comments))
                {
                    sqlStr += ",停水备注=@Comments";
                    parameters.Add(CreateParameter("@Comments", Comments));
                }
                if (!string.IsNullOrWhiteSpace(Maintainer))
                {
                    sqlStr += ",现场维修人员=@Maintainer";
                    parameters.Add(CreateParameter("@Maintainer", Maintainer));
                }
                if (!string.IsNullOrWhiteSpace(SubmitTime))
                {
                    sqlStr += ",提交时间=@SubmitTime";
                    parameters.Add(CreateParameter("@SubmitTime", SubmitTime));
                }
                if (!string.IsNullOrWhiteSpace(TimeLength))
                {
                    sqlStr += ",停水时长=@TimeLength";
                    parameters.Add(CreateParameter("@TimeLength", TimeLength));
                }
                if (!string.IsNullOrWhiteSpace(ETime))
                {
                    sqlStr += ",维修完成时间=@ETime";
                    parameters.Add(CreateParameter("@ETime", ETime));
                }
                sqlStr += " where ID=@ID";
                parameters.Add(CreateParameter("@ID", ID));
                SqlCommand command = new SqlCommand(sqlStr, sqlConn);
                command.Parameters.AddRange(parameters.ToArray());
                int count = command.ExecuteNonQuery();
                command.Dispose();
                // A count of 0, an ID with no outage row, passes this check and goes on to the
                // reread.
                if (count < 0)
                {
                    sqlConn.Close();
                    sqlConn.Dispose();
                    returnInfo.rntinfo.IsSuccess = false;
                    returnInfo.rntinfo.Msg = "更新停水区域信息失败";
                    return returnInfo;
                }
                // The reread uses inner joins, so if the submitter is absent from FLOW_USERS no
                // row comes back. Then waterInfo stays unset while IsSuccess is still set true
                // below.
                sqlStr = "select top 1 t1.*,t2.AREANAME,t2.AREARANGE,t2.AREATYPE,t3.名称 from CUTOFFWATER_INFO t1,CUTOFFWATER_AREA t2,FLOW_USERS t3 where t1.停水区域ID=t2.ID and t1.停水提交人ID=t3.用户ID and t1.ID=@ID order by t1.ID desc";
                command = new SqlCommand(sqlStr, sqlConn);
                command.Parameters.Add(CreateParameter("@ID", ID));
                SqlDataReader sqlDR = command.ExecuteReader();
                while (sqlDR.Read())
                {
                    WaterInfoBase info = new WaterInfoBase();
                    info.AreaID = sqlDR["停水区域ID"].ToString();
                    info.SubmiterID = sqlDR["停水提交人ID"].ToString();
                    info.SubmitTime = sqlDR["提交时间"].ToString();
                    info.TimeLength = sqlDR["停水时长"].ToString();
                    info.PlanStartTime = sqlDR["预计停水时间"].ToString();
                    info.Comments = sqlDR["停水备注"].ToString();
                    info.Maintainer = sqlDR["现场维修人员"].ToString();
                    info.EndTime = sqlDR["维修完成时间"].ToString();
                    info.PlanEndTime = sqlDR["预计完成时间"].ToString();
                    info.AreaName = sqlDR["AREANAME"].ToString();
                    info.AreaRange = sqlDR["AREARANGE"].ToString();
                    info.AreaType = sqlDR["AREATYPE"].ToString();
                    info.ID = sqlDR["ID"].ToString();
                    info.SubmiterName = sqlDR["名称"].ToString();
                    returnInfo.waterInfo = info;
                }
                sqlDR.Close();
                sqlDR.Dispose();
                command.Dispose();
                sqlConn.Close();
                sqlConn.Dispose();
                returnInfo.rntinfo.IsSuccess = true;
                returnInfo.rntinfo.Msg = "";
            }
            catch (Exception ex)
            {
                returnInfo.rntinfo.IsSuccess = false;
                returnInfo.rntinfo.Msg = ex.Message;
                return returnInfo;
            }
            return returnInfo;
        }
        #endregion

        #region 删除停水区域信息
        /// <summary>
        /// 删除停水区域信息
        /// </summary>
        public Rnt DeleteWaterInfo(string ConnectionString, string IDList)
        {
            // Removes the outage rows outright, unlike the ISEXIT flag DeleteWaterArea sets, and
            // reports success even when no ID matched. A null or blank list yields "in ()", which
            // SQL Server rejects as a syntax error; that exception reaches the catch and its
            // message is returned with IsSuccess false.
            Rnt rnt = new Rnt();
            try
            {
                SqlConnection sqlConn = new SqlConnection(ConnectionString);
                sqlConn.Open();
                List<SqlParameter> parameters = new List<SqlParameter>();
                string sqlStr = "delete from CUTOFFWATER_INFO where ID in (" + BuildInList(IDList ?? string.Empty, "ID", parameters) + ")";
                SqlCommand command = new SqlCommand(sqlStr, sqlConn);
                command.Parameters.AddRange(parameters.ToArray());
                int count = command.ExecuteNonQuery();
                command.Dispose();
                if (count < 0)
                {
                    sqlConn.Close();
                    sqlConn.Dispose();
                    rnt.IsSuccess = false;
                    rnt.Msg = "删除停水区域信息失败";
                    return rnt;
                }
                sqlConn.Close();
                sqlConn.Dispose();
                rnt.IsSuccess = true;
                rnt.Msg = "";
            }
            catch (Exception ex)
            {
                rnt.IsSuccess = false;
                rnt.Msg = ex.Message;
                return rnt;
            }
            return rnt;
        }
        #endregion

        #region 获取用户信息
        /// <summary>
        /// 获取用户信息
        /// </summary>
        public GetUsersResult GetUsersInfo(string ConnectionString, string IDList, string LoginName = "")
        {
            // Returns ID and name pairs from FLOW_USERS, filtered by the ID list, by the 工号 column
            // equal to LoginName, by both, or not at all. With IDList "4,9" and LoginName "a01"
            // the text ends "where 用户ID in (@ID0,@ID1) and 工号=@LoginName". With IDList blank and
            // LoginName "a01" it ends "where 工号=@LoginName".
            GetUsersResult returnInfo = new GetUsersResult();
            try
            {
                SqlConnection sqlConn = new SqlConnection(ConnectionString);
                sqlConn.Open();
                List<SqlParameter> parameters = new List<SqlParameter>();
                string sqlStr = "select 用户ID,名称 from FLOW_USERS";
                if (!string.IsNullOrWhiteSpace(IDList))
                {
                    sqlStr += " where 用户ID in (" + BuildInList(IDList, "ID", parameters) + ")";
                }
                // These two branches pick "where" or "and" depending on whether the ID filter
                // already added a where, so the text holds exactly one where keyword.
                if (!string.IsNullOrWhiteSpace(LoginName) && string.IsNullOrWhiteSpace(IDList))
                {
                    sqlStr += " where 工号=@LoginName";
                    parameters.Add(CreateParameter("@LoginName", LoginName));
                }
                else if (!string.IsNullOrWhiteSpace(LoginName) && !string.IsNullOrWhiteSpace(IDList))
                {
                    sqlStr += " and 工号=@LoginName";
                    parameters.Add(CreateParameter("@LoginName", LoginName));
                }
                SqlCommand command = new SqlCommand(sqlStr, sqlConn);
                command.Parameters.AddRange(parameters.ToArray());
                SqlDataReader sqlDR = command.ExecuteReader();
                while (sqlDR.Read())
                {
                    // Convert.ToInt32 throws on a null or non-numeric 用户ID. The call then returns
                    // IsSuccess false with the message, and users already added stay in the list.
                    returnInfo.userInfos.Add(new SimpleUserInfo(Convert.ToInt32(sqlDR["用户ID"]), sqlDR["名称"].ToString()));
                }
                sqlDR.Close();
                sqlDR.Dispose();
                command.Dispose();
                sqlConn.Close();
                sqlConn.Dispose();
                returnInfo.rntinfo.IsSuccess = true;
                returnInfo.rntinfo.Msg = "";
            }
            catch (Exception ex)
            {
                returnInfo.rntinfo.IsSuccess = false;
                returnInfo.rntinfo.Msg = ex.Message;
                return returnInfo;
            }
            return returnInfo;
        }
        #endregion

        #region 获取导出EXCEL
        /// <summary>
        /// Reads the export configuration XML into a DataSet and finds the DBConn row whose Id
        /// equals id. It returns the Arg table cut down to rows whose Args_Id equals that row's
        /// DBConn_Id. Nothing is caught here, so a missing file, table or column throws to the
        /// caller. This path starts at AppDomain.CurrentDomain.BaseDirectory, while GetServiceDic
        /// starts at the parent of the assembly's folder, so the two agree only when those folders
        /// match.
        /// </summary>
        public DataTable GetExportForm(string id)
        {
            string filePath = AppDomain.CurrentDomain.BaseDirectory + @"Services\Peldavia_MapGISCitySvr_PipeApplication\" + @"Conf\ExportConf.xml";
            DataSet ds = new DataSet();
            ds.ReadXml(filePath);
            string ConnName = "";
            DataTable dt = ds.Tables["DBConn"];
            for (int i = 0; i < dt.Rows.Count; i++)
            {
                // The first match wins. If no row matches, ConnName stays empty, and the filter
                // below keeps only Arg rows whose Args_Id reads as empty text.
                if (dt.Rows[i]["Id"].ToString() == id)
                {
                    ConnName = dt.Rows[i]["DBConn_Id"].ToString();
                    break;
                }
            }

            //调出参数信息
            dt = ds.Tables["Arg"];
            // Columns.Remove throws if any of these three columns is missing from the
            // configuration.
            dt.Columns.Remove("Desc");
            dt.Columns.Remove("Type");
            dt.Columns.Remove("Default");
            for (int i = 0; i < dt.Rows.Count; i++)
            {
                if (dt.Rows[i]["Args_Id"].ToString() != ConnName)
                {
                    dt.Rows.Remove(dt.Rows[i]);
                    // Removing a row shifts the later rows down one index, so i steps back to test
                    // the row that moved into slot i. For rows A, B and C where A is removed, B is
                    // examined next at index 0.
                    i--;
                }
            }
            return dt;
        }
        #endregion

        #region 导出停水区域excel
        /// <summary>
        /// 导出停水区域excel
        /// </summary>
        public string ExportWaterInfo(string ConnectionString, string STime, string ETime, bool IsOnlyCur)
        {
            // Queries outages joined to area and submitter names and fills the template
            // Templates\停水区域报表.xls under GetServiceDic with the result. It returns
            // "DownLoadFiles/" plus the file name the template library reports, or an empty string
            // on any exception. STime bounds the planned start from below and ETime bounds the
            // finish time from above, both inclusive. IsOnlyCur keeps outages whose finish time is
            // later than the server's current time. The connection is declared outside the try so
            // the finally block can dispose it on every path.
            SqlConnection sqlConn = null;
            try
            {
                sqlConn = new SqlConnection(ConnectionString);
                sqlConn.Open();
                List<SqlParameter> parameters = new List<SqlParameter>();
                string sqlStr = "select t1.提交时间,t1.停水时长,t1.预计停水时间,t1.停水备注,t1.现场维修人员,t1.维修完成时间,t2.AREANAME as 区域名称,t3.名称 as 提交人  from CUTOFFWATER_INFO t1,CUTOFFWATER_AREA t2,FLOW_USERS t3  where t1.停水区域ID=t2.ID and t3.用户ID=t1.停水提交人ID";
                if (!string.IsNullOrWhiteSpace(STime))
                {
                    sqlStr += " and 预计停水时间>=@STime";
                    parameters.Add(CreateParameter("@STime", STime));
                }
                if (!string.IsNullOrWhiteSpace(ETime))
                {
                    sqlStr += " and 维修完成时间<=@ETime";
                    parameters.Add(CreateParameter("@ETime", ETime));
                }
                if (IsOnlyCur)
                {
                    sqlStr += " and 维修完成时间>getdate()";
                }
                // The adapter runs on the already open connection and leaves it open; the finally
                // block disposes it.
                SqlDataAdapter adapter = new SqlDataAdapter(sqlStr, sqlConn);
                adapter.SelectCommand.Parameters.AddRange(parameters.ToArray());
                DataSet ds = new DataSet();
                adapter.Fill(ds);

                // The first result table gains an empty 停水区域截图 column before it goes to the
                // template filler.
                ds.Tables[0].Columns.Add("停水区域截图");

                string fileName = "停水区域报表.xls";
                string filePath = GetServiceDic() + "\\Templates\\" + fileName;
                // The report is written under GetDownloadPath, the DownLoadFiles folder that the
                // returned relative link also names.
                string targetPath = GetDownloadPath();

                string generFilename = string.Empty;
                generFilename = ExcelTemplateLib.ExcelOper.TypeLstLoadData(filePath, ds, targetPath);

                string url = @"DownLoadFiles/" + generFilename;
                return url;
            }
            catch (Exception)
            {
                return "";
            }
            finally
            {
                if (sqlConn != null)
                {
                    sqlConn.Dispose();
                }
            }
        }
        #endregion

        #region 获得当前程序的下载目录
        /// <summary>
        /// With the assembly at ...\svc\bin\Plug.dll, the folder is ...\svc\bin, its parent is
        /// ...\svc, and the result is ...\svc\DownLoadFiles. The folder is not created here.
        /// </summary>
        public string GetDownloadPath()
        {
            string runningPath = System.Reflection.Assembly.GetExecutingAssembly().CodeBase;
            // CodeBase is a file URI; its local path (on every system) gives the parent of the
            // assembly's folder.
            runningPath = new Uri(runningPath).LocalPath;
            string folderPath = Directory.GetParent(Path.GetDirectoryName(runningPath)).FullName;
            return folderPath + @"\DownLoadFiles";
        }
        #endregion

        #region 获得当前程序的服务目录
        /// <summary>
        /// Uses the same parent folder as GetDownloadPath, so with the assembly in ...\svc\bin it
        /// returns ...\svc\Services\Peldavia_MapGISCitySvr_PipeApplication. ExportWaterInfo looks
        /// for its template under this folder.
        /// </summary>
        public string GetServiceDic()
        {
            string runningPath = System.Reflection.Assembly.GetExecutingAssembly().CodeBase;
            runningPath = new Uri(runningPath).LocalPath;
            string folderPath = Directory.GetParent(Path.GetDirectoryName(runningPath)).FullName;
            return folderPath + @"\Services\Peldavia_MapGISCitySvr_PipeApplication";
        }
        #endregion

        public object Clone()
        {
            return null;
        }
    }
}
