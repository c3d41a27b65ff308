/*
 * Lists transport-gas tasks whose review case flow is finished, in one list for tasks flagged by
 * ISGASCHANGED and one for ISOLDPIPEDELETE. It also saves and reads back feedback on those tasks.
 * Both list methods run the same join and differ only in the flag column they require; each then
 * counts, optionally pages and maps rows to models. SaveOldPipeDelFeedback updates the unconfirmed
 * feedback rows for a project and feedback type, or inserts one when none exist. GetStoredFeedback
 * reads that pair back. Text values reach the SQL through SqlEscape, numbers through SqlNumber,
 * and sort fields must pass IsSortFieldList.
 */
using Robot;
using CityServer.Lawer;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.ServiceModel;
using System.ServiceModel.Web;

namespace ValsaTix
{
    public class GasStateChangeOper
    {
        public List<GasStateChangeModel> GetGasStateChangeTask(string userID, string projectName, string easCode
            , int pageSize, int pageIndex, string sortFields, string direction, string useGasType
            , string approvalMan, string dateFrom, string dateTo, out int totalNum, out string statusCode, out string errMsg)
        {
            totalNum = 0;
            statusCode = "";
            errMsg = "";
            List<GasStateChangeModel> result = new List<GasStateChangeModel>();
            // A null or blank userID returns EX21001 and an empty list, with no database call.
            if (String.IsNullOrWhiteSpace(userID))
            {
                statusCode = "EX21001";
                errMsg = "用户未登录或已退出";
                return result;
            }
            // The WHERE test on caseflow.FinishFlag drops tasks with no matching case flow row,
            // because a NULL never equals 1. A task matching several review or case flow rows
            // appears once per match and is counted that many times in totalNum.
            string sql = @"SELECT task.ProjectID, task.TASKNAME, task.TASKCODE, task.CaseNO, task.LAUNCHMAN, task.LAUNCHTIME, task.TASKTYPE, main.PROJECTNAME, main.PROJECTADDR, main.PROJECTSTATE FROM CIV_RENTELIN_PROJECT_TRANSPORT_GAS_TASK task 
                         LEFT JOIN CIV_RENTELIN_PROJECT_MAPPING_REVIEW review ON task.ProjectID = review.ProjectID LEFT JOIN CIV_RENTELIN_PROJECT_CASEFLOW caseflow ON review.CASENO = caseflow.CASENO LEFT JOIN CIV_RENTELIN_PROJECT_MAIN main ON task.ProjectID = main.ID 
                         WHERE task.CaseNO != '' AND task.CaseNO IS NOT NULL AND caseflow.FinishFlag = 1 AND task.ISGASCHANGED = '是'";
            if (!string.IsNullOrWhiteSpace(projectName))
            {
                // The project name must match exactly here, not as a substring.
                sql += string.Format(" and main.PROJECTNAME ='{0}'", SqlEscape(projectName));
            }
            // The count runs before paging, so totalNum covers every matching row.
            totalNum = DatabaseHelper.Instance.GetRecordCount(sql, ref errMsg);
            //获取分页数据
            if (pageIndex > 0 && pageSize > 0 && !String.IsNullOrWhiteSpace(sortFields))
            {
                if (!IsSortFieldList(sortFields))
                {
                    statusCode = "EX21002";
                    errMsg = "排序字段无效";
                    return result;
                }
                // Example: pageSize 10 and pageIndex 2 give begin 11 and end 21. The descending
                // flag is true only for the exact lowercase "desc".
                int beginindex = pageSize * (pageIndex - 1) + 1;
                int endindex = pageSize * pageIndex + 1;
                sql = DatabaseHelper.Instance.Oper.GetPagedQuerySql2(sql, sortFields,
                    beginindex, endindex, direction == "desc");
            }
            DataTable dt = DatabaseHelper.Instance.ExecuteDataTable(sql, ref errMsg);
            // The same errMsg already went through GetRecordCount, so a message left from the
            // count also leads to EX21002 here.
            if (dt == null || errMsg != "")
            {
                statusCode = "EX21002";
                errMsg = "查询数据失败," + errMsg;
                return result;
            }
            for (int i = 0; i < dt.Rows.Count; i++)
            {
                DataRow dr = dt.Rows[i];
                GasStateChangeModel model = new GasStateChangeModel();
                model.ProjectID = DBTool.ToString(dr["ProjectID"]);
                model.ProjectName = DBTool.ToString(dr["PROJECTNAME"]);
                model.ProjectAddress = DBTool.ToString(dr["PROJECTADDR"]);
                model.ProjectState = DBTool.ToString(dr["PROJECTSTATE"]);
                model.TaskName = DBTool.ToString(dr["TASKNAME"]);
                model.TaskCode = DBTool.ToString(dr["TASKCODE"]);
                model.CaseNO = DBTool.ToString(dr["CaseNO"]);
                model.TaskType = DBTool.ToString(dr["TASKTYPE"]);
                model.LaunchMan = DBTool.ToString(dr["LAUNCHMAN"]);
                model.LaunchTime = DBTool.ToString(dr["LAUNCHTIME"]);
                result.Add(model);
            }
            return result;
        }

