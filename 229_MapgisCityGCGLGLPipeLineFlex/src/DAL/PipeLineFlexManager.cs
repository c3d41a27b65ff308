/*
 * Reads and writes the pipeline project tables through DatabaseHelper: project extents, project
 * and bid-section joins, inspection report rows and construction state rows. Each public method
 * reports through two out strings, a short errMsg and a longer errDetail. On validation or
 * database errors a method returns null, false or an empty list, with both messages set. IDs
 * spliced into SQL as bare numbers are first checked with isNumericID, and values placed inside
 * quotes have their single quotes doubled; the extent save uses SQL parameters instead. The class
 * holds no fields, so one instance can serve any number of calls.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Data;
using DatabaseDAL;
using MapgisCity_GCGL_GL_PipeLine_Flex.Entity;
using System.Data.OleDb;

namespace MapgisCity_GCGL_GL_PipeLine_Flex.DAL
{
    /// <summary>
    /// 管线施工动态监管DAL操作类
    /// </summary>
    public class PipeLineFlexManager
    {
        /// <summary>
        /// 获取工程范围
        /// </summary>
        /// <param name="geomID"></param>
        /// <param name="errMsg"></param>
        /// <returns></returns>
        public string getProjExtent(string geomID, out string errMsg, out string errDetail)
        {
            // Both messages start empty, so the success path returns "" in errDetail and whatever
            // the helper writes into errMsg.
            errMsg = "";
            errDetail = "";
            // A null, empty or whitespace-only geomID returns null before any query runs.
            if (string.IsNullOrWhiteSpace(geomID))
            {
                errMsg = "没有查询到此工程的范围";
                errDetail = "geomID传入值为null或者空字符串";
                return null;
            }
            string sql = "select Geometry  from CIV_GLGD_PIPELINEPRO_GEOM where ID = '{0}'";
            // geomID lands inside a quoted literal, so each single quote is doubled; e.g. 5'x
            // becomes 5''x, which keeps the value one string.
            sql = string.Format(sql, geomID.Replace("'", "''"));
            // This read goes to PatrolDBInstance, and the helper writes its own message into
            // errMsg.
            object cityIgsgeom = DatabaseHelper.PatrolDBInstance.ExecuteScalar(sql, out errMsg);
            // Only a null scalar counts as "not found"; any other object is returned through
            // ToString.
            if (cityIgsgeom != null)
            {
                return cityIgsgeom.ToString();
            }
            else
            {
                // This replaces whatever the helper put into errMsg with the summary text.
                errMsg = "查询工程范围失败";
                errDetail = "可能是 geomID 所指定的工程的范围不存在" ;
                return null;
            }
        }

        /// <summary>
        /// 保存工程范围: the extent's CityIGS string into the row getProjExtent reads (CIV_GLGD_PIPELINEPRO_GEOM); a new row
        /// when no geomID is given (or "-1"), else the row of that ID. returnID is the row's ID.
        /// </summary>
        public bool savePipeProjExtent(ReportProjExtent reportProjExtent, out string returnID, out string errMsg, out string errDetail)
        {
            // The out values start empty so every early return leaves them assigned; returnID
            // stays "" on any failure.
            returnID = "";
            errMsg = "";
            errDetail = "";
            // Geometry is required for both insert and update, and a null entity is rejected the
            // same way.
            if (reportProjExtent == null || string.IsNullOrWhiteSpace(reportProjExtent.geometry_CityIGSString))
            {
                errMsg = "保存工程范围失败";
                errDetail = "geometry_CityIGSString传入值为null或者空字符串";
                return false;
            }
            string geomID = reportProjExtent.geomID;
            // A blank geomID or "-1" means a new row is created; e.g. "-1" inserts, while "42"
            // updates row 42.
            bool isNew = string.IsNullOrWhiteSpace(geomID) || geomID == "-1";
            // Only IDs of existing rows are checked here, so "abc" fails. " 42 " passes, because
            // long.TryParse accepts surrounding whitespace, and long.Parse later accepts the same
            // string.
            if (!isNew && !isNumericID(geomID))
            {
                errMsg = "保存工程范围失败";
                errDetail = "geomID不是有效的数字";
                return false;
            }
            // The list starts with @geometry and gains @id only on the update path. The insert
            // passes it as an array and the update passes the list itself.
            var parameters = new List<System.Data.Common.DbParameter> { new System.Data.SqlClient.SqlParameter("@geometry", reportProjExtent.geometry_CityIGSString) };
            if (isNew)
            {
                // The insert and SCOPE_IDENTITY run as one batch, so the identity read belongs to
                // this insert, and the batch's result set carries the new ID.
                DataSet ds = DatabaseHelper.BusinessDBInstance.ParameterExecuteDataSet("insert into CIV_GLGD_PIPELINEPRO_GEOM (Geometry) values (@geometry); select SCOPE_IDENTITY()", parameters.ToArray(), out errMsg);
                // A null set, a helper message or an empty result each mean the new ID is unknown,
                // so the save is reported as failed.
                if (ds == null || errMsg != "" || ds.Tables.Count == 0 || ds.Tables[0].Rows.Count == 0)
                {
                    // errDetail captures the helper's message before errMsg is replaced with the
                    // summary; swapping these two lines would lose that message.
                    errDetail = "工程范围写入数据库失败," + errMsg;
                    errMsg = "保存工程范围失败";
                    return false;
                }
                // SCOPE_IDENTITY yields a numeric value; converting it to long gives a plain
                // integer string, e.g. 57 becomes "57".
                returnID = Convert.ToInt64(ds.Tables[0].Rows[0][0]).ToString();
                return true;
            }
            // long.Parse accepts this string because isNumericID already accepted it above.
            parameters.Add(new System.Data.SqlClient.SqlParameter("@id", long.Parse(geomID)));
            int num = DatabaseHelper.BusinessDBInstance.ParameterExecuteNoQuery("update CIV_GLGD_PIPELINEPRO_GEOM set Geometry = @geometry where ID = @id", parameters, CommandType.Text, out errMsg);
            // The affected-row count separates the outcomes: a negative count means the command
            // failed, 0 means no row has that ID, and 1 or more means the row was updated.
            if (num < 1)
            {
                errDetail = num < 0 ? "工程范围写入数据库失败," + errMsg : "geomID所指定的工程范围不存在";
                errMsg = "保存工程范围失败";
                return false;
            }
            // On update the returned ID is the caller's own geomID string, unchanged.
            returnID = geomID;
            return true;
        }

        /// <summary>
        /// 获取所有的在办的管线工程
        /// </summary>
        /// <param name="errMsg"></param>
        /// <returns></returns>
        public List<PipeProjInfo> getAllPipeProjList(out string errMsg, out string errDetail)
        {
            errMsg = "";
            errDetail = "";
            // This list is returned on every path, so a failure gives callers an empty list rather
            // than null.
            List<PipeProjInfo> result = new List<PipeProjInfo>();
            //查询的时候需要关联几个表：1. CIV_GLGD_PIPELINEPRO_GEOM 工程范围表
            //2. CIV_GLGD_PIPELINEPRO_MAIN 管道线工程主表 3. CIV_GLGD_PIPELINEPRO_BIDSECTION工程标段表
            string sql = @"select main.PROJECTID, main.CASENO, main.PROJECTNAME, main.PROJECTTYPE, main.PROJECTNO,
                                main.PROJECTADDRESS,
                                main.PROJECTCONTENT, main.PROJECTPLANTYPE, main.PROJECTMAN, geom.Geometry, bid.ID bidID, 
                                bid.BIDSECTIONID, bid.BIDSECTIONNAME
                              from 
                                [CIV_GLGD_PIPELINEPRO_MAIN] main 
                                left join [CIV_GLGD_PIPELINEPRO_BIDSECTION] bid on main.PROJECTID = bid.PROJECTID
                                left join CIV_GLGD_PIPELINEPRO_GEOM geom on main.PROJECTID = geom.ProjectID";
            // The left joins keep every project. A project with two bid sections yields two rows,
            // and one with no bid section yields one row whose bid columns are DBNull.
            DataSet ds = DatabaseHelper.BusinessDBInstance.ExecuteDataSet(sql, out errMsg);
            // A non-empty helper message counts as failure even when a DataSet came back.
            if (ds == null || errMsg != "")
            {
                errMsg = "获取在办的管道工程列表失败";
                errDetail = "SQL语句执行失败，可能是数据库表结构更新，执行的SQL语句为：" + sql;
                return result;
            }

            PipeProjInfo pipeProjInfo = null;
            // One PipeProjInfo is built per joined row, so project fields repeat across that
            // project's bid rows, and DBNull columns become "" through ToString.
            for (int i = 0; i < ds.Tables[0].Rows.Count; i++)
            {
                pipeProjInfo = new PipeProjInfo();
                pipeProjInfo.projectID = ds.Tables[0].Rows[i]["PROJECTID"].ToString();
                pipeProjInfo.caseNo = ds.Tables[0].Rows[i]["CASENO"].ToString();
                pipeProjInfo.projectName = ds.Tables[0].Rows[i]["PROJECTNAME"].ToString();
                pipeProjInfo.projectType = ds.Tables[0].Rows[i]["PROJECTTYPE"].ToString();
                pipeProjInfo.projectNo = ds.Tables[0].Rows[i]["PROJECTNO"].ToString();
                pipeProjInfo.projectContent = ds.Tables[0].Rows[i]["PROJECTCONTENT"].ToString();
                pipeProjInfo.projectAddress = ds.Tables[0].Rows[i]["PROJECTADDRESS"].ToString();
                pipeProjInfo.projectMan = ds.Tables[0].Rows[i]["PROJECTMAN"].ToString();
                pipeProjInfo.projectGeom = ds.Tables[0].Rows[i]["Geometry"].ToString();
                // The alias bidID is read as "BIDID"; this works because DataRow column lookup
                // ignores case by default.
                pipeProjInfo.bidID = ds.Tables[0].Rows[i]["BIDID"].ToString();
                pipeProjInfo.bidName = ds.Tables[0].Rows[i]["BIDSECTIONNAME"].ToString();
                result.Add(pipeProjInfo);
            }
            // On success errMsg is overwritten with a success text, which the service passes on as
            // ResultMessage.
            errMsg = "获取在办管道工程列表成功";
            errDetail = "";
            return result;
        }

        /// <summary>
        /// 获取指定的管线工程、标段的信息
        /// </summary>
        /// <param name="projectID">工程ID</param>
        /// <param name="bidID">标段ID，如果为空字符串或者字符串"-1"，则只需要返回工程信息，不需要返回标段信息</param>
        /// <param name="errMsg"></param>
        /// <returns></returns>
        public List<PipeProjInfo> getProj_BidInfo(string projectID, string bidID, out string errMsg, out string errDetail)
        {
            errMsg = "";
            errDetail = "";
            List<PipeProjInfo> result = new List<PipeProjInfo>();
            // projectID must parse as a long. bidID may be null or "", but otherwise must parse
            // too, so "-1" passes and a whitespace-only " " is rejected.
            if (!isNumericID(projectID) || (!string.IsNullOrEmpty(bidID) && !isNumericID(bidID)))
            {
                errMsg = "获取指定的工程或标段信息失败";
                errDetail = "工程ID或标段ID不是有效的数字";
                return result;
            }
            //查询的时候需要关联几个表：1. CIV_GLGD_PIPELINEPRO_GEOM 工程范围表
            //2. CIV_GLGD_PIPELINEPRO_MAIN 管道线工程主表 3. CIV_GLGD_PIPELINEPRO_BIDSECTION工程标段表
            string sql = "";

            // A null, empty or "-1" bidID selects the whole-project query. Any other value adds a
            // bid.ID filter, which keeps only the joined rows of that bid section.
            if (bidID == null || bidID.Length == 0 || bidID.Equals("-1"))
            {
                // projectID is appended as a bare number, e.g. "12" gives where main.PROJECTID=12.
                sql = @"select 
                                main.PROJECTID, main.CASENO, main.PROJECTNAME, main.PROJECTTYPE, main.PROJECTNO,
                                main.PROJECTADDRESS,
                                main.PROJECTCONTENT, main.PROJECTPLANTYPE, main.PROJECTMAN, geom.Geometry, bid.ID bidID, 
                                bid.BIDSECTIONID, bid.BIDSECTIONNAME
                              from 
                                [CIV_GLGD_PIPELINEPRO_MAIN] main 
                                left join [CIV_GLGD_PIPELINEPRO_BIDSECTION] bid on main.PROJECTID = bid.PROJECTID
                                left join CIV_GLGD_PIPELINEPRO_GEOM geom on main.PROJECTID = geom.ProjectID
                              where 
                                main.PROJECTID=" + projectID;
            }
            else
            {
                sql = @"select 
                                main.PROJECTID, main.CASENO, main.PROJECTNAME, main.PROJECTTYPE, main.PROJECTNO,
                                main.PROJECTADDRESS,
                                main.PROJECTCONTENT, main.PROJECTPLANTYPE, main.PROJECTMAN, geom.Geometry, bid.ID bidID, 
                                bid.BIDSECTIONID, bid.BIDSECTIONNAME
                              from 
                                [CIV_GLGD_PIPELINEPRO_MAIN] main 
                                left join [CIV_GLGD_PIPELINEPRO_BIDSECTION] bid on main.PROJECTID = bid.PROJECTID
                                left join CIV_GLGD_PIPELINEPRO_GEOM geom on main.PROJECTID = geom.ProjectID
                              where 
                                main.PROJECTID=" + projectID + " and bid.ID=" + bidID;
            }
            DataSet ds = DatabaseHelper.BusinessDBInstance.ExecuteDataSet(sql, out errMsg);
            if (ds == null || errMsg != "")
            {
                errMsg = "获取指定的工程或标段信息失败";
                errDetail = "SQL语句执行失败，可能是数据库表结构更新，执行的SQL语句为：" + sql;
                return result;
            }

            PipeProjInfo pipeProjInfo = null;
            // The row mapping is the same as in getAllPipeProjList, so an empty result set yields
            // an empty list with the success message.
            for (int i = 0; i < ds.Tables[0].Rows.Count; i++)
            {
                pipeProjInfo = new PipeProjInfo();
                pipeProjInfo.projectID = ds.Tables[0].Rows[i]["PROJECTID"].ToString();
                // caseNo is filled from CASENO here, as in getAllPipeProjList.
                pipeProjInfo.caseNo = ds.Tables[0].Rows[i]["CASENO"].ToString();
                pipeProjInfo.projectName = ds.Tables[0].Rows[i]["PROJECTNAME"].ToString();
                pipeProjInfo.projectType = ds.Tables[0].Rows[i]["PROJECTTYPE"].ToString();
                pipeProjInfo.projectNo = ds.Tables[0].Rows[i]["PROJECTNO"].ToString();
                pipeProjInfo.projectContent = ds.Tables[0].Rows[i]["PROJECTCONTENT"].ToString();
                pipeProjInfo.projectAddress = ds.Tables[0].Rows[i]["PROJECTADDRESS"].ToString();
                pipeProjInfo.projectMan = ds.Tables[0].Rows[i]["PROJECTMAN"].ToString();
                pipeProjInfo.projectGeom = ds.Tables[0].Rows[i]["Geometry"].ToString();
                pipeProjInfo.bidID = ds.Tables[0].Rows[i]["BIDID"].ToString();
                pipeProjInfo.bidName = ds.Tables[0].Rows[i]["BIDSECTIONNAME"].ToString();
                result.Add(pipeProjInfo);
            }
            errMsg = "获取指定的工程或标段信息成功";
            errDetail = "";
            return result;
        }

        /// <summary>
        /// 获取某个工程的监管上报的记录
        /// </summary>
        /// <param name="projectID">工程ID</param>
        /// <param name="bidID">标段ID，如果该值为null或者空字符串或者字符串"-1"则查询的是整个工程的上报详情，
        /// 否则是查询指定的标段的上报详情</param>
        /// <param name="startTime">上报时间的开始时间，如果开始时间或者结束时间为null或者空字符串，那么就不查询上报时间的信息</param>
        /// <param name="endTime">上报时间的结束时间</param>
        /// <param name="errMsg">错误信息</param>
        /// <returns>信息列表</returns>
        public List<PipeReportInfo> getPipeReportList(string projectID, string bidID, string startTime, string endTime, out string errMsg, out string errDetail)
        {
            errMsg = "";
            errDetail = "";
            string sql = "";
            List<PipeReportInfo> result = new List<PipeReportInfo>();
            // The ID checks are the same as in getProj_BidInfo and run before any SQL is built.
            if (!isNumericID(projectID) || (!string.IsNullOrEmpty(bidID) && !isNumericID(bidID)))
            {
                errMsg = "查询管道工程监管上报记录失败";
                errDetail = "工程ID或标段ID不是有效的数字";
                return result;
            }
            // The times sit inside quoted literals, so single quotes are doubled; a null time
            // stays null.
            if (startTime != null) startTime = startTime.Replace("'", "''");
            if (endTime != null) endTime = endTime.Replace("'", "''");
            // The time filter needs both ends. If either end is null or empty, only the project
            // filter applies; BETWEEN includes both bounds.
            if (startTime != null && endTime != null && startTime.Length > 0 && endTime.Length > 0)
            {
                sql = "select * from CIV_GLGD_PIPELINEPRO_EVENT_INFO where PROJECTID={0} and REPORTTIME between '{1}' and '{2}'";
                sql = string.Format(sql, projectID, startTime, endTime);
            }
            else
            {
                sql = "select * from CIV_GLGD_PIPELINEPRO_EVENT_INFO where PROJECTID={0}";
                sql = string.Format(sql, projectID);

            }
            // For example, projectID "12" with bidID "3" and no times gives where PROJECTID=12 and
            // BIDSECTIONID=3.
            if (bidID != null && bidID.Length > 0 && bidID != "-1")
            {
                sql += " and BIDSECTIONID={0}";
                // The earlier placeholders are already filled, so the {0} just appended is the
                // only one left and takes bidID.
                sql = string.Format(sql, bidID);
            }
            // Rows whose EXIST is 1 or NULL are kept, and rows with EXIST 0 are left out.
            sql += " and ( EXIST=1 or EXIST is null)";

            sql = string.Format(sql, projectID, startTime, endTime);
            DataSet ds = DatabaseHelper.BusinessDBInstance.ExecuteDataSet(sql, out errMsg);

            // errDetail keeps the helper message and the full SQL before errMsg is replaced with
            // the summary.
            if (ds == null || errMsg != "")
            {
                errDetail = "数据库查询失败，" + errMsg + ",SQL语句=" + sql;
                errMsg = "查询管道工程监管上报记录失败";
                return result;
            }

            PipeReportInfo reportInfo = null;
            // Every column is read through ToString, so DBNull values become "". With no ORDER BY,
            // rows come back in whatever order the database returns them.
            for (int i = 0; i < ds.Tables[0].Rows.Count; i++)
            {
                reportInfo = new PipeReportInfo();
                reportInfo.ID = ds.Tables[0].Rows[i]["ID"].ToString();
                reportInfo.projectID = ds.Tables[0].Rows[i]["PROJECTID"].ToString();
                reportInfo.bidsectionID = ds.Tables[0].Rows[i]["BIDSECTIONID"].ToString();
                reportInfo.caseNo = ds.Tables[0].Rows[i]["CASENO"].ToString();
                reportInfo.type = ds.Tables[0].Rows[i]["TYPE"].ToString();
                reportInfo.typeID = ds.Tables[0].Rows[i]["TYPEID"].ToString();
                reportInfo.subtype = ds.Tables[0].Rows[i]["SUBTYPE"].ToString();
                reportInfo.money = ds.Tables[0].Rows[i]["MONEY"].ToString();
                reportInfo.reporterID = ds.Tables[0].Rows[i]["REPORTERID"].ToString();
                reportInfo.reporter = ds.Tables[0].Rows[i]["REPORTER"].ToString();
                reportInfo.position = ds.Tables[0].Rows[i]["POSITION"].ToString();
                reportInfo.reporttime = ds.Tables[0].Rows[i]["REPORTTIME"].ToString();
                reportInfo.detail = ds.Tables[0].Rows[i]["DETAIL"].ToString();
                reportInfo.photo = ds.Tables[0].Rows[i]["PHOTO"].ToString();
                reportInfo.remark = ds.Tables[0].Rows[i]["REMARK"].ToString();
                reportInfo.exist = ds.Tables[0].Rows[i]["EXIST"].ToString();
                result.Add(reportInfo);
            }
            // Reaching this point requires errMsg to be "", so on success both messages are empty.
            return result;
        }

        /// <summary>
        /// 获取工程施工状态列表
        /// </summary>
        /// <param name="projectID">工程ID</param>
        /// <param name="bidID">标段ID，如果为空或者等于 -1则查询工程的施工状态报告</param>
        /// <param name="startTime">上报时间的开始时间</param>
        /// <param name="endTime">上报时间的结束时间</param>
        /// <param name="errMsg">错误信息</param>
        /// <param name="errDetail">错误详细描述</param>
        /// <returns>工程施工状态列表</returns>
        public List<ProjectState> getPipeStateList(string projectID, string bidID, string startTime, string endTime, out string errMsg, out string errDetail)
        {
            errMsg = "";
            errDetail = "";
            string sql = "";
            List<ProjectState> result = new List<ProjectState>();
            // The ID checks are the same as in getPipeReportList and run before any SQL is built.
            if (!isNumericID(projectID) || (!string.IsNullOrEmpty(bidID) && !isNumericID(bidID)))
            {
                errMsg = "查询管道工程施工状态记录失败";
                errDetail = "工程ID或标段ID不是有效的数字";
                return result;
            }
            if (startTime != null) startTime = startTime.Replace("'", "''");
            if (endTime != null) endTime = endTime.Replace("'", "''");
            if (startTime != null && endTime != null && startTime.Length > 0 && endTime.Length > 0)
            {
                sql = "select * from CIV_GLGD_PIPELINEPRO_STATE_INFO where PROJECTID={0} and REPORTTIME between '{1}' and '{2}'";
                sql = string.Format(sql, projectID, startTime, endTime);
            }
            else
            {
                sql = "select * from CIV_GLGD_PIPELINEPRO_STATE_INFO where PROJECTID={0}";
                sql = string.Format(sql, projectID);

            }
            // The state table's bid column is BIDID, unlike BIDSECTIONID in the event table.
            if (bidID != null && bidID.Length > 0 && bidID != "-1")
            {
                sql += " and BIDID={0}";
                sql = string.Format(sql, bidID);
            }
            // This applies the same EXIST rule as the report query: 1 or NULL is kept.
            sql += " and (EXIST =1 or EXIST is null)";
            DataSet ds = DatabaseHelper.BusinessDBInstance.ExecuteDataSet(sql, out errMsg);

            if (ds == null || errMsg != "")
            {
                errDetail = "数据库查询失败，" + errMsg + ",SQL语句=" + sql;
                errMsg = "查询管道工程施工状态记录失败";
                return result;
            }

            ProjectState projectState = null;
            // PROJECTID, REPORTERID and ISFINISH go through int.Parse, so each row must hold
            // integer text in those columns; a NULL there becomes "", which int.Parse rejects with
            // a FormatException.
            for (int i = 0; i < ds.Tables[0].Rows.Count; i++)
            {
                projectState = new ProjectState();
                projectState.projectId = int.Parse(ds.Tables[0].Rows[i]["PROJECTID"].ToString());
                projectState.state = ds.Tables[0].Rows[i]["STATE"].ToString();
                projectState.reporterID = int.Parse(ds.Tables[0].Rows[i]["REPORTERID"].ToString());
                projectState.reporter = ds.Tables[0].Rows[i]["REPORTER"].ToString();
                projectState.position = ds.Tables[0].Rows[i]["POSITION"].ToString();
                projectState.reporttime = ds.Tables[0].Rows[i]["REPORTTIME"].ToString();
                projectState.photo = ds.Tables[0].Rows[i]["PHOTO"].ToString();
                projectState.remark = ds.Tables[0].Rows[i]["REMARK"].ToString();
                projectState.isFinish = int.Parse(ds.Tables[0].Rows[i]["ISFINISH"].ToString());
                string exist = ds.Tables[0].Rows[i]["EXIST"].ToString();
                // A NULL EXIST reads as "" and maps to 1, which matches the filter that treats
                // NULL as present; e.g. "" gives 1 and "0" gives 0.
                projectState.exist = exist.Length == 0 ? 1 : int.Parse(exist);
                result.Add(projectState);
            }
            return result;
        }

        /// <summary>
        /// 判断ID是否为整数，防止拼接到SQL语句中的值被注入
        /// </summary>
        private static bool isNumericID(string id)
        {
            long value;
            // long.TryParse with the default style accepts an optional sign and surrounding
            // whitespace. For example, "-1" gives true, while "1.5", null, "" and values outside
            // the Int64 range give false.
            return long.TryParse(id, out value);
        }
    }
}
