/*
 * Reads and writes pre-acceptance requests for construction projects, plus the records kept under
 * them, and links each request to a workflow case. The query methods append filter clauses to a
 * base SQL string. Each text value first goes through EscapeSql. The query can then be wrapped for
 * paging by DatabaseHelper, and each DataRow is copied into a model object. Failures come back
 * through the statusCode and errMsg out parameters or a zero or negative return, not as
 * exceptions. CreatePrjPreAcceptFlow expects pb.ID to name an existing request row, such as one
 * whose ID InsertPrjPreAccept returned. It opens the case, writes the case number into that row
 * and registers the case in the caseflow table, which other queries here join on.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using System.Data;
using System.Data.SqlClient;
using Robot;
using CityServer.Lawer;
using CityWorkFlow.Module;
using System.Text.RegularExpressions;

namespace ValsaTix
{
    /// <summary>
    /// The class holds no fields, so calls share no state beyond the database. The database methods
    /// all go through the shared DatabaseHelper.Instance, and workflow work goes through
    /// WorkFlowSupport and StartFlowManage.
    /// </summary>
    public class PreAcceptanceManageOper
    {
        /// <summary>
        /// Returns projects, each with the latest step of its project-creation workflow case if one
        /// exists. totalNum is set to the count of all matches, while the list holds one page or
        /// every row. An empty list with an empty statusCode means nothing matched. A non-empty
        /// statusCode means the query did not run or failed.
        /// </summary>
        public List<ProjectCaseInfo> GetAllPreAcceptProject(string userID, string isQueryTask, string taskName, string projectName, string easCode, Int32 pageSize, Int32 pageIndex, string sortFields, string direction, string useGasType, string approvalMan, string dateFrom, string dateTo, out Int32 totalNum, out string statusCode, out string errMsg)
        {
            totalNum = 0;
            statusCode = "";
            errMsg = "";
            List<ProjectCaseInfo> pcList = new List<ProjectCaseInfo>();
            // Checked before any SQL is built, so a caller without a user ID gets an empty list
            // and EX21001.
            if (string.IsNullOrWhiteSpace(userID))
            {
                statusCode = "EX21001";
                errMsg = "用户未登录或已退出";
                return pcList;
            }
            // For each case number, the subquery picks the highest ID0 among workflow rows of the
            // named creation flow. The LEFT JOIN therefore attaches only that latest step. A
            // project with no such case still appears, with null workflow columns. The trailing
            // "where 1=1" lets every later filter be appended as " and ...".
            string qrySql = @"SELECT
	                    LANDFLOWGLOB.案件编号,
	                    LANDFLOWGLOB.ID0,
	                    FLOWNODE.节点名称 AS 活动名称,
	                    FLOWNODE.节点ID,
                     LANDFLOWGLOB.活动ID,
                     LANDFLOWGLOB.流程ID,
                     LANDFLOWGLOB.承办人ID,
                     CIV_RENTELIN_PROJECT_MAIN.*
                    FROM
	                     CIV_RENTELIN_PROJECT_MAIN
                    LEFT JOIN CIV_RENTELIN_PROJECT_CASEFLOW ON CIV_RENTELIN_PROJECT_CASEFLOW.CaseNO = CIV_RENTELIN_PROJECT_MAIN.CASENO
                    left JOIN LANDFLOWGLOB ON CIV_RENTELIN_PROJECT_MAIN.CASENO = LANDFLOWGLOB.案件编号
                    AND LANDFLOWGLOB.ID0 IN (
	                    SELECT
		                    MAX (ID0)
	                    FROM
		                    LANDFLOWGLOB,
		                    FLOWCTRLTBL
	                    WHERE
		                    LANDFLOWGLOB.流程ID = FLOWCTRLTBL.流程ID
	                    AND FLOWCTRLTBL.流程名称 = '合肥管道_工程创建'
	                    GROUP BY
		                    LANDFLOWGLOB.案件编号
                    )
                    left JOIN FLOWNODE ON LANDFLOWGLOB.活动ID = FLOWNODE.活动ID where 1=1 ";
            // Any non-empty isQueryTask switches to task mode. That mode keeps only projects that
            // have a pre-acceptance request with a case number, and it ignores project state.
            // Otherwise only projects in the '在建' state are kept.
            if (!string.IsNullOrEmpty(isQueryTask))
            {
                qrySql += " and CIV_RENTELIN_PROJECT_MAIN.ID in ( select projectid from CIV_RENTELIN_PROJECT_PREACCEPTANCE where caseno is not null ) ";
            }
            else
            {
                qrySql += " and CIV_RENTELIN_PROJECT_MAIN.projectstate in ('在建') ";
            }
            // ProjectidLimits receives the user ID, the SQL built so far and the project ID
            // column, and its result replaces the query. It runs after the state clause and before
            // the user filters.
            qrySql = LimitsOfRank.ProjectidLimits(userID, qrySql, " CIV_RENTELIN_PROJECT_MAIN.ID ");
            if (!string.IsNullOrWhiteSpace(projectName))
            {
                // The project name is a substring match. EscapeSql only doubles quotes, so LIKE
                // still treats % and _ in the input as wildcards.
                qrySql += string.Format(" and CIV_RENTELIN_PROJECT_MAIN.PROJECTNAME like '%{0}%'", EscapeSql(projectName));
            }
            if (!string.IsNullOrWhiteSpace(easCode))
            {
                qrySql += string.Format(" and CIV_RENTELIN_PROJECT_MAIN.EASCODE = '{0}'", EscapeSql(easCode));
            }

            if (!string.IsNullOrWhiteSpace(useGasType))
            {
                qrySql += string.Format(" and CIV_RENTELIN_PROJECT_MAIN.projecttype = '{0}'", EscapeSql(useGasType));
            }
            if (!string.IsNullOrWhiteSpace(approvalMan))
            {
                qrySql += string.Format(" and CIV_RENTELIN_PROJECT_MAIN.CREATEUSER = '{0}'", EscapeSql(approvalMan));
            }
            if (!string.IsNullOrWhiteSpace(dateFrom))
            {
                // dateFrom and dateTo are passed as text and compared with CREATETIME by SQL
                // Server. Both bounds are inclusive, and either one may be given alone.
                qrySql += string.Format(" and CIV_RENTELIN_PROJECT_MAIN.CREATETIME >= '{0}'", EscapeSql(dateFrom));
            }
            if (!string.IsNullOrWhiteSpace(dateTo))
            {
                qrySql += string.Format(" and CIV_RENTELIN_PROJECT_MAIN.CREATETIME <= '{0}'", EscapeSql(dateTo));
            }
            // Counted on the filtered query before paging, so totalNum is the full match count. It
            // is set even when the sort check below rejects the request.
            totalNum = DatabaseHelper.Instance.GetRecordCount(qrySql, ref errMsg);
            DataTable queryResult;
            // Paging applies only when pageIndex and pageSize are both positive and sortFields is
            // given. Otherwise the unpaged query returns every matching row.
            if (pageIndex > 0 && pageSize > 0 && !string.IsNullOrWhiteSpace(sortFields))
            {
                // sortFields is placed into the ORDER BY as raw text, so it must match the
                // IsValidSortFields pattern first.
                if (!IsValidSortFields(sortFields))
                {
                    statusCode = "EX310002";
                    errMsg = "查询数据失败,排序字段无效";
                    return pcList;
                }
                // With pageSize 10 and pageIndex 3, iBeginNum is 10*2+1 = 21 and iEndNum is 10*3+1
                // = 31. Only the exact string "desc" asks GetPagedQuerySql2 for descending order;
                // any other direction value passes false.
                int iBeginNum = pageSize * (pageIndex - 1) + 1;//额外在查询出一条记录，为了标记是否存在下一页
                int iEndNum = pageSize * pageIndex + 1;
                qrySql = DatabaseHelper.Instance.Oper.GetPagedQuerySql2(qrySql, sortFields, iBeginNum, iEndNum, direction == "desc");
            }
            queryResult = DatabaseHelper.Instance.ExecuteDataTable(qrySql, ref errMsg);
            // A null table counts as failure, and so does any text left in errMsg by the helper
            // calls. The helper text is appended to the message.
            if (queryResult == null || errMsg != "")
            {
                statusCode = "EX310002";
                errMsg = "查询数据失败" + errMsg;
                return pcList;
            }


            // Dates are cut to yyyy-MM-dd. CaseNO and StepID come from the LEFT JOINed workflow
            // columns, so they reflect the creation case, if any, and not a pre-acceptance case.
            // ProjectID comes from the project table's own ID column.
            for (int j = 0; j < queryResult.Rows.Count; j++)
            {
                ProjectCaseInfo pcInfo = new ProjectCaseInfo();
                DataRow item = queryResult.Rows[j];
                pcInfo.ProjectName = DBTool.ToString(item["PROJECTNAME"]);
                pcInfo.EasCode = DBTool.ToString(item["EASCODE"]);
                pcInfo.ProjectPlace = DBTool.ToString(item["PROJECTADDR"]);
                pcInfo.ProjectState = DBTool.ToString(item["PROJECTSTATE"]);
                pcInfo.ProjectNO = DBTool.ToString(item["PROJECTCODE"]);
                pcInfo.UseGasType = DBTool.ToString(item["projecttype"]);
                pcInfo.CaseNO = DBTool.ToString(item["案件编号"]);
                pcInfo.ApprovalMan = DBTool.ToString(item["CREATEUSER"]);
                pcInfo.ApprovalTime = DBTool.ToDateString(item["CREATETIME"], "yyyy-MM-dd");
                pcInfo.StepID = DBTool.ToString(item["ID0"]);
                pcInfo.PlanFinishTime = DBTool.ToDateString(item["PLANFINISHTIME"], "yyyy-MM-dd");
                pcInfo.ProjectID = DBTool.ToString(item["ID"]);
                pcList.Add(pcInfo);
            }
            return pcList;
        }

        /// <summary>
        /// Returns the new case number, or "" with a status code. The steps run in order and are
        /// not wrapped in a transaction. A failure after WFCreateNewCase still returns "", but the
        /// case and the project status change remain.
        /// </summary>
        public string CreatePrjPreAcceptFlow(string userID, ProjectPreacceptance pb, out string statusCode, out string errMsg)
        {
            statusCode = "";
            errMsg = "";
            string Stage = pb.Stage;
            // This check uses IsNullOrEmpty, so a whitespace-only user ID passes here, unlike in
            // GetAllPreAcceptProject.
            if (string.IsNullOrEmpty(userID))
            {
                statusCode = "EX21001";
                errMsg = "用户未登录或已退出";
                return "";
            }
            //step1：查询管道预验收收集流程ID
            string flowName = "竣工验收预验";
            // The flow is found by its name. A result below 1 means no flow with that name was
            // found, and nothing is written.
            int flowID = WorkFlowSupport.GetFlowIDByName(flowName);
            if (flowID < 1)
            {
                statusCode = "EX21002";
                errMsg = "错误的流程ID";
                return "";
            }

            var firstActiveID = WorkFlowSupport.GetFirstActiveIDByFlowID(flowID);
            var undeTake = WorkFlowSupport.GetDefaultUndertakeman(Convert.ToInt32(firstActiveID));
            string newCaseID = "";
            int iUser = 0;
            // If userID is not numeric, TryParse leaves iUser at 0, and 0 is passed as the
            // creating user.
            int.TryParse(userID, out iUser);
            // Receives the flow name, the numeric user, pb.NextUserID and two label strings. An
            // empty result means no case was created, and nothing else has been done yet.
            newCaseID = WorkFlowSupport.WFCreateNewCase(flowName, iUser, pb.NextUserID, "竣工验收预验", "预验收申请");
            if (string.IsNullOrEmpty(newCaseID))
            {
                statusCode = "EX21002";
                errMsg = "创建工程预验工作流案卷失败";
                return "";
            }
            // Sets the project's main status to '预验收' before the case number is stored. Its result
            // is not checked.
            FlowManageOper.UpdateProjectMainStatus("预验收", pb.ProjectID.ToString());
            // Links the request row with ID pb.ID to the new case. An ID that matches no row
            // updates 0 rows, and that still counts as success below.
            string editSql = @"update CIV_RENTELIN_PROJECT_PREACCEPTANCE set CaseNO = '{0}' where ID = '{1}'";
            editSql = string.Format(editSql, newCaseID, pb.ID);
            // Fails only on a negative count or helper error text. A zero-row update does not stop
            // the method.
            if (DatabaseHelper.Instance.ExecuteNonQuery(editSql, out errMsg) < 0 || !string.IsNullOrEmpty(errMsg))
            {
                statusCode = "EX21000";
                errMsg = "业务信息写入失败," + errMsg;
                return "";
            }
            // Registers the case with FinishFlag 0 and EXIST 1.
            // GetLatestPrjPreAcceptInfoWithPaging reads FinishFlag 0 as '在办' and 1 as '结案', and
            // GetProjectAcceptDetails returns FinishFlag with each case.
            string insertCaseFlowSql = @"insert into CIV_RENTELIN_PROJECT_CASEFLOW (ProjectID,CaseNO,CreateTime,FinishFlag,EXIST) values (
                                                     {0},'{1}','{2}',{3},{4})";
            insertCaseFlowSql = string.Format(insertCaseFlowSql,
                                                                pb.ProjectID, newCaseID, DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss"), 0, 1);
            if (DatabaseHelper.Instance.ExecuteNonQuery(insertCaseFlowSql, out errMsg) < 0 || errMsg != "")
            {
                statusCode = "EX21006";
                errMsg = "插入工作流辅助表失败" + errMsg;
                return "";
            }
            //++新建案卷并写入数据库后，自动发送阅读件
            if (pb.FlowMessages.Count > 0)
            {
                // Every message is stamped with the new case number before sending.
                // SendMultiMessage writes statusCode and errMsg, but the case number is still
                // returned, so a caller can get a valid case together with a non-empty statusCode.
                ProjectMessageOper oper = new ProjectMessageOper();
                List<ProjectMessageInfo> list = new List<ProjectMessageInfo>();
                for (int i = 0; i < pb.FlowMessages.Count; i++)
                {
                    ProjectMessageInfo temp = pb.FlowMessages[i];
                    temp.CASENO = newCaseID;
                    list.Add(temp);
                }
                oper.SendMultiMessage(list, out statusCode, out errMsg);
            }
            return newCaseID;
        }

        /// <summary>
        /// 更新项目预验收申请单
        /// </summary>
        /// <param name="userID"></param>
        /// <param name="pb"></param>
        /// <param name="statusCode"></param>
        /// <param name="errMsg"></param>
        /// <returns>-1:更新失败；1:更新成功</returns>
        public int UpdatePrjPreAccept(string userID, ProjectPreacceptance pb, out string statusCode, out string errMsg)
        {
            // Starts at 1, so a stage that writes nothing, or a zero-row update, still reports
            // success. Only a write error returns -1.
            int result = 1;
            statusCode = "";
            errMsg = "";
            string Stage = pb.Stage;
            // The stage chooses which row is updated. The entry stage matches by request ID, and
            // the in-progress stage matches by case number.
            switch (Stage)
            {
                // Matches pb.ID and updates the row only when ispart is '否'. Partial rows are left
                // unchanged, and that is still reported as 1.
                case "预验收申请-入口":
                    string updateSql2 = @"update CIV_RENTELIN_PROJECT_PREACCEPTANCE set ProjectID = '{0}',LAUNCHUNIT = '{1}',LAUNCHMAN = '{2}',LAUNCHMANID = '{3}',LAUNCHTIME = '{4}',CASENO = '{5}',DESCRIPTION = '{6}',LAUNCHUNITID = '{7}' where ID = {8} and ispart='否'";
                    updateSql2 = string.Format(updateSql2, pb.ProjectID, EscapeSql(pb.LAUNCHUNIT), EscapeSql(pb.LAUNCHMAN), pb.LAUNCHMANID, EscapeSql(pb.LAUNCHTIME), EscapeSql(pb.CaseNO), EscapeSql(pb.DESCRIPTION), pb.LAUNCHUNITID, pb.ID);
                    if (DatabaseHelper.Instance.ExecuteNonQuery(updateSql2, out errMsg) < 0 || !string.IsNullOrEmpty(errMsg))
                    {
                        result = -1;
                        statusCode = "EX21000";
                        errMsg = "业务信息写入失败,错误:" + errMsg;
                        return result;
                    }
                    break;
                case "预验收申请-在办":
                    // The WHERE clause uses pb.CaseNO, which is also the value written to CASENO.
                    // A case number therefore cannot be changed through this branch.
                    string updateSql = @"update CIV_RENTELIN_PROJECT_PREACCEPTANCE set ProjectID = '{0}',LAUNCHUNIT = '{1}',LAUNCHMAN = '{2}',LAUNCHMANID = '{3}',LAUNCHTIME = '{4}',CASENO = '{5}',DESCRIPTION = '{6}',LAUNCHUNITID = '{7}' where CASENO = '{8}'";
                    updateSql = string.Format(updateSql, pb.ProjectID, EscapeSql(pb.LAUNCHUNIT), EscapeSql(pb.LAUNCHMAN), pb.LAUNCHMANID, EscapeSql(pb.LAUNCHTIME), EscapeSql(pb.CaseNO), EscapeSql(pb.DESCRIPTION), pb.LAUNCHUNITID, EscapeSql(pb.CaseNO));
                    if (DatabaseHelper.Instance.ExecuteNonQuery(updateSql, out errMsg) < 0 || !string.IsNullOrEmpty(errMsg))
                    {
                        result = -1;
                        statusCode = "EX21000";
                        errMsg = "业务信息写入失败,错误:" + errMsg;
                        return result;
                    }
                    break;
                case "填写预验相关内容":
                    string sql = @"";
                    if (DatabaseHelper.Instance.ExecuteNonQuery(sql, out errMsg) < 0 || !string.IsNullOrEmpty(errMsg))
                    {
                        result = -1;
                        statusCode = "EX21000";
                        errMsg = "业务信息写入失败,错误:" + errMsg;
                        return result;
                    }
                    break;
                // '现场确认' and any unlisted stage fall through without a database call and return 1.
                case "现场确认":
                    break;
                default:
                    break;
            }
            return result;
        }

        /// <summary>
        /// 新增预验收申请记录
        /// </summary>
        /// <param name="userID"></param>
        /// <param name="pbList"></param>
        /// <param name="strStatusCode"></param>
        /// <param name="strErrMsg"></param>
        /// <returns></returns>
        public int InsertPrjPreAcceptRecords(string userID, List<ProjectPreacceptanceRecord> pbList, out string strStatusCode, out string strErrMsg)
        {
            // Builds one INSERT per record and runs them together as a single semicolon-joined
            // batch. An empty list makes no database call and returns 0. strStatusCode is left
            // empty in every case, so any error shows only in strErrMsg and the returned count.
            int iResult = 0;
            strStatusCode = "";
            strErrMsg = "";
            List<string> sqlList = new List<string>();
            foreach (var pb in pbList)
            {
                string insertSql = @"insert into CIV_RENTELIN_PROJECT_PREACCEPTANCE_RECORD (ProjectID,CASENO,LAUNCHUNIT,LAUNCHMAN,LAUNCHMANID,LAUNCHTIME,PREACCEPTANCE_CONTENT,PREACCEPTANCE_DESCRIPTION,PREACCEPTANCE_TIME) values ('{0}','{1}','{2}','{3}','{4}','{5}','{6}','{7}','{8}')";
                // Writes PREACCEPTANCE_TIME on the record itself, whereas AddPrjPreAcceptRecord
                // stores that time on the parent request instead.
                insertSql = string.Format(insertSql, pb.ProjectID, EscapeSql(pb.CaseNO), EscapeSql(pb.LAUNCHUNIT), EscapeSql(pb.LAUNCHMAN), pb.LAUNCHMANID, EscapeSql(pb.LAUNCHTIME), EscapeSql(pb.PREACCEPTANCE_CONTENT), EscapeSql(pb.PREACCEPTANCE_DESCRIPTION), EscapeSql(pb.PREACCEPTANCE_TIME));
                sqlList.Add(insertSql);
            }
            if (sqlList.Count > 0)
            {
                string sql = string.Join(";",sqlList);
                iResult = DatabaseHelper.Instance.ExecuteNonQueryMul(sql,ref strErrMsg);
            }
            return iResult;
        }

        /// <summary>
        /// 新增预验收申请单
        /// </summary>
        /// <param name="userID"></param>
        public int InsertPrjPreAccept(string userID, ProjectPreacceptance pb, out string strStatusCode, out string strErrMsg)
        {
            strStatusCode = "";
            strErrMsg = "";
            string insertSql = @"insert into CIV_RENTELIN_PROJECT_PREACCEPTANCE (ProjectID,LAUNCHUNIT,LAUNCHMAN,LAUNCHMANID,LAUNCHTIME,CASENO,DESCRIPTION,LAUNCHUNITID) values ('{0}','{1}','{2}','{3}','{4}','{5}','{6}','{7}')";
            insertSql = string.Format(insertSql, pb.ProjectID, EscapeSql(pb.LAUNCHUNIT), EscapeSql(pb.LAUNCHMAN), pb.LAUNCHMANID, EscapeSql(pb.LAUNCHTIME), EscapeSql(pb.CaseNO), EscapeSql(pb.DESCRIPTION), pb.LAUNCHUNITID);
            // The return value is the ID generated by this insert, or 0 if the insert fails.
            insertSql += "; select isnull(SCOPE_IDENTITY(),0) as mid";
            // The batch runs the insert and then the SELECT. The identity therefore comes back as
            // the only row of the returned table.
            DataTable dt = DatabaseHelper.Instance.ExecuteDataTable(insertSql, ref strErrMsg);
            int newId = 0;
            // The checks short-circuit in order. The null test guards Rows, and the row count
            // guards Rows[0]. A non-numeric or zero identity is also treated as failure, so 0
            // always means nothing usable was inserted.
            if (dt == null || dt.Rows.Count < 1 || !string.IsNullOrEmpty(strErrMsg) || !int.TryParse(dt.Rows[0]["mid"].ToString(), out newId) || newId < 1)
            {
                strStatusCode = "EX21000";
                strErrMsg = "业务信息写入失败," + strErrMsg;
                return 0;
            }
            return newId;
        }
        /// <summary>
        /// 查询预验收申请单
        /// </summary>
        /// <param name="caseNO"></param>
        /// <param name="projectID"></param>
        public List<ProjectPreacceptance> GetLatestPrjPreAcceptInfo(string caseNO, string projectID, out string statusCode, out string errMsg)
        {
            // Returns request rows filtered by case number and/or project. When projectID is
            // given, only that project's highest-ID row can match. If caseNO is also given and
            // belongs to an older row, the result is empty. With both empty, every row in the
            // table is returned.
            List<ProjectPreacceptance> list = new List<ProjectPreacceptance>();
            statusCode = "";
            errMsg = "";
            try
            {
                string query = @"SELECT ID,ProjectID,LAUNCHUNIT,LAUNCHUNITID,LAUNCHMAN,LAUNCHMANID,LAUNCHTIME,CASENO,TASKTYPE,TASKNAME,POSITION,TASKPROPERTY,TASKCODE,REPORT,PIPE_OPRATE_UNIT,PIPE_OPRATE_UNITID,PRODUCE_TECH_UNIT,PRODUCE_TECH_UNITID,BUILD_OPINION,BUILD_MAN,BUILD_MANID,BUILD_DEPART,BUILD_DEPARTID,BUILD_REMARK,PIPE_OPRATE_MAN,PIPE_OPRATE_MANID,PIPE_OPRATE_OPINION,PIPE_OPRATE_REMARK,PRODUCE_TECH_MAN,PRODUCE_TECH_MANID,PRODUCE_TECH_OPINION,PRODUCE_TECH_REMARK,SENTMAPTASK from CIV_RENTELIN_PROJECT_PREACCEPTANCE";
                // The first filter present opens with "where" and the second with "and", so either
                // filter may be given alone.
                if (!string.IsNullOrEmpty(caseNO))
                {
                    query += string.Format(" where CaseNO = '{0}'", EscapeSql(caseNO));
                }
                if (!string.IsNullOrEmpty(projectID))
                {
                    query += string.Format(string.IsNullOrEmpty(caseNO) ? @" where projectID = '{0}'
                                            AND id = ( SELECT MAX (id) FROM CIV_RENTELIN_PROJECT_PREACCEPTANCE WHERE projectID = '{1}' )" : @" and projectID = '{0}'
                                            AND id = ( SELECT MAX (id) FROM CIV_RENTELIN_PROJECT_PREACCEPTANCE WHERE projectID = '{1}' )", EscapeSql(projectID), EscapeSql(projectID));
                }
                DataTable dt = DatabaseHelper.Instance.ExecuteDataTable(query, ref errMsg);
                // An empty result sets EX21001 with a "no info" message. Any exception also ends
                // in the catch with EX21001, so that code alone does not tell an empty result from
                // an error.
                if (dt.Rows.Count > 0)
                {
                    foreach (DataRow item in dt.Rows)
                    {
                        // A column is converted only if its text is all digits; anything else
                        // becomes 0. For example, "12" gives 12, while "" (from a null) or "-3"
                        // gives 0. A digit string too large for Int32 makes Convert throw, and the
                        // catch reports it.
                        ProjectPreacceptance pb = new ProjectPreacceptance()
                        {
                            ID = Regex.IsMatch(item["ID"].ToString(), @"^\d+$") ? Convert.ToInt32(item["ID"].ToString()) : 0,
                            ProjectID = Regex.IsMatch(item["ProjectID"].ToString(), @"^\d+$") ? Convert.ToInt32(item["ProjectID"].ToString()) : 0,
                            LAUNCHUNIT = item["LAUNCHUNIT"].ToString(),
                            LAUNCHUNITID = Regex.IsMatch(item["LAUNCHUNITID"].ToString(), @"^\d+$") ? Convert.ToInt32(item["LAUNCHUNITID"].ToString()) : 0,
                            LAUNCHMAN = item["LAUNCHMAN"].ToString(),
                            LAUNCHMANID = Regex.IsMatch(item["LAUNCHMANID"].ToString(), @"^\d+$") ? Convert.ToInt32(item["LAUNCHMANID"].ToString()) : 0,
                            LAUNCHTIME = DBTool.ToDateString(item["LAUNCHTIME"], "yyyy-MM-dd"),
                            CaseNO = item["CASENO"].ToString(),
                        };
                        list.Add(pb);
                    }
                }
                else
                {
                    statusCode = "EX21001";
                    errMsg = "暂无预验信息";
                }

            }
            catch (Exception ex)
            {
                statusCode = "EX21001";
                errMsg = ex.Message.ToString();
            }
            return list;
        }

        /// <summary>
        /// 查询预验收记录，按ID倒序返回，caseNO和projectID必须有一项有值
        /// </summary>
        /// <param name="caseNO"></param>
        /// <param name="projectID"></param>
        /// <param name="statusCode"></param>
        /// <param name="errMsg"></param>
        /// <returns></returns>
        public List<ProjectPreacceptanceRecord> GetLatestPrjPreAcceptRecordInfo(string caseNO, string projectID, out string statusCode, out string errMsg)
        {
            // Results are newest first. The code does not enforce the summary's rule that one of
            // caseNO or projectID is needed: with both empty, every record is returned.
            List<ProjectPreacceptanceRecord> recordList = new List<ProjectPreacceptanceRecord>();
            statusCode = "";
            errMsg = "";
            try
            {
                string qrySql = @"select ID,ProjectID,CASENO,LAUNCHUNIT,LAUNCHMAN,LAUNCHMANID,LAUNCHTIME,PREACCEPTANCE_CONTENT,PREACCEPTANCE_DESCRIPTION,PREACCEPTANCE_PICS,PREACCEPTANCE_MAN,PREACCEPTANCE_MANID,PREACCEPTANCE_TIME,ISQUALIFIED,ISSUPERVISIONINFIELD,PREACCEPTANCE_FILL_TIME,ISNOTQUALIFIED_REASON from CIV_RENTELIN_PROJECT_PREACCEPTANCE_RECORD";
                if (!string.IsNullOrEmpty(caseNO))
                {
                    qrySql += string.Format(" where CaseNO = '{0}' ", EscapeSql(caseNO));
                }
                if (!string.IsNullOrEmpty(projectID))
                {
                    qrySql += string.Format(string.IsNullOrEmpty(caseNO) ? " where projectID = '{0}' " : " and projectID = '{0}' ", EscapeSql(projectID));
                }
                qrySql += " order by id desc";
                DataTable dt = DatabaseHelper.Instance.ExecuteDataTable(qrySql, ref errMsg);
                if (dt.Rows.Count > 0)
                {
                    foreach (DataRow item in dt.Rows)
                    {
                        // PREACCEPTANCE_FILL_TIME keeps seconds, while the other dates are cut to
                        // yyyy-MM-dd. ID fields use the same all-digits rule as
                        // GetLatestPrjPreAcceptInfo.
                        ProjectPreacceptanceRecord pb = new ProjectPreacceptanceRecord()
                        {
                            ID = Regex.IsMatch(item["ID"].ToString(), @"^\d+$") ? Convert.ToInt32(item["ID"].ToString()) : 0,
                            ProjectID = Regex.IsMatch(item["ProjectID"].ToString(), @"^\d+$") ? Convert.ToInt32(item["ProjectID"].ToString()) : 0,
                            LAUNCHUNIT = item["LAUNCHUNIT"].ToString(),
                            LAUNCHMAN = item["LAUNCHMAN"].ToString(),
                            LAUNCHMANID = Regex.IsMatch(item["LAUNCHMANID"].ToString(), @"^\d+$") ? Convert.ToInt32(item["LAUNCHMANID"].ToString()) : 0,
                            LAUNCHTIME = DBTool.ToDateString(item["LAUNCHTIME"], "yyyy-MM-dd"),
                            CaseNO = item["CASENO"].ToString(),
                            PREACCEPTANCE_TIME = DBTool.ToDateString(item["PREACCEPTANCE_TIME"], "yyyy-MM-dd"),
                            PREACCEPTANCE_CONTENT = item["PREACCEPTANCE_CONTENT"].ToString(),
                            PREACCEPTANCE_DESCRIPTION = item["PREACCEPTANCE_DESCRIPTION"].ToString(),
                            PREACCEPTANCE_PICS = item["PREACCEPTANCE_PICS"].ToString(),
                            PREACCEPTANCE_MAN = item["PREACCEPTANCE_MAN"].ToString(),
                            PREACCEPTANCE_MANID = Regex.IsMatch(item["PREACCEPTANCE_MANID"].ToString(), @"^\d+$") ? Convert.ToInt32(item["PREACCEPTANCE_MANID"].ToString()) : 0,
                            PREACCEPTANCE_FILL_TIME = DBTool.ToDateString(item["PREACCEPTANCE_FILL_TIME"], "yyyy-MM-dd HH:mm:ss"),
                            ISQUALIFIED = item["ISQUALIFIED"].ToString(),
                            ISSUPERVISIONINFIELD = item["ISSUPERVISIONINFIELD"].ToString(),
                            ISNOTQUALIFIED_REASON = item["ISNOTQUALIFIED_REASON"].ToString()
                        };
                        recordList.Add(pb);
                    }
                }
                else
                {
                    statusCode = "EX21001";
                    errMsg = "暂无预验项目信息";
                }

            }
            catch (Exception ex)
            {
                statusCode = "EX21001";
                errMsg = ex.Message.ToString();
            }
            return recordList;
        }

        /// <summary>
        /// 新增预验申请单记录
        /// </summary>
        /// <param name="pb"></param>
        public int AddPrjPreAcceptRecord(ProjectPreacceptanceRecord pb)
        {
            // Runs a batch that inserts the record and then copies PREACCEPTANCE_TIME onto the
            // request rows with the same case number. Exceptions are swallowed, so 0 can mean
            // either no rows or an error.
            int count = 0;
            try
            {
                string insertSql = string.Format(@"insert into CIV_RENTELIN_PROJECT_PREACCEPTANCE_RECORD (ProjectID,CASENO,LAUNCHUNIT,LAUNCHMAN,LAUNCHMANID,LAUNCHTIME,PREACCEPTANCE_CONTENT,PREACCEPTANCE_DESCRIPTION) values ('{0}','{1}','{2}','{3}','{4}','{5}','{6}','{7}'); update CIV_RENTELIN_PROJECT_PREACCEPTANCE set PREACCEPTANCE_TIME = '{8}' where caseno = '{9}'; ", pb.ProjectID, EscapeSql(pb.CaseNO), EscapeSql(pb.LAUNCHUNIT), EscapeSql(pb.LAUNCHMAN), pb.LAUNCHMANID, EscapeSql(pb.LAUNCHTIME), EscapeSql(pb.PREACCEPTANCE_CONTENT), EscapeSql(pb.PREACCEPTANCE_DESCRIPTION), EscapeSql(pb.PREACCEPTANCE_TIME), EscapeSql(pb.CaseNO));

                count = DatabaseHelper.Instance.ExecuteNonQuery(insertSql);

            }
            catch (Exception)
            {

            }
            return count;
        }

        /// <summary>
        /// 删除预验申请单记录
        /// </summary>
        /// <param name="pb"></param>
        public int DeletePrjPreAcceptRecord(ProjectPreacceptanceRecord pb)
        {
            // Deletes by record ID alone. ID is numeric, so it is written without quotes. Any
            // exception is swallowed and gives 0.
            int count = 0;
            try
            {
                string insertSql = string.Format(@"delete from CIV_RENTELIN_PROJECT_PREACCEPTANCE_RECORD where ID = {0}", pb.ID);
                count = DatabaseHelper.Instance.ExecuteNonQuery(insertSql);
            }
            catch (Exception)
            {

            }
            return count;
        }


        /// <summary>
        /// 根据条件查询预验收信息
        /// </summary>
        /// <param name="stage"></param>
        /// <param name="projectID"></param>
        /// <param name="CaseNO"></param>
        /// <param name="pageSize"></param>
        /// <param name="pageIndex"></param>
        /// <param name="statusCode"></param>
        /// <param name="errMsg"></param>
        public List<ProjectPreacceptance> GetLatestPrjPreAcceptInfoWithPaging(string stage, string projectID, string CaseNO,string planStartDateFrom,string planStartDateTo,string caseStatus, Int32 pageSize, Int32 pageIndex, string sortFields, string direction, out Int32 totalNum, out string statusCode, out string errMsg)
        {
            // stage chooses the query shape. '预验入口' narrows the base query, and '已结案预验' replaces
            // it with a joined query. '在办箱' adds a case filter, and '部分预验在办箱' replaces the query
            // with a case-only one. Any other stage, or a missing ID for a stage, leaves the
            // unfiltered base query, which returns the whole table.
            List<ProjectPreacceptance> list = new List<ProjectPreacceptance>();
            statusCode = "";
            errMsg = "";
            totalNum = 0;
            try
            {
                string query = string.Format(@"select * from CIV_RENTELIN_PROJECT_PREACCEPTANCE where 1=1");
                // Keeps only the project's highest-ID row. LEN(NULL) and NULL <> '是' are not true
                // in SQL, so a row passes only when CASENO is a non-null empty string and ISPART
                // is non-null and not '是'.
                if (stage == "预验入口" && !string.IsNullOrEmpty(projectID))
                {
                    query += string.Format(@" and ProjectID = '{0}' 
                                                AND id = ( SELECT MAX (id) FROM CIV_RENTELIN_PROJECT_PREACCEPTANCE WHERE ProjectID = '{1}' ) and len(CASENO) < 1  and ISPART <>'是'", EscapeSql(projectID), EscapeSql(projectID));
                }
                // CaseStatus is '结案' for FinishFlag 1, '在办' for 0, and null for any other value.
                // The inner WHERE keeps only requests with a caseflow row, and the caseStatus
                // filter compares against these two words.
                if(stage == "已结案预验")
                {
                    query = @"SELECT ID, projectname, projectaddr, eascode, 
                        ProjectID,LAUNCHUNIT,LAUNCHMAN,LAUNCHMANID,LAUNCHTIME,CASENO,DESCRIPTION,PREACCEPTANCE_TIME, LAUNCHUNITID, 
                        CaseStatus,PARTADDRDES,PARTDESCRIPTION FROM ( SELECT confirm.*, main.projectname, main.projectaddr, main.eascode, CASE WHEN caseflow.finishflag = 1 THEN '结案' WHEN caseflow.finishflag = 0 THEN '在办' END AS 'CaseStatus' FROM CIV_RENTELIN_PROJECT_PREACCEPTANCE confirm 
                        LEFT JOIN CIV_RENTELIN_PROJECT_main main ON main.id = confirm.ProjectID 
                        left join CIV_RENTELIN_PROJECT_CASEFLOW caseflow ON confirm.caseno = caseflow.caseno where caseflow.caseno is not null ) t WHERE 1 = 1";
                    if (!string.IsNullOrEmpty(projectID))
                    {
                        query += string.Format(@" and ProjectID = '{0}'", EscapeSql(projectID));
                    }
                    if (!string.IsNullOrEmpty(planStartDateFrom))
                    {
                        query += string.Format(@" and  PLANSTARTTIME >= '{0}'", EscapeSql(planStartDateFrom));
                    }
                    if (!string.IsNullOrEmpty(planStartDateTo))
                    {
                        query += string.Format(@" and  PLANSTARTTIME <= '{0}'", EscapeSql(planStartDateTo));
                    }
                    if (!string.IsNullOrEmpty(caseStatus))
                    {
                        query += string.Format(@" and  caseStatus = '{0}'", EscapeSql(caseStatus));
                    }
                }
                if (stage =="在办箱"&& !string.IsNullOrEmpty(CaseNO))
                {
                    query += string.Format(@" and CaseNO = '{0}'", EscapeSql(CaseNO));
                }
                // This check runs last, so for this stage it discards anything built above and
                // queries by case number alone.
                if (stage == "部分预验在办箱" && !string.IsNullOrWhiteSpace(CaseNO))
                {
                    query = "";
                    query += string.Format(@"select * from [CIV_RENTELIN_PROJECT_PREACCEPTANCE] where 1=1  and caseno = '{0}'", EscapeSql(CaseNO));
                }

                // Counted before paging. It uses the same begin/end arithmetic as
                // GetAllPreAcceptProject, so pageSize 10 with pageIndex 2 gives 11 and 21.
                totalNum = DatabaseHelper.Instance.GetRecordCount(query, ref errMsg);
                if (pageIndex > 0 && pageSize > 0 && !string.IsNullOrWhiteSpace(sortFields))
                {
                    if (!IsValidSortFields(sortFields))
                    {
                        statusCode = "EX310002";
                        errMsg = "查询数据失败,排序字段无效";
                        return list;
                    }
                    int iBeginNum = pageSize * (pageIndex - 1) + 1;//额外在查询出一条记录，为了标记是否存在下一页
                    int iEndNum = pageSize * pageIndex + 1;
                    query = DatabaseHelper.Instance.Oper.GetPagedQuerySql2(query, sortFields, iBeginNum, iEndNum, direction == "desc");
                }
                DataTable dt = DatabaseHelper.Instance.ExecuteDataTable(query, ref errMsg);
                if (dt == null || errMsg != "")
                {
                    statusCode = "EX310002";
                    errMsg = "查询数据失败" + errMsg;
                    return list;
                }
                if (dt.Rows.Count > 0)
                {
                    foreach (DataRow item in dt.Rows)
                    {
                        // Every query shape must return the PARTADDRDES and PARTDESCRIPTION
                        // columns. A missing column throws, and the catch reports EX21001.
                        // LAUNCHTIME keeps seconds here, unlike in the other request reads.
                        ProjectPreacceptance pb = new ProjectPreacceptance()
                        {
                            ID = Regex.IsMatch(item["ID"].ToString(), @"^\d+$") ? Convert.ToInt32(item["ID"].ToString()) : 0,
                            ProjectID = Regex.IsMatch(item["ProjectID"].ToString(), @"^\d+$") ? Convert.ToInt32(item["ProjectID"].ToString()) : 0,
                            LAUNCHUNIT = item["LAUNCHUNIT"].ToString(),
                            LAUNCHUNITID = Regex.IsMatch(item["LAUNCHUNITID"].ToString(), @"^\d+$") ? Convert.ToInt32(item["LAUNCHUNITID"].ToString()) : 0,
                            LAUNCHMAN = item["LAUNCHMAN"].ToString(),
                            LAUNCHMANID = Regex.IsMatch(item["LAUNCHMANID"].ToString(), @"^\d+$") ? Convert.ToInt32(item["LAUNCHMANID"].ToString()) : 0,
                            LAUNCHTIME = DBTool.ToDateString(item["LAUNCHTIME"].ToString(), "yyyy-MM-dd HH:mm:ss"),
                            CaseNO = item["CASENO"].ToString(),
                            DESCRIPTION = item["DESCRIPTION"].ToString(),
                            PREACCEPTANCE_TIME = DBTool.ToDateString(item["PREACCEPTANCE_TIME"].ToString(), "yyyy-MM-dd"),
                            POSITION_DESCRIPTION = item["PARTADDRDES"].ToString(),
                            PARTDESCRIPTION = item["PARTDESCRIPTION"].ToString(),
                        };
                        // Only the '已结案预验' query selects project name, EAS code and CaseStatus, so
                        // these columns are read only for that stage.
                        if (stage == "已结案预验")
                        {
                            pb.ProjectName = item["ProjectName"].ToString();
                            pb.EasCode = item["EasCode"].ToString();
                            pb.CaseStatus = item["CaseStatus"].ToString();
                        }
                        list.Add(pb);
                    }
                }
                else
                {
                    statusCode = "EX21001";
                    errMsg = "暂无预验信息";
                }
            }
            catch (Exception ex)
            {
                statusCode = "EX21001";
                errMsg = ex.Message.ToString();
            }
            return list;
        }
        /// <summary>
        /// Lists workflow cases for pre-acceptance requests and for acceptance detail rows. Each
        /// case comes with its current step, current handler, finish time and the project's state.
        /// The list is ordered by launch time, newest first. Cases that fail to match any latest
        /// workflow step are dropped by the outer "CaseNO is not null".
        /// </summary>
        public List<ReportQueryModel> GetProjectAcceptDetails(string projectID, string changeType, out string statusCode, out string errMsg)
        {
            statusCode = "";
            errMsg = "";
            List<ReportQueryModel> list = new List<ReportQueryModel>();
            // Each half joins its case to the highest id0 row per case number over all flows. The
            // flow table is joined with 流程状态 = 1 inside the ON clause, so rows whose flow is not
            // in that state stay but have a null 流程名称. UNION also removes rows that are identical
            // across both halves.
            string sql = @"select * from (
                            SELECT
	                            preaccept.ProjectID,
                                main.PROJECTSTATE,
	                            preaccept.LAUNCHMAN AS 发起人,
	                            preaccept.LAUNCHTIME AS 发起时间,
	                            t.*
                            FROM
	                            CIV_RENTELIN_PROJECT_PREACCEPTANCE preaccept
                                left join 
	                            CIV_RENTELIN_PROJECT_MAIN main
	                            on main.ID = preaccept.ProjectID
                            LEFT JOIN (
	                            SELECT
		                            ctl.流程名称,
		                            node.节点名称 AS 当前节点,
		                            users.名称 AS 当前办理人,
		                            land.办结时间,
		                            land.案件编号 AS CaseNO,
		                            land.现状标志,
		                            land.历史标志,
		                            caseflow.FinishFlag
	                            FROM
		                            landflowglob land
	                            LEFT JOIN FLOWCTRLTBL ctl ON land.流程ID = ctl.[流程ID]
	                            AND ctl.[流程状态] = 1
	                            LEFT JOIN flownode node ON node.活动ID = land.活动iD
	                            AND node.流程ID = land.流程ID
	                            LEFT JOIN FLOW_USERS users ON land.承办人id = users.用户id
	                            LEFT JOIN CIV_RENTELIN_PROJECT_CASEFLOW caseflow ON land.案件编号 = caseflow.CaseNO
	                            WHERE
		                            land.id0 IN (
			                            SELECT
				                            MAX (id0)
			                            FROM
				                            landflowglob
			                            GROUP BY
				                            landflowglob.案件编号
		                            )
                            ) t ON preaccept.CaseNO = t.CaseNO
                        union
                            SELECT
	                            accept.ProjectID,
                                 main.PROJECTSTATE,
	                            accept.LAUNCHMAN AS 发起人,
	                            accept.LAUNCHTIME AS 发起时间,
	                            t.*
                            FROM
	                            (
                            select 
	                            detail.*,
	                            acceptance.LAUNCHMAN,
	                            acceptance.LAUNCHMANID,
	                            acceptance.LAUNCHUNIT,
	                            acceptance.LAUNCHUNITID,
	                            acceptance.LAUNCHTIME
                             from CIV_RENTELIN_PROJECT_ACCEPTANCE_DETAIL detail, CIV_RENTELIN_PROJECT_ACCEPTANCE acceptance
                            where detail.TASKID = acceptance.id
                            ) accept
                             left join 
	                            CIV_RENTELIN_PROJECT_MAIN main
	                            on main.ID = accept.ProjectID
                            LEFT JOIN (
	                            SELECT
		                            ctl.流程名称,
		                            node.节点名称 AS 当前节点,
		                            users.名称 AS 当前办理人,
		                            land.办结时间,
		                            land.案件编号 AS CaseNO,
		                            land.现状标志,
		                            land.历史标志,
		                            caseflow.FinishFlag
	                            FROM
		                            landflowglob land
	                            LEFT JOIN FLOWCTRLTBL ctl ON land.流程ID = ctl.[流程ID]
	                            AND ctl.[流程状态] = 1
	                            LEFT JOIN flownode node ON node.活动ID = land.活动iD
	                            AND node.流程ID = land.流程ID
	                            LEFT JOIN FLOW_USERS users ON land.承办人id = users.用户id
	                            LEFT JOIN CIV_RENTELIN_PROJECT_CASEFLOW caseflow ON land.案件编号 = caseflow.CaseNO
	                            WHERE
		                            land.id0 IN (
			                            SELECT
				                            MAX (id0)
			                            FROM
				                            landflowglob
			                            GROUP BY
				                            landflowglob.案件编号
		                            )
                            ) t ON accept.CaseNO = t.CaseNO
                            ) u
                            where 1=1 and CaseNO is not null";

            if (!string.IsNullOrEmpty(projectID))
            {
                sql += string.Format(" and ProjectID = '{0}' ", EscapeSql(projectID));
            }
            // Any changeType containing '全部' turns off the flow filter. Otherwise it is a comma
            // list of flow names; for example "A,B" appends " and 流程名称 in ( 'A','B' ) ". An empty
            // part such as in "A,,B" becomes ''. Rows with a null flow name never pass this
            // filter.
            if (!string.IsNullOrEmpty(changeType) && !changeType.Contains("全部"))
            {
                string flowNames = string.Join(",", changeType.Split(',').Select(t => string.Format("'{0}'", EscapeSql(t.ToString()))).ToList());
                sql += string.Format(" and 流程名称 in ( {0} ) ", flowNames);
            }

            sql += " order by 发起时间 desc ";

            DataTable dt = DatabaseHelper.Instance.ExecuteDataTable(sql, ref errMsg);
            if (dt == null || errMsg != "")
            {
                statusCode = "EX21002";
                errMsg = "查询数据库错误" + errMsg;
                return list;
            }
            for (int k = 0; k < dt.Rows.Count; k++)
            {
                DataRow item = dt.Rows[k];
                ReportQueryModel pb = new ReportQueryModel();
                pb.LaunchMan = DBTool.ToString(item["发起人"]);
                pb.LaunchTime = DBTool.ToDateString(item["发起时间"],"yyyy-MM-dd HH:mm:ss");
                pb.CaseNO = DBTool.ToString(item["CaseNO"]);
                // Makes a separate StartFlowManage call for each row to get the users currently
                // handling the case.
                pb.DoingMan = StartFlowManage.GetDoingCaseUsers(pb.CaseNO);
                pb.ActiveName = DBTool.ToString(item["当前节点"]);
                pb.EndFinishTime = DBTool.ToDateString(item["办结时间"], "yyyy-MM-dd HH:mm:ss");
                pb.QueryType = DBTool.ToString(item["流程名称"]);
                pb.ProjectID = DBTool.ToString(item["PROJECTID"]);
                pb.ProjectState = DBTool.ToString(item["ProjectState"]);
                list.Add(pb);
            }
            return list;
        }
        /// <summary>
        /// Returns the largest ID in the named table, or 0 when the table is empty, because of
        /// isnull. The name is placed into the SQL as given, so it must be an existing table with
        /// an ID column. A non-numeric result also leaves 0 through TryParse.
        /// </summary>
        public int GetTableMaxId(string tableName)
        {
            string sql = string.Format(@"select isnull(max(ID),0) as mid from {0}", tableName);
            int id = 0;
            int.TryParse(DatabaseHelper.Instance.ExecuteDataTable(sql).Rows[0][@"mid"].ToString(), out id);
            return id;
        }

        /// <summary>
        /// Doubles each single quote so a value stays inside its '...' literal; for example, a'b
        /// becomes a''b. Null is returned as null, and string.Format then writes it as an empty
        /// string.
        /// </summary>
        private static string EscapeSql(string value)
        {
            return value == null ? null : value.Replace("'", "''");
        }

        /// <summary>
        /// Accepts a comma-separated list of column names built from word characters, dots and
        /// square brackets. Each name may be followed by one word such as a direction, with
        /// optional spaces around commas. For example, "CREATETIME desc, ID" passes, but "ID)" or
        /// "a-b" fails.
        /// </summary>
        private static bool IsValidSortFields(string sortFields)
        {
            return Regex.IsMatch(sortFields, @"^\s*[\w\.\[\]]+(\s+[\w]+)?(\s*,\s*[\w\.\[\]]+(\s+[\w]+)?)*\s*$");
        }
    }
}