        /// <summary>
        /// This method is a copy of GetGasStateChangeTask except that it requires ISOLDPIPEDELETE.
        /// Changes to the join, columns or mapping need to be made in both.
        /// </summary>
        public List<OldPipeDeleteModel> GetOldPipeDeleteTask(string userID, string projectName, string easCode
            , int pageSize, int pageIndex, string sortFields, string direction, string useGasType
            , string approvalMan, string dateFrom, string dateTo, out int totalNum, out string statusCode, out string errMsg) 
        {
            totalNum = 0;
            statusCode = "";
            errMsg = "";
            List<OldPipeDeleteModel> result = new List<OldPipeDeleteModel>();
            if (String.IsNullOrWhiteSpace(userID))
            {
                statusCode = "EX21001";
                errMsg = "用户未登录或已退出";
                return result;
            }
            string sql = @"SELECT task.ProjectID, task.TASKNAME, task.TASKCODE, task.CaseNO, task.LAUNCHMAN, task.LAUNCHTIME, task.TASKTYPE, main.PROJECTNAME, main.PROJECTADDR, main.PROJECTSTATE FROM CIV_RENTELIN_PROJECT_TRANSPORT_GAS_TASK task 
                         LEFT JOIN CIV_RENTELIN_PROJECT_MAPPING_REVIEW review ON task.ProjectID = review.ProjectID LEFT JOIN CIV_RENTELIN_PROJECT_CASEFLOW caseflow ON review.CASENO = caseflow.CASENO LEFT JOIN CIV_RENTELIN_PROJECT_MAIN main ON task.ProjectID = main.ID 
                         WHERE task.CaseNO != '' AND task.CaseNO IS NOT NULL AND caseflow.FinishFlag = 1 AND task.ISOLDPIPEDELETE = '是'";
            if (!string.IsNullOrWhiteSpace(projectName))
            {
                sql += string.Format(" and main.PROJECTNAME ='{0}'", SqlEscape(projectName));
            }
            totalNum = DatabaseHelper.Instance.GetRecordCount(sql, ref errMsg);
            //获取分页数据
            if (pageIndex > 0 && pageSize > 0 && !String.IsNullOrWhiteSpace(sortFields))
            {
                if (!IsSortFieldList(sortFields))
                {
                    statusCode = "EX21002";
                    errMsg = "排序字段无效";
                    return result;
                }
                int beginindex = pageSize * (pageIndex - 1) + 1;
                int endindex = pageSize * pageIndex + 1;
                sql = DatabaseHelper.Instance.Oper.GetPagedQuerySql2(sql, sortFields,
                    beginindex, endindex, direction == "desc");
            }
            DataTable dt = DatabaseHelper.Instance.ExecuteDataTable(sql, ref errMsg);
            if (dt == null || errMsg != "")
            {
                statusCode = "EX21002";
                errMsg = "查询数据失败," + errMsg;
                return result;
            }
            for (int i = 0; i < dt.Rows.Count; i++)
            {
                DataRow dr = dt.Rows[i];
                OldPipeDeleteModel model = new OldPipeDeleteModel();
                model.ProjectID = DBTool.ToString(dr["ProjectID"]);
                model.ProjectName = DBTool.ToString(dr["PROJECTNAME"]);
                model.ProjectAddress = DBTool.ToString(dr["PROJECTADDR"]);
                model.ProjectState = DBTool.ToString(dr["PROJECTSTATE"]);
                model.TaskName = DBTool.ToString(dr["TASKNAME"]);
                model.TaskCode = DBTool.ToString(dr["TASKCODE"]);
                model.CaseNO = DBTool.ToString(dr["CaseNO"]);
                model.TaskType = DBTool.ToString(dr["TASKTYPE"]);
                model.LaunchMan = DBTool.ToString(dr["LAUNCHMAN"]);
                model.LaunchTime = DBTool.ToString(dr["LAUNCHTIME"]);
                result.Add(model);
            }
            return result;
        }
        
