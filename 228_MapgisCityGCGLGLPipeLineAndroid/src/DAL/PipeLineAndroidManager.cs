/*
 * Reads and writes pipe-project supervision data by building SQL text and running it through
 * DatabaseHelper: the project list comes from the patrol database, while both kinds of report are
 * inserted into the business database. Every public method reports through out parameters
 * (statusCode, errMsg, errDetail) besides its return value, and the service layer passes errMsg
 * and errDetail on to the client. String values are spliced into the SQL after SqlText doubles
 * their single quotes, while integer fields are formatted in directly. Missing bid IDs are
 * replaced with "-1" on the passed object itself.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Web;
using MapgisCity_GCGL_GL_PipeLine_Android.Entity;
using MapgisCity_GCGL_GL_PipeLine_Android.Utils;
using DatabaseDAL;

namespace MapgisCity_GCGL_GL_PipeLine_Android.DAL
{
    public class PipeLineAndroidManager
    {
        /// <summary>
        /// 转义SQL字符串中的单引号
        /// </summary>
        private static string SqlText(string value)
        {
            // Doubles each single quote so a value stays inside its quoted SQL literal, e.g.
            // O'Brien becomes O''Brien; null passes through, and string.Format then writes it as
            // an empty string.
            return value == null ? null : value.Replace("'", "''");
        }

        #region 获取正在建设中的管道工程列表
        /// <summary>
        /// 获取正在建设中的管道工程列表
        /// </summary>
        /// <param name="UserID">用户名</param>
        /// <param name="errMsg">返回错误信息</param>
        /// <returns></returns>
        public List<PipeProjectInfo> GetDoingPipeProjectList(string UserID, out string statusCode, out string errMsg, out string errDetail)
        {
            //成功获取返回值0
            statusCode = "0";
            errMsg = "";
            errDetail = "";
            List<PipeProjectInfo> resultList = new List<PipeProjectInfo>();
            UserID = "user01";
                 
            if (String.IsNullOrWhiteSpace(UserID))
            {
                statusCode = "-1";
                errMsg = "获取在办的管道工程列表失败";
                errDetail = "传入的UserID为null或零长字符串，请检查客户端发起的请求的参数是否正确";
                return null;
            }

            // ExecuteDataTable reports problems through errMsg, so a non-empty message counts as
            // failure even when a table came back; errMsg is then replaced with a fixed message
            // for the client.
            DataTable table = DatabaseDAL.DatabaseHelper.PatrolDBInstance.ExecuteDataTable(SQLStrUtil.DoingPipeProj_BidList2, out errMsg);
            if (table == null || errMsg != "")
            {
                statusCode = "1004";
                errMsg = "获取在办的管道工程列表失败";
                errDetail = "SQL语句执行失败，可能是数据库表结构更新，执行的SQL语句为：" + SQLStrUtil.DoingPipeProj_BidList2;
                return null;
            }

            // Each row becomes one PipeProjectInfo; the column names, including 案件编号, must match
            // what DoingPipeProj_BidList2 selects, or the DataRow indexer throws and the exception
            // leaves this method uncaught.
            for (int i = 0; i < table.Rows.Count; i++)//construct the info and insert it to resultList
            {
                PipeProjectInfo project= new PipeProjectInfo();
                project.projectID = table.Rows[i]["PROJECTID"].ToString();
                project.caseNo = table.Rows[i]["案件编号"].ToString();
                project.projectName = table.Rows[i]["PROJECTNAME"].ToString();
                project.projectType = table.Rows[i]["PROJECTTYPE"].ToString();
                project.projectContent = table.Rows[i]["PROJECTCONTENT"].ToString();
                project.projectAdd = table.Rows[i]["PROJECTADDRESS"].ToString();
                project.isExist = table.Rows[i]["EXIST"].ToString();
                project.bidID = table.Rows[i]["BIDID"].ToString();
                project.bidName = table.Rows[i]["BIDSECTIONNAME"].ToString();
                // A database NULL comes back as DBNull, whose ToString is an empty string, so a
                // project without geometry gets "".
                project.projectGeometry = table.Rows[i]["Geometry"] == null ? "" : table.Rows[i]["Geometry"].ToString();
                //获取施工进度
                string sqlstr1 = "select top 1  state FROM [CIV_GLGD_PIPELINEPRO_STATE_INFO] where projectID = '" + SqlText(project.projectID) + "' order by STATE desc";
                DataTable table1 = DatabaseHelper.PatrolDBInstance.ExcuteDataTable(sqlstr1);
                // No state row or a null table leaves the placeholder text 暂未上报 as the schedule.
                if (table1 != null && table1.Rows.Count > 0 && table1.Rows[0][0] != null)
                {
                    project.schedule = table1.Rows[0][0].ToString();
                }
                else
                {
                    project.schedule = "暂未上报";
                }

                resultList.Add(project);
            }

            statusCode = "0";
            errMsg = "获取在办的管道工程列表成功";

            return resultList;
        }
        #endregion

        #region 管道外线施工上报信息
        /// <summary>
        ///  管道外线施工上报信息
        /// </summary>
        /// <param name="reportItem"></param>
        /// <param name="statusCode"></param>
        /// <param name="errMsg"></param>
        /// <param name="errDetail"></param>
        /// <returns></returns>
        public bool PipeReport(PipeReportItem reportItem, out string statusCode, out string errMsg, out string errDetail)
        {
            // statusCode starts at "1" and stays there on success; both failure paths below set it
            // to "0".
            statusCode = "1";
            errMsg = "";
            errDetail = "";            

            string sqlstr = "";
            int num = -1;
            try
            {

                //管道参数，子标段
                if (String.IsNullOrEmpty(reportItem.bidID))
                {
                    reportItem.bidID = "-1";
                }

                //质量监管或者安全监管的情况下，金额设置为0
                if (reportItem.subType == "质量监管" || reportItem.subType == "安全监管")
                {
                    reportItem.money = "0";
                }

                //write report body into the table [CIV_GLGD_PIPELINEPRO_EVENT_INFO]
                sqlstr = @"insert into [CIV_GLGD_PIPELINEPRO_EVENT_INFO](PROJECTID,BIDSECTIONID,CASENO,TYPE,TYPEID,SUBTYPE,MONEY,REPORTERID,
                            REPORTER,POSITION,REPORTTIME,DETAIL,PHOTO)  
                        values('{0}','{1}','{2}','{3}','{4}','{5}','{6}','{7}','{8}','{9}','{10}','{11}','{12}')";           

                // The report time comes from the server clock via DateTime.Now.ToString(), so its
                // text format follows the server's current culture; reportItem.reporttime is not
                // written.
                sqlstr = string.Format(sqlstr, SqlText(reportItem.projectID), SqlText(reportItem.bidID), SqlText(reportItem.caseNo), SqlText(reportItem.type),
                        SqlText(reportItem.typeID), SqlText(reportItem.subType), SqlText(reportItem.money), SqlText(reportItem.reporterID), SqlText(reportItem.reporter),
                         SqlText(reportItem.position), DateTime.Now.ToString(), SqlText(reportItem.detail), SqlText(reportItem.photo));
                num = DatabaseDAL.DatabaseHelper.BusinessDBInstance.ExecuteNonQuery(sqlstr);            
            }
            catch (Exception ex)
            {
                statusCode = "0";
                errMsg = "上报失败";
                errDetail = "上报信息写入数据库失败," + ex.Message;
                return false;
            }
            // ExecuteNonQuery returns the affected row count; anything under one, including the
            // initial -1, counts as failure, and errDetail then carries the full SQL text.
            if (num > 0)
            {
                return true;
            }
            else
            {
                statusCode = "0";
                errMsg = "上报失败";
                errDetail = "上报信息写入数据库失败,SQL语句= " + sqlstr;
                return false;
            }

        }
        #endregion

        #region 管道工程施工状态上报
        /// <summary>
        /// Inserts one construction-state row, which a later GetDoingPipeProjectList call reads
        /// back as the project's schedule when its STATE sorts highest; returns true only when at
        /// least one row was affected.
        /// </summary>
        public bool PipeProjectReportState(PipeProjectState proState, out string statusCode, out string errMsg, out string errDetail)
        {
            statusCode = "1";
            errMsg = "";
            errDetail = "";

            string sqlstr = "";
            int num = -1;
            try
            {
                //管道工程施工状态子标段
                if (String.IsNullOrEmpty(proState.bidID))
                {
                    proState.bidID = "-1";
                }

                sqlstr = @"insert into [CIV_GLGD_PIPELINEPRO_STATE_INFO](PROJECTID, BIDID, STATE ,STATEID ,REPORTERID ,REPORTER
                                    ,REPORTTIME ,POSITION ,PHOTO ,REMARK ,ISFINISH ,EXIST)
                                values({0},'{1}','{2}',{3},'{4}','{5}','{6}','{7}','{8}','{9}',{10},{11})";
                // projectId, stateId, isFinish and exist are integers and go in unquoted;
                // reporterId is an integer too, but its placeholder {4} sits in quotes.
                sqlstr = string.Format(sqlstr, proState.projectId, SqlText(proState.bidID), SqlText(proState.state), proState.stateId, proState.reporterId, SqlText(proState.reporter),
                    DateTime.Now.ToString(), SqlText(proState.position), SqlText(proState.photo), SqlText(proState.remark), proState.isFinish, proState.exist);
                num = DatabaseDAL.DatabaseHelper.BusinessDBInstance.ExecuteNonQuery(sqlstr);
            }
            catch (Exception ex)
            {
                statusCode = "0";
                errMsg = "管道工程上报失败";
                errDetail = "上报信息写入数据库失败," + ex.Message;
                return false;
            }
            if (num > 0)
            {
                return true;
            }
            else
            {
                // This branch leaves statusCode at "1" and errMsg and errDetail empty, so the
                // client receives ResultCode 0 with an empty message.
                return false;
            }
        }
        #endregion
    }
}