        //保存旧管拆除反馈意见
        public int SaveOldPipeDelFeedback(string userID, string projectID, string caseNO, string taskCode,
            string feedbackType, string saveType, string isOldPipeDel, string description,
            out string statusCode, out string errMsg)
        {
            statusCode = "";
            errMsg = "";
            int result = 0;
            // Not being logged in returns 0, the same value as a save that changed no rows, so
            // callers must check statusCode to tell them apart.
            if (String.IsNullOrWhiteSpace(userID))
            {
                statusCode = "EX21001";
                errMsg = "用户未登录或已退出";
                return result;
            }
            long projectNumber;
            // A projectID that does not parse as long returns -1 with EX21002. Otherwise the
            // parsed number goes into the SQL unquoted.
            if (!long.TryParse(projectID, out projectNumber))
            {
                statusCode = "EX21002";
                errMsg = "项目ID无效";
                return -1;
            }
            int isSure = 0;
            // Only the exact text "确认" marks the feedback as confirmed (ISSURE 1). Any other
            // saveType stores 0.
            if (saveType == "确认")
            {
                isSure = 1;
            }
            // The timestamp is formatted with the server's current culture and stored as text, so
            // its format depends on that setting.
            string time = DateTime.Now.ToString();
            String sql = "";
            // Only unconfirmed rows count. Rows with ISSURE = 1 are left out, and so are rows
            // whose ISSURE is NULL, since a NULL comparison is never true.
            string selectCount = string.Format(@"select count(*) from CIV_RENTELIN_PROJECT_OLDPIPEDEL_INFO
                                               where FEEDBACKTYPE = '{0}' and PROJECTID = {1} and ISSURE != 1",
                                               SqlEscape(feedbackType), projectNumber);
            // Convert.ToInt32 turns a null scalar into 0, which leads to the insert branch.
            int hasRecord = Convert.ToInt32(DatabaseHelper.Instance.ExecuteScalar(selectCount));
            if (hasRecord > 0)
            {
                // Every unconfirmed row for the pair is overwritten. Example: an unconfirmed save
                // inserts a row with ISSURE 0, later saves update it, a "确认" save sets it to 1,
                // and the next save finds no open row and inserts a new one.
                sql = string.Format(@"update CIV_RENTELIN_PROJECT_OLDPIPEDEL_INFO
                                               set ISCOMPLETED = {0}, description = '{1}', FEEDBACKTIME = '{2}'
                                                  , ISSURE = {3} where FEEDBACKTYPE = '{4}' and PROJECTID = {5} and ISSURE != 1",
                                                  SqlNumber(isOldPipeDel), SqlEscape(description), time, isSure, SqlEscape(feedbackType), projectNumber);
            }
            else if (hasRecord == 0)
            {
                // FEEDBACKMANID comes from SqlNumber(userID), so a non-numeric user ID is stored
                // as NULL. A non-numeric isOldPipeDel stores ISCOMPLETED as NULL.
                sql = string.Format(@"insert into CIV_RENTELIN_PROJECT_OLDPIPEDEL_INFO(PROJECTID
                                                  , ISCOMPLETED, DESCRIPTION, FEEDBACKMANID, FEEDBACKTIME
                                                  , ISSURE, FEEDBACKTYPE)
                                             values({0}, {1}, '{2}', {3}, '{4}', {5}, '{6}')",
                                                  projectNumber, SqlNumber(isOldPipeDel), SqlEscape(description), SqlNumber(userID), time, isSure, SqlEscape(feedbackType));
            }
            // The row count from ExecuteNonQuery is returned as is. A negative value sets EX21002,
            // with errMsg as the helper left it.
            result = DatabaseHelper.Instance.ExecuteNonQuery(sql, out errMsg);
            if (result < 0)
            {
                statusCode = "EX21002";
            }
            return result;
        }

        public OldPipeDelFeedbackModel GetStoredFeedback(string userID, string feedbackType, string projectID,
                                                         out string statusCode, out string errMsg)
        {
            statusCode = "";
            errMsg = "";
            OldPipeDelFeedbackModel result = new OldPipeDelFeedbackModel();
            if (String.IsNullOrWhiteSpace(userID))
            {
                statusCode = "EX21001";
                errMsg = "用户未登录或已退出";
                return result;
            }
            // A blank projectID skips the query and returns an empty model with an empty status.
            if (!string.IsNullOrWhiteSpace(projectID))
            {
                // There is no ISSURE filter, so confirmed and open rows both qualify. A
                // non-numeric projectID becomes "PROJECTID = NULL", which matches nothing and
                // yields an empty model.
                string sql = string.Format(@"select * from CIV_RENTELIN_PROJECT_OLDPIPEDEL_INFO
                                                where FEEDBACKTYPE = '{0}' and PROJECTID = {1}", SqlEscape(feedbackType), SqlNumber(projectID));
            
                DataTable dt = DatabaseHelper.Instance.ExecuteDataTable(sql, ref errMsg);
                if (errMsg != "")
                {
                    statusCode = "EX21002";
                    return result;
                }
                // Each row overwrites the same model, so with several rows the last one returned
                // wins. Without ORDER BY, which row that is is not fixed.
                for (int i = 0; i < dt.Rows.Count; i++) 
                {
                    DataRow dr = dt.Rows[i];
                    result.ID = dr["ID"].ToString();
                    result.ProjectID = dr["PROJECTID"].ToString();
                    result.LaunchTime = dr["LAUNCHTIME"].ToString();
                    result.MappingReviewID = dr["MAPPINGREVIEWID"].ToString();
                    result.TranGasTaskID = dr["TRANGASTASKID"].ToString();
                    result.IsCompleted = dr["ISCOMPLETED"].ToString();
                    result.Description = dr["DESCRIPTION"].ToString();
                    result.FeedbackMan = dr["FEEDBACKMAN"].ToString();
                    result.FeedbackManID = dr["FEEDBACKMANID"].ToString();
                    result.FeedbackTime = dr["FEEDBACKTIME"].ToString();
                    result.FeedbackManUnit = dr["FEEDBACKMANUNIT"].ToString();
                    result.FeedbackManUnitID = dr["FEEDBACKMANUNITID"].ToString();
                    result.IsSure = dr["ISSURE"].ToString();
                    result.FeedbackType = dr["FEEDBACKTYPE"].ToString();
                }
            }
            return result;
        }

        private static string SqlEscape(string value)
        {
            // Doubles single quotes for use inside a quoted SQL literal; null stays null.
            return value == null ? null : value.Replace("'", "''");
        }

        private static string SqlNumber(string value)
        {
            // long.TryParse accepts surrounding whitespace and a sign, so " 7" becomes "7" and
            // "007" becomes "7". Anything else, such as "abc" or an empty string, becomes the
            // unquoted SQL NULL.
            long number;
            return long.TryParse(value, out number) ? number.ToString() : "NULL";
        }

        private static bool IsSortFieldList(string value)
        {
            // A list passes only if each comma part is one column token of letters, digits, '_' or
            // '.', optionally followed by asc or desc in any case. "NAME desc" passes, while "NAME
            // desc,", "a b c" and "x;" fail.
            foreach (string part in value.Split(','))
            {
                string[] tokens = part.Split(new char[] { ' ', '\t' }, StringSplitOptions.RemoveEmptyEntries);
                if (tokens.Length == 0 || tokens.Length > 2)
                {
                    return false;
                }
                if (tokens.Length == 2
                    && !tokens[1].Equals("asc", StringComparison.OrdinalIgnoreCase)
                    && !tokens[1].Equals("desc", StringComparison.OrdinalIgnoreCase))
                {
                    return false;
                }
                foreach (char c in tokens[0])
                {
                    if (!(char.IsLetterOrDigit(c) || c == '_' || c == '.'))
                    {
                        return false;
                    }
                }
            }
            return true;
        }
    }
}
