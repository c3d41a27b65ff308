/*
 * Supports the completion acceptance ("综验") stage of pipeline projects, on top of a SQL Server
 * database and a case workflow engine. The query methods build SQL text by appending escaped
 * filter clauses and count the unpaged result. They then wrap the query for paging when asked and
 * map each row to a ProjectCaseInfo, ProjectAcceptance or ProjectAcceptanceFeedback. The write
 * path starts with InsertPrjAccept, which creates a task row; CreateAcceptFlow then opens one
 * workflow case per project through CreateAcceptPrjFlow, which writes detail, participant and
 * placeholder feedback rows. AutoHandOverByAcceptFeedback reports whether every opinion is in and
 * passing, and a one-shot timer can fill missing opinions as passing once the step's limit
 * expires.
 */
using Lib.Flow;
using Robot;
using CityServer.Lawer;
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.Linq;
using System.Text.RegularExpressions;
using System.Timers;


namespace ValsaTix
{
    /// <summary>
    /// Holds no fields of its own; every instance method works only through the shared
    /// DatabaseHelper.Instance and static workflow helpers, so a fresh instance per call behaves
    /// the same as a reused one.
    /// </summary>
    public class AcceptanceManageOper
    {
        /// <summary>
        /// 转义SQL字符串中的单引号
        /// </summary>
        /// <param name="value"></param>
        /// <returns></returns>
        private static string SqlEscape(object value)
        {
            // Doubles every single quote so the text can sit inside a '...' SQL literal, e.g.
            // O'Neil becomes O''Neil; null becomes an empty string, and non-string values are
            // converted with ToString first.
            return value == null ? "" : value.ToString().Replace("'", "''");
        }

        /// <summary>
        /// 获取可进行待办综验的工程案卷
        /// </summary>
        /// <param name="userID">用户ID</param>
        /// <param name="taskName">待办件活动名称</param>
        /// <param name="projectName">工程名称</param>
        /// <param name="easCode">EAS代码</param>
        /// <param name="pageSize">分页大小</param>
        /// <param name="pageIndex">分页页标</param>
        /// <param name="sortFields">排序规则字段</param>
        /// <param name="direction">排序方向DESC ASC</param>
        /// <param name="useGasType">用气类型</param>
        /// <param name="approvalMan">报装人</param>
        /// <param name="dateFrom">报装时间从</param>
        /// <param name="dateTo">报装时间到</param>
        /// <param name="totalNum">总数目</param>
        /// <param name="statusCode"></param>
        /// <param name="errMsg"></param>
        /// <returns></returns>
        public List<ProjectCaseInfo> GetAllAcceptProject(
            string userID, 
            string taskName, 
            string projectName,
            string easCode, 
            int pageSize, 
            int pageIndex,
            string sortFields, 
            string direction,
            string useGasType,
            string approvalMan,
            string dateFrom, 
            string dateTo, 
            out int totalNum, 
            out string statusCode, 
            out string errMsg)
        {
            // All out values are set before any check, so every early return leaves them defined;
            // an empty statusCode is what every success path of this method leaves behind.
            totalNum = 0;
            statusCode = "";
            errMsg = "";
            List<ProjectCaseInfo> projectcaseInfos = new List<ProjectCaseInfo>();
            // A blank user ID returns an empty list with totalNum 0 and EX21001 before any query
            // runs.
            if (string.IsNullOrWhiteSpace(userID))
            {
                statusCode = "EX21001";
                errMsg = "用户未登录或已退出";
                return projectcaseInfos;
            }

            // MAX(ID0) per case number picks the newest workflow record of each project's case,
            // and FLOWNODE turns its activity ID into a node name. The two derived tables fetch
            // the organization names stored with the construction and supervision company types. A
            // project with several such organizations yields one row per combination. The trailing
            // "where 1=1" lets every later condition be appended in the same " and ..." form.
            string strSql = @"
                    SELECT
	                    LANDFLOWGLOB.案件编号,
	                    LANDFLOWGLOB.ID0,
	                    FLOWNODE.节点名称 AS 活动名称,
	                    FLOWNODE.节点ID,
                     LANDFLOWGLOB.活动ID,
                     LANDFLOWGLOB.流程ID,
                     LANDFLOWGLOB.承办人ID,
                     CIV_RENTELIN_PROJECT_MAIN.*,
				     construct.名称 as 施工单位,
					 supervise.名称 as 监理单位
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
	                    GROUP BY
		                    LANDFLOWGLOB.案件编号
                    )
                    left JOIN FLOWNODE ON LANDFLOWGLOB.活动ID = FLOWNODE.活动ID 
                    left join (
                    SELECT
	                    cons.PROJECTID,
	                    groups.名称
                    FROM
	                    (
                    select  PROJECTID, GROUPID from CIV_RENTELIN_PROJECT_DEPART depart where companytype = '管道安装施工单位' 
	                    ) cons,
	                    FLOW_GROUPS groups
                    WHERE
	                    cons.GROUPID = GROUps.机构ID 
                    ) construct on CIV_RENTELIN_PROJECT_MAIN.id = construct.PROJECTID
                    left join (
                    SELECT
	                    cons.PROJECTID,
	                    groups.名称
                    FROM
	                    (
                    select  PROJECTID, GROUPID from CIV_RENTELIN_PROJECT_DEPART depart where companytype = '监理单位' 
	                    ) cons,
	                    FLOW_GROUPS groups
                    WHERE
	                    cons.GROUPID = GROUps.机构ID
                    ) supervise on CIV_RENTELIN_PROJECT_MAIN.id = supervise.PROJECTID
                    where 1=1 ";
            // Only projects in state '待综验' are offered. The next clause drops projects that
            // already have rows in CIV_RENTELIN_PROJECT_ACCEPTANCE_UNIT_INFO, which
            // CreateAcceptPrjFlow writes, so a project leaves this list as soon as its acceptance
            // case is created.
            strSql += " and CIV_RENTELIN_PROJECT_MAIN.projectstate in ('待综验')";
            // 过滤已存在的记录
            strSql += " and CIV_RENTELIN_PROJECT_MAIN.ID not in ( select projectid from CIV_RENTELIN_PROJECT_ACCEPTANCE_UNIT_INFO ) ";
            if (!string.IsNullOrWhiteSpace(projectName))
            {
                // The project name matches anywhere through LIKE '%…%'; the filters below are
                // exact matches, and the two dates are passed as quoted strings for the database
                // to compare with CREATETIME.
                strSql += string.Format(" and CIV_RENTELIN_PROJECT_MAIN.PROJECTNAME like '%{0}%'", SqlEscape(projectName));
            }
            if (!string.IsNullOrWhiteSpace(easCode))
            {
                strSql += string.Format(" and CIV_RENTELIN_PROJECT_MAIN.EASCODE = '{0}'", SqlEscape(easCode));
            }
            if (!string.IsNullOrWhiteSpace(useGasType))
            {
                strSql += string.Format(" and CIV_RENTELIN_PROJECT_MAIN.USEGASTYPE = '{0}'", SqlEscape(useGasType));
            }
            if (!string.IsNullOrWhiteSpace(approvalMan))
            {
                strSql += string.Format(" and CIV_RENTELIN_PROJECT_MAIN.CREATEUSER = '{0}'", SqlEscape(approvalMan));
            }
            if (!string.IsNullOrWhiteSpace(dateFrom))
            {
                strSql += string.Format(" and CIV_RENTELIN_PROJECT_MAIN.CREATETIME >= '{0}'", SqlEscape(dateFrom));
            }
            if (!string.IsNullOrWhiteSpace(dateTo))
            {
                strSql += string.Format(" and CIV_RENTELIN_PROJECT_MAIN.CREATETIME <= '{0}'", SqlEscape(dateTo));
            }
            // Restricts results to projects whose creator holds a role in the organization whose
            // name equals the current user's department. The department lookup runs int.Parse on
            // userID, so a non-numeric ID throws here and the exception is not caught in this
            // method.
            if (!string.IsNullOrEmpty(userID))
            {
                // 过滤用户相同机构的案卷
                string departName = CityWorkFlow.Module.WorkFlowSupport.GetDepartmentByUserID3(int.Parse(userID));
                strSql += string.Format(" and CIV_RENTELIN_PROJECT_MAIN.CREATEUSER in ( select users.名称 from FLOW_USERS users, FLOW_USER_ROLE role, FLOW_GROUPS groups" +
                                            " where users.用户ID = role.用户id and groups.机构ID = role.[机构ID]" +
                                            " and groups.[名称] = '{0}' )", departName);
            }
            // totalNum is counted on the filtered query before paging is applied, so it is the
            // full number of matches, not the length of the page.
            totalNum = DatabaseHelper.Instance.GetRecordCount(strSql, ref errMsg);
            // Paging applies only when pageIndex and pageSize are positive and sortFields is
            // non-blank; otherwise every match is returned. For pageSize 20 and pageIndex 3,
            // StartRecord is 41 and EndRecord 61. Only the exact lowercase "desc" requests
            // descending order; "DESC" passes false.
            if (pageIndex > 0 && pageSize > 0 && !string.IsNullOrWhiteSpace(sortFields))
            {
                int StartRecord = (pageSize * (pageIndex - 1)) + 1;
                int EndRecord = (pageSize * pageIndex) + 1;
                strSql = DatabaseHelper.Instance.Oper.GetPagedQuerySql2(strSql, sortFields, StartRecord, EndRecord,
                    (direction == "desc"));
            }
            // A null table or any text in errMsg is reported as EX310002 with the database message
            // appended, and the list stays empty.
            System.Data.DataTable dt = DatabaseHelper.Instance.ExecuteDataTable(strSql, ref errMsg);
            if (dt == null || errMsg != "")
            {
                statusCode = "EX310002";
                errMsg = "查询数据失败" + errMsg;
                return projectcaseInfos;
            }
            // Each row becomes one ProjectCaseInfo; CaseNO and StepID come from the newest
            // workflow record joined above, both dates are cut to yyyy-MM-dd, and the unit names
            // come from the two derived tables.
            for (int i = 0; i < dt.Rows.Count; i++)
            {
                ProjectCaseInfo info = new ProjectCaseInfo();
                DataRow row = dt.Rows[i];
                info.ProjectName = DBTool.ToString(row["PROJECTNAME"]);
                info.EasCode = DBTool.ToString(row["EASCODE"]);
                info.ProjectPlace = DBTool.ToString(row["PROJECTADDR"]);
                info.ProjectState = DBTool.ToString(row["PROJECTSTATE"]);
                info.ProjectNO = DBTool.ToString(row["PROJECTCODE"]);
                info.UseGasType = DBTool.ToString(row["USEGASTYPE"]);
                info.CaseNO = DBTool.ToString(row["案件编号"]);
                info.ApprovalMan = DBTool.ToString(row["CREATEUSER"]);
                info.ApprovalTime = DBTool.ToDateString(row["CREATETIME"], "yyyy-MM-dd");
                info.StepID = DBTool.ToString(row["ID0"]);
                info.PlanFinishTime = DBTool.ToDateString(row["PLANFINISHTIME"], "yyyy-MM-dd");
                info.ProjectID = DBTool.ToString(row["ID"]);
                info.ConstructCompany = DBTool.ToString(row["施工单位"]);
                info.SuperviseCompany = DBTool.ToString(row["监理单位"]);
                projectcaseInfos.Add(info);
            }
            return projectcaseInfos;
        }

        /// <summary>
        /// 获取可进行综验的项目工程数据
        /// </summary>
        /// <param name="userID"></param>
        /// <param name="taskName"></param>
        /// <param name="projectName"></param>
        /// <param name="easCode"></param>
        /// <param name="pageSize"></param>
        /// <param name="pageIndex"></param>
        /// <param name="sortFields"></param>
        /// <param name="direction"></param>
        /// <param name="useGasType"></param>
        /// <param name="approvalMan"></param>
        /// <param name="dateFrom"></param>
        /// <param name="dateTo"></param>
        /// <param name="totalNum"></param>
        /// <param name="statusCode"></param>
        /// <param name="errMsg"></param>
        /// <returns></returns>
        public List<ProjectCaseInfo> GetAllAcceptTaskProject(
            string userID,
            string taskName,
            string projectName,
            string easCode,
            int pageSize,
            int pageIndex,
            string sortFields,
            string direction,
            string useGasType,
            string approvalMan,
            string dateFrom,
            string dateTo,
            out int totalNum,
            out string statusCode,
            out string errMsg)
        {
            // Follows the same output rules as GetAllAcceptProject: defaults first, then a blank
            // user ID returns an empty list with EX21001.
            totalNum = 0;
            statusCode = "";
            errMsg = "";
            List<ProjectCaseInfo> projectcaseInfos = new List<ProjectCaseInfo>();
            if (string.IsNullOrWhiteSpace(userID))
            {
                statusCode = "EX21001";
                errMsg = "用户未登录或已退出";
                return projectcaseInfos;
            }
            // Unlike GetAllAcceptProject, the newest workflow record is taken only from the flow
            // named '合肥管道_工程创建'. Task fields arrive through the distinct task/project pairs in the
            // participant table. The filter on AcceptDetail.CASENO keeps only projects that
            // already have an acceptance case, and a project with several detail rows or tasks
            // appears once per combination.
            string strSql = @"
                  SELECT
	                    LANDFLOWGLOB.案件编号,
	                    LANDFLOWGLOB.ID0,
	                    FLOWNODE.节点名称 AS 活动名称,
	                    FLOWNODE.节点ID,
                         LANDFLOWGLOB.活动ID,
                         LANDFLOWGLOB.流程ID,
                         LANDFLOWGLOB.承办人ID,
                         CIV_RENTELIN_PROJECT_MAIN.*,						
					    AcceptInfo.ROUTEDESCRIPTION,
					    AcceptInfo.launchman,
					    AcceptInfo.COMPREHENSIVETIME,
						AcceptDetail.CASENO as AcceptCaseNO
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
                    left JOIN FLOWNODE ON LANDFLOWGLOB.活动ID = FLOWNODE.活动ID 
                    left join (
	                    select distinct taskid, projectid from CIV_RENTELIN_PROJECT_ACCEPTANCE_UNIT_INFO
                    ) AcceptJoinInfo 
                    on AcceptJoinInfo.projectid = CIV_RENTELIN_PROJECT_MAIN.ID
                    left join CIV_RENTELIN_PROJECT_ACCEPTANCE AcceptInfo on AcceptJoinInfo.taskid = AcceptInfo.id
						left JOIN CIV_RENTELIN_PROJECT_ACCEPTANCE_DETAIL AcceptDetail on AcceptDetail.ProjectID = CIV_RENTELIN_PROJECT_MAIN.id
                    where 1=1 and AcceptDetail.CASENO is not null";

            // The base query is passed through LimitsOfRank.ProjectidLimits together with the
            // project ID column, and every filter below is appended to the text it returns.
            string strSql_RankSpecial = LimitsOfRank.ProjectidLimits(userID, strSql, " CIV_RENTELIN_PROJECT_MAIN.ID ");
            if (!string.IsNullOrWhiteSpace(projectName))
            {
                strSql_RankSpecial += string.Format(" and CIV_RENTELIN_PROJECT_MAIN.PROJECTNAME like '%{0}%'", SqlEscape(projectName));
            }
            if (!string.IsNullOrWhiteSpace(easCode))
            {
                strSql_RankSpecial += string.Format(" and CIV_RENTELIN_PROJECT_MAIN.EASCODE = '{0}'", SqlEscape(easCode));
            }
            if (!string.IsNullOrWhiteSpace(useGasType))
            {
                strSql_RankSpecial += string.Format(" and CIV_RENTELIN_PROJECT_MAIN.USEGASTYPE = '{0}'", SqlEscape(useGasType));
            }
            if (!string.IsNullOrWhiteSpace(approvalMan))
            {
                strSql_RankSpecial += string.Format(" and CIV_RENTELIN_PROJECT_MAIN.CREATEUSER = '{0}'", SqlEscape(approvalMan));
            }
            if (!string.IsNullOrWhiteSpace(dateFrom))
            {
                strSql_RankSpecial += string.Format(" and CIV_RENTELIN_PROJECT_MAIN.CREATETIME >= '{0}'", SqlEscape(dateFrom));
            }
            if (!string.IsNullOrWhiteSpace(dateTo))
            {
                strSql_RankSpecial += string.Format(" and CIV_RENTELIN_PROJECT_MAIN.CREATETIME <= '{0}'", SqlEscape(dateTo));
            }
            // As in the other lists, totalNum comes from the unpaged query, and paging needs a
            // positive pageIndex and pageSize plus a non-blank sortFields; page 1 of size 10 gives
            // StartRecord 1 and EndRecord 11.
            totalNum = DatabaseHelper.Instance.GetRecordCount(strSql_RankSpecial, ref errMsg);
            if (pageIndex > 0 && pageSize > 0 && !string.IsNullOrWhiteSpace(sortFields))
            {
                int StartRecord = (pageSize * (pageIndex - 1)) + 1;
                int EndRecord = (pageSize * pageIndex) + 1;
                strSql_RankSpecial = DatabaseHelper.Instance.Oper.GetPagedQuerySql2(strSql_RankSpecial, sortFields, StartRecord, EndRecord,
                    (direction == "desc"));
            }
            // A null table or error text returns EX310002 with the database message and an empty
            // list.
            System.Data.DataTable dt = DatabaseHelper.Instance.ExecuteDataTable(strSql_RankSpecial, ref errMsg);
            if (dt == null || errMsg != "")
            {
                statusCode = "EX310002";
                errMsg = "查询数据失败" + errMsg;
                return projectcaseInfos;
            }
            // Besides the project fields, each row carries the task's route description, launching
            // person and acceptance time. AcceptCaseNO holds the acceptance case from the detail
            // table, separate from CaseNO, which is the case read from the creation flow.
            for (int i = 0; i < dt.Rows.Count; i++)
            {
                ProjectCaseInfo info = new ProjectCaseInfo();
                DataRow row = dt.Rows[i];
                info.ProjectName = DBTool.ToString(row["PROJECTNAME"]);
                info.EasCode = DBTool.ToString(row["EASCODE"]);
                info.ProjectPlace = DBTool.ToString(row["PROJECTADDR"]);
                info.ProjectState = DBTool.ToString(row["PROJECTSTATE"]);
                info.ProjectNO = DBTool.ToString(row["PROJECTCODE"]);
                info.UseGasType = DBTool.ToString(row["USEGASTYPE"]);
                info.CaseNO = DBTool.ToString(row["案件编号"]);
                info.ApprovalMan = DBTool.ToString(row["CREATEUSER"]);
                info.ApprovalTime = DBTool.ToDateString(row["CREATETIME"], "yyyy-MM-dd");
                info.StepID = DBTool.ToString(row["ID0"]);
                info.PlanFinishTime = DBTool.ToDateString(row["PLANFINISHTIME"], "yyyy-MM-dd");
                info.ProjectID = DBTool.ToString(row["ID"]);
                info.ROUTEDESCRIPTION = DBTool.ToString(row["ROUTEDESCRIPTION"]);
                info.LAUNCHMAN = DBTool.ToString(row["LAUNCHMAN"]);
                info.COMPREHENSIVETIME = DBTool.ToString(row["COMPREHENSIVETIME"]);
                info.AcceptCaseNO = DBTool.ToString(row["AcceptCaseNO"]);
                projectcaseInfos.Add(info);
            }
            return projectcaseInfos;
        }
        /// <summary>
        /// 创建部分综验工程流程
        /// </summary>
        /// <param name="userID"></param>
        /// <param name="pb"></param>
        /// <param name="statusCode"></param>
        /// <param name="errMsg"></param>
        /// <returns></returns>
        public string CreateAcceptFlow(
            string userID,
            ProjectAcceptance pb,
            out string statusCode,
            out string errMsg)
        {
            // Starts one acceptance workflow case per project listed in pb.ProjectIDs (comma
            // separated) and returns the new case numbers joined with commas.
            statusCode = "";
            errMsg = "";
            // The split runs before the checks below, so pb.ProjectIDs must not be null even when
            // the call is then rejected.
            var plist = pb.ProjectIDs.Split(',');
            List<string> caselist = new List<string>();
            // A missing NextUserID, the comma-separated participant IDs every case is assigned to,
            // is rejected first with EX21000.
            if (string.IsNullOrEmpty(pb.NextUserID))
            {
                statusCode = "EX21000";
                errMsg = "没有选择承办人";
                return "";
            }
            if (string.IsNullOrEmpty(userID))
            {
                statusCode = "EX21001";
                errMsg = "用户未登录或已退出";
                return "";
            }
            if (plist.Length < 1)
            {
                statusCode = "EX21002";
                errMsg = "当前综验任务未关联任何工程";
                return "";
            }
            // The same pb is reused: its ProjectID is overwritten for each project before
            // CreateAcceptPrjFlow runs, so afterwards it holds the last ID. Codes and messages
            // from all projects are concatenated without separators, and a failed project still
            // adds an empty entry; three projects where the second fails give "A,,C".
            foreach (var p in plist)
            {
                pb.ProjectID = p;
                string sCode = "";
                string sErrMsg = "";
                string sCaseNo = CreateAcceptPrjFlow(userID, pb, out sCode, out sErrMsg);
                statusCode += sCode;
                errMsg += sErrMsg;
                caselist.Add(sCaseNo);
            }
            return string.Join(",", caselist);
        }
        /// <summary>
        /// 创建工程流程
        /// </summary>
        /// <param name="userID"></param>
        /// <param name="pb"></param>
        /// <param name="statusCode"></param>
        /// <param name="errMsg"></param>
        /// <returns></returns>
        public string CreateAcceptPrjFlow(
            string userID,
            ProjectAcceptance pb,
            out string statusCode,
            out string errMsg)
        {
            // Creates one acceptance case for pb.ProjectID in the workflow named '竣工验收综验' and
            // records it in the business tables; returns the new case number, or "" with a status
            // code on failure.
            statusCode = "";
            errMsg = "";
            string prjFlowName = "竣工验收综验";
            // A flow ID below 1 is treated as a failed lookup and returns before anything is
            // written.
            int prjFlowID = CityWorkFlow.Module.WorkFlowSupport.GetFlowIDByName(prjFlowName);
            if (prjFlowID < 1)
            {
                statusCode = "EX21002";
                errMsg = "错误的流程ID";
                return "";
            }
            // StepName1 is the activity the new case starts at; StepName2 is stored as the next
            // activity name on the timer info built near the end.
            string StepName1 = "综验任务分派";
            string StepName2 = "回填验收意见";
            var StepID = CityWorkFlow.Module.WorkFlowSupport.GetFirstActiveIDByFlowID(prjFlowID);
            var DefaultUndertaker = CityWorkFlow.Module.WorkFlowSupport.GetDefaultUndertakeman(Convert.ToInt32(StepID));

            string CaseNO = "";
            int userid = 0;
            // A userID that is not an integer leaves userid at 0, and the case is still created
            // with that value.
            int.TryParse(userID, out userid);
            // The new case is handed to pb.NextUserID at the dispatch step; an empty case number
            // is the only failure signal checked.
            CaseNO = CityWorkFlow.Module.WorkFlowSupport.WFCreateNewCase(prjFlowName, userid, pb.NextUserID,
                "竣工验收综验", StepName1);
            if (string.IsNullOrEmpty(CaseNO))
            {
                statusCode = "EX21002";
                errMsg = "创建工程综验工作流案卷失败";
                return "";
            }

            // This detail row links task, project and case, and is what GetAllAcceptTaskProject
            // and GetLatestPrjAcceptInfoWithPaging join on later.
            string sql_AcceptTask = "insert into CIV_RENTELIN_PROJECT_ACCEPTANCE_DETAIL (TASKID, ProjectID, CaseNO) values ( '{0}', '{1}', '{2}' )";
            sql_AcceptTask = string.Format(sql_AcceptTask, SqlEscape(pb.TaskID), SqlEscape(pb.ProjectID), CaseNO);
            // A write counts as failed on a negative row count or any error text. Each statement
            // runs on its own, so returning here leaves the workflow case and rows written earlier
            // in this method in place.
            if (DatabaseHelper.Instance.ExecuteNonQuery(sql_AcceptTask, out errMsg) < 0 || !string.IsNullOrEmpty(errMsg))
            {
                statusCode = "EX21000";
                errMsg = "业务信息写入失败," + errMsg;
                return "";
            }
            StartFlowManage manage = new StartFlowManage();
            // Every participant ID in NextUserID gets one participant row and one feedback row;
            // GetUserInfo supplies the department and user names and IDs.
            foreach (string userid2 in pb.NextUserID.Split(','))
            {
                var user = manage.GetUserInfo(userid2);
                var sql_uinfo =
                    "insert into CIV_RENTELIN_PROJECT_ACCEPTANCE_UNIT_INFO (TASKID,PARTICIPATINGUNIT,PARTICIPATINGUNITID,PARTICIPATINGMAN,PARTICIPATINGMANID,ProjectID) values ('{0}','{1}','{2}','{3}','{4}','{5}')";
                // These participant rows are what AutoHandOverByAcceptFeedback,
                // GetLatestPrjAcceptFeedbackInfo and AutoUpdateOpinion start from, matched to
                // feedback by project and participant ID.
                sql_uinfo = string.Format(sql_uinfo, SqlEscape(pb.TaskID), SqlEscape(user.DeptName), SqlEscape(user.DeptID), SqlEscape(user.UserName), SqlEscape(user.UserID), SqlEscape(pb.ProjectID));
                if (DatabaseHelper.Instance.ExecuteNonQuery(sql_uinfo, out errMsg) < 0 || !string.IsNullOrEmpty(errMsg))
                {
                    statusCode = "EX21000";
                    errMsg = "业务信息写入失败," + errMsg;
                    return "";
                }
                //新增验收回馈
                ProjectAcceptanceFeedback feed = new ProjectAcceptanceFeedback();
                // The feedback row starts with PICI 1, the new case number and no opinion, so
                // AutoHandOverByAcceptFeedback returns 0 until every participant has filled one
                // in, and AutoUpdateOpinion can later update this same row.
                feed.ProjectID = DBTool.ToInt(pb.ProjectID);
                feed.PARTICIPATINGUNIT = user.DeptName;
                feed.PARTICIPATINGUNITID = DBTool.ToInt(user.DeptID);
                feed.PARTICIPATINGMAN = user.UserName;
                feed.PARTICIPATINGMANID = DBTool.ToInt(user.UserID);
                feed.CaseNO = CaseNO;
                feed.PICI = 1;
                string sCode = "";
                string sMsg = "";
                // InsertPrjAcceptFeedback returns the table's largest ID rather than a row count,
                // so the failure check here rests mainly on sMsg.
                if (InsertPrjAcceptFeedback(userid.ToString(), feed, out sCode, out sMsg) < 0 || !string.IsNullOrEmpty(sMsg))
                {
                    statusCode = "EX21000";
                    errMsg = "业务信息写入失败," + sMsg;
                    return "";
                }
            }

            // Records the case against the project with FinishFlag 0, EXIST 1 and the current time
            // as yyyy-MM-dd HH:mm:ss.
            string sql3 = @"insert into CIV_RENTELIN_PROJECT_CASEFLOW (ProjectID,CaseNO,CreateTime,FinishFlag,EXIST) values (
                                                     {0},'{1}','{2}',{3},{4})";
            sql3 = string.Format(sql3, DBTool.ToInt(pb.ProjectID), CaseNO, DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss"), 0, 1);
            if (DatabaseHelper.Instance.ExecuteNonQuery(sql3, out errMsg) < 0 || errMsg != "")
            {
                statusCode = "EX21006";
                errMsg = "插入工作流辅助表失败" + errMsg;
                return "";
            }
            // 流程消息
            if (pb.FlowMessages.Count > 0)
            {
                // Each message gets the new case number before sending. SendMultiMessage writes
                // this method's statusCode and errMsg, so its outcome replaces the empty values
                // set earlier, while CaseNO is still returned.
                ProjectMessageOper msgOper = new ProjectMessageOper();
                List<ProjectMessageInfo> infolst = new List<ProjectMessageInfo>();
                foreach (var info in pb.FlowMessages)
                {
                    info.CASENO = CaseNO;
                    infolst.Add(info);
                }
                msgOper.SendMultiMessage(infolst, out statusCode, out errMsg);
            }
            // Collects project, case, flow and next activity name in the shape MakeAcceptTimerTask
            // expects.
            ProjectTimerInfo info1 = new ProjectTimerInfo();
            info1.ProjectID = pb.ProjectID;
            info1.CaseNO = CaseNO;
            info1.FlowName = prjFlowName;
            info1.NextActiveName = StepName2;
            // 若非部分综验，则更新工程状态为综合验收
            if (pb.ISPART != "部分综验")
            {
                // Only a task not marked '部分综验' moves the project's main status to '综合验收'; a
                // partial acceptance leaves the status as it was.
                FlowManageOper.UpdateProjectMainStatus("综合验收", pb.ProjectID);
            }
            return CaseNO;
        }
        /// <summary>
        /// 更新竣工验收发起
        /// </summary>
        /// <param name="userID"></param>
        /// <param name="pb"></param>
        /// <param name="statusCode"></param>
        /// <param name="errMsg"></param>
        /// <returns></returns>
        public int UpdatePrjAccept(string userID, ProjectAcceptance pb, out string statusCode, out string errMsg)
        {
            // Returns 1 unless the update fails. Only the stage '任务分派-入口' writes anything;
            // '回填验收意见', '填写竣工验收报告' and any unknown stage return 1 with no change.
            int bResult = 1;
            statusCode = "";
            errMsg = "";
            switch (pb.Stage)
            {
                case "任务分派-入口":
                    {
                        // Overwrites every launch field of the task row with ID pb.ID, so fields
                        // left empty in pb are stored empty as well.
                        string sql_uAccept = "update CIV_RENTELIN_PROJECT_ACCEPTANCE set LAUNCHUNIT = '{0}',LAUNCHMAN = '{1}',LAUNCHMANID = '{2}',LAUNCHTIME = '{3}',COMPREHENSIVETIME = '{4}',ROUTEDESCRIPTION = '{5}',ACCEPTANCEDESC = '{6}',LAUNCHUNITID = '{7}' where ID = '{8}'";
                        sql_uAccept = string.Format(sql_uAccept, SqlEscape(pb.LAUNCHUNIT), SqlEscape(pb.LAUNCHMAN), pb.LAUNCHMANID, SqlEscape(pb.LAUNCHTIME), SqlEscape(pb.COMPREHENSIVETIME), SqlEscape(pb.ROUTEDESCRIPTION), SqlEscape(pb.ACCEPTANCEDESC), pb.LAUNCHUNITID, pb.ID);
                        if (DatabaseHelper.Instance.ExecuteNonQuery(sql_uAccept, out errMsg) < 0 || !string.IsNullOrEmpty(errMsg))
                        {
                            bResult = -1;
                            statusCode = "EX21000";
                            errMsg = "业务信息写入失败,错误:" + errMsg;
                            return bResult;
                        }
                    }
                    break;
                case "回填验收意见":
                    {
                    }
                    break;
                case "填写竣工验收报告":
                    {

                    }
                    break;
            }
            return bResult;
        }
        public int InsertPrjAccept(string userID, ProjectAcceptance pb, out string strStatusCode, out string strErrMsg)
        {
            // Creates one acceptance task row and returns the table's largest ID as read by
            // GetTableMaxId right after the insert.
            strStatusCode = "";
            strErrMsg = "";
            string ispart = string.Empty;
            // A non-blank PARTADDRDES stores the task as '部分综验', otherwise '综验';
            // CreateAcceptPrjFlow compares pb.ISPART with '部分综验' to decide whether to change the
            // project status.
            if (!string.IsNullOrWhiteSpace(pb.PARTADDRDES))
            {
                ispart = "部分综验";
            }
            else
            {
                ispart = "综验";
            }
            string sqlInsert =
                "insert into CIV_RENTELIN_PROJECT_ACCEPTANCE (LAUNCHUNIT,LAUNCHMAN,LAUNCHMANID,LAUNCHTIME, COMPREHENSIVETIME,ROUTEDESCRIPTION,ACCEPTANCEDESC,LAUNCHUNITID,ISPART,PARTADDRDES,PARTROUTEDESCRIPTION) values ('{0}','{1}','{2}','{3}','{4}','{5}','{6}','{7}','{8}','{9}','{10}')";
            sqlInsert = string.Format(sqlInsert, SqlEscape(pb.LAUNCHUNIT), SqlEscape(pb.LAUNCHMAN), pb.LAUNCHMANID,
                SqlEscape(pb.LAUNCHTIME), SqlEscape(pb.COMPREHENSIVETIME), SqlEscape(pb.ROUTEDESCRIPTION), SqlEscape(pb.ACCEPTANCEDESC), pb.LAUNCHUNITID, ispart,
                SqlEscape(pb.PARTADDRDES), SqlEscape(pb.PARTROUTEDESCRIPTION));
            // The row count is ignored; a failure shows only in strErrMsg while the method still
            // returns the largest ID, and strStatusCode stays "".
            DatabaseHelper.Instance.ExecuteNonQuery(sqlInsert, out strErrMsg);
            return GetTableMaxId("CIV_RENTELIN_PROJECT_ACCEPTANCE");
        }
        /// <summary>
        /// 写入验收回馈信息
        /// </summary>
        /// <param name="userID"></param>
        /// <param name="pb"></param>
        /// <param name="strStatusCode"></param>
        /// <param name="strErrMsg"></param>
        /// <returns></returns>
        public int InsertPrjAcceptFeedback(string userID, ProjectAcceptanceFeedback pb, out string strStatusCode, out string strErrMsg)
        {
            // Adds one feedback row and returns the table's largest ID after the insert; errors
            // appear only in strErrMsg, and the numeric fields and PICI are written as their
            // ToString text.
            strStatusCode = "";
            strErrMsg = "";
            string sqlInsert = "insert into CIV_RENTELIN_PROJECT_ACCEPTANCE_FEEDBACK (ProjectID,PARTICIPATINGUNIT,PARTICIPATINGUNITID,PARTICIPATINGMAN,PARTICIPATINGMANID,FEEDBACK_TIME,PARTICIPATINGOPINION,ACCEPTANCEDESC,ACCEPTANCE_ITEM, CaseNO, PICI) values ('{0}','{1}','{2}','{3}','{4}','{5}','{6}','{7}','{8}','{9}','{10}')";
            sqlInsert = string.Format(sqlInsert, pb.ProjectID, SqlEscape(pb.PARTICIPATINGUNIT), pb.PARTICIPATINGUNITID, SqlEscape(pb.PARTICIPATINGMAN), pb.PARTICIPATINGMANID,
                SqlEscape(pb.FEEDBACK_TIME), SqlEscape(pb.PARTICIPATINGOPINION), SqlEscape(pb.ACCEPTANCEDESC), SqlEscape(pb.ACCEPTANCE_ITEM), SqlEscape(pb.CaseNO), pb.PICI);
            DatabaseHelper.Instance.ExecuteNonQuery(sqlInsert, out strErrMsg);
            return GetTableMaxId("CIV_RENTELIN_PROJECT_ACCEPTANCE_FEEDBACK");
        }
        /// <summary>
        /// 回填验收意见
        /// </summary>
        /// <param name="userID"></param>
        /// <param name="pb"></param>
        /// <param name="strStatusCode"></param>
        /// <param name="strErrMsg"></param>
        /// <returns></returns>
        public int UpdatePrjAcceptFeedback(string userID, ProjectAcceptanceFeedback pb, out string strStatusCode, out string strErrMsg)
        {
            // Replaces the listed columns of the feedback row with ID pb.ID and returns
            // ExecuteNonQuery's result; CaseNO and PICI are left as they are.
            strStatusCode = "";
            strErrMsg = "";
            string sql_up =
                "update CIV_RENTELIN_PROJECT_ACCEPTANCE_FEEDBACK set ProjectID = '{0}', PARTICIPATINGUNIT = '{1}',PARTICIPATINGUNITID = '{2}',PARTICIPATINGMAN = '{3}',PARTICIPATINGMANID = '{4}',FEEDBACK_TIME = '{5}',PARTICIPATINGOPINION = '{6}',ACCEPTANCEDESC = '{7}',ISEXIST = '{8}',ACCEPTANCE_ITEM = '{9}' where ID = '{10}'";
            sql_up = string.Format(sql_up, pb.ProjectID, SqlEscape(pb.PARTICIPATINGUNIT), pb.PARTICIPATINGUNITID, SqlEscape(pb.PARTICIPATINGMAN),
                pb.PARTICIPATINGMANID, SqlEscape(pb.FEEDBACK_TIME), SqlEscape(pb.PARTICIPATINGOPINION), SqlEscape(pb.ACCEPTANCEDESC), SqlEscape(pb.ISEXIST), SqlEscape(pb.ACCEPTANCE_ITEM), pb.ID);
            return DatabaseHelper.Instance.ExecuteNonQuery(sql_up, out strErrMsg);
        }
        /// <summary>
        /// 根据验收回馈判断是否自动完结工作
        /// </summary>
        /// <param name="pb"></param>
        /// <returns></returns>
        public int AutoHandOverByAcceptFeedback(ProjectAcceptanceFeedback pb)
        {
            // Joins every participant of pb.ProjectID to their feedback. The result is 0 while any
            // opinion is missing, including for participants with no feedback row. It is 1 when
            // all opinions are present and none contains '不合格', and -1 otherwise. Opinions '合格',
            // '' give 0; '合格', '不合格' give -1; '合格', '合格' give 1. With no participants both counts
            // are 0 and the result is 1.
            int bResult = -1;
            string sqlSel = string.Format(
                @"
                    select feedback.PARTICIPATINGOPINION as 回填意见, unit.id from CIV_RENTELIN_PROJECT_ACCEPTANCE_UNIT_INFO unit left join CIV_RENTELIN_PROJECT_ACCEPTANCE_FEEDBACK feedback
                    on unit.ProjectID = feedback.ProjectID and unit.PARTICIPATINGMANID = feedback.PARTICIPATINGMANID
                    where unit.ProjectID = '{0}'"
                , pb.ProjectID);
            DataTable dtTmp = DatabaseHelper.Instance.ExecuteDataTable(sqlSel);
            int num = dtTmp.Rows.Count;
            // This check has to come first: the filter below calls ToString on each opinion, which
            // throws on null, and returning here ensures no null opinion reaches it.
            if (dtTmp.AsEnumerable().Where((t) => string.IsNullOrEmpty(t.Field<string>("回填意见"))).ToArray().Length != 0)
            {
                return 0;
            }
            var rows = dtTmp.AsEnumerable().Where((t) => !t.Field<string>("回填意见").ToString().Contains("不合格")
                && !string.IsNullOrEmpty(t.Field<string>("回填意见").ToString()));
            // num counts joined rows, not participants, so someone with feedback rows in several
            // cases of the project counts once per row, and each row must pass.
            if (num == rows.ToArray().Count())
            {
                return 1;
            }
            return bResult;
        }
        /// <summary>
        /// Stores the verdict, report text and report file on the detail rows matching both project
        /// and case, and returns ExecuteNonQuery's result.
        /// </summary>
        public int UpdatePrjAcceptReport(string userID, ProjectAcceptanceDetail pb, out string strStatusCode, out string strErrMsg)
        {
            strStatusCode = "";
            strErrMsg = "";
            string sql_up =
                "update CIV_RENTELIN_PROJECT_ACCEPTANCE_DETAIL set ISQUALIFIED = '{0}',ACCEPTREPORT_DESC = '{1}', ACCEPTREPORT_FILE = '{2}' where ProjectID = '{3}' and CaseNO = '{4}' ";
            sql_up = string.Format(sql_up, SqlEscape(pb.ISQUALIFIED), SqlEscape(pb.ACCEPTREPORT_DESC), SqlEscape(pb.ACCEPTREPORT_FILE),
                SqlEscape(pb.ProjectID), SqlEscape(pb.CaseNO));
            return DatabaseHelper.Instance.ExecuteNonQuery(sql_up, out strErrMsg);
        }
        /// <summary>
        /// 获取最近的反馈意见
        /// </summary>
        /// <param name="isSuper"></param>
        /// <param name="caseNO"></param>
        /// <param name="projectID"></param>
        /// <param name="participantUserID"></param>
        /// <returns></returns>
        public List<ProjectAcceptanceFeedback> GetLatestPrjAcceptFeedbackInfo(string isSuper, string caseNO, string projectID, string participantUserID, out string statusCode, out string errMsg)
        {
            // Lists acceptance participants with their feedback; exceptions are caught, so it
            // always returns a list, with EX21001 both for no rows and for an exception.
            List<ProjectAcceptanceFeedback> accepts = new List<ProjectAcceptanceFeedback>();
            statusCode = "";
            errMsg = "";
            try
            {
                // Starts from the participant table, so participants without feedback still appear
                // with null feedback columns; DISTINCT removes only rows identical in every
                // selected column.
                string query = @"
                            SELECT
                                distinct
	                            feedback.ID,
                                unit.PARTICIPATINGUNIT,
	                            unit.PARTICIPATINGMAN,
	                            unit.ProjectID,
	                            feedback.CASENO,
	                            unit.PARTICIPATINGUNITID,
	                            unit.PARTICIPATINGMANID,
	                            feedback.FEEDBACK_TIME,
	                            feedback.PARTICIPATINGOPINION,
	                            feedback.ACCEPTANCEDESC,
	                            feedback.ISEXIST,
	                            feedback.ACCEPTANCE_ITEM,
	                            feedback.SUPERMAN,
                                feedback.ISFEEDBACKINFIELD,
	                            feedback.SUPERMANID,
	                            feedback.SUPERMAN_FEEDBACK,
	                            feedback.SUPERMAN_PIC,
                                feedback.SUPERMAN_POSITION,
	                            feedback.SUPERMAN_OPINION,
                                feedback.SUPERMAN_FEEDBACK_TIME,
                                feedback.pici
                            FROM
                              CIV_RENTELIN_PROJECT_ACCEPTANCE_UNIT_INFO unit 
                            left join 
	                           CIV_RENTELIN_PROJECT_ACCEPTANCE_FEEDBACK feedback 
                            on unit.ProjectID = feedback.ProjectID and unit.PARTICIPATINGMANID = feedback.PARTICIPATINGMANID
                            WHERE
	                            1 = 1 ";
                // With caseNO and no isSuper, the feedback of that case is returned. With isSuper
                // set, only rows with SUPERMAN whose pici is one below the case's highest are
                // kept; a highest pici of 3 selects pici 2.
                if (!string.IsNullOrEmpty(caseNO))
                {
                    if (string.IsNullOrEmpty(isSuper))
                    {
                        query += string.Format(" and feedback.CaseNO = '{0}' ", SqlEscape(caseNO));
                    }
                    else
                    {
                        query += string.Format(" and feedback.SUPERMAN is not null and feedback.pici in (select (max(pici)-1) as mpici from CIV_RENTELIN_PROJECT_ACCEPTANCE_FEEDBACK where CaseNO = '{0}' )", SqlEscape(caseNO));
                    }
                }
                if (!string.IsNullOrEmpty(projectID))
                {
                    // With isSuper also set, requiring SUPERMAN drops every participant without a
                    // feedback row.
                    query += string.Format(" and unit.projectID = '{0}'", SqlEscape(projectID));
                    if (!string.IsNullOrEmpty(isSuper))
                    {

                        query += string.Format(" and feedback.SUPERMAN is not null");
                    }
                }
                if (!string.IsNullOrEmpty(participantUserID))
                {
                    // Keeps only the participant's feedback row with the highest ID in caseNO;
                    // with caseNO empty the subquery compares CaseNO with ''.
                    query += string.Format(@"                                                                                   
                            and feedback.id = ( select max(id) from CIV_RENTELIN_PROJECT_ACCEPTANCE_FEEDBACK 
                            where PARTICIPATINGMANID = '{0}' and CaseNO = '{1}')", SqlEscape(participantUserID), SqlEscape(caseNO));
                }
                // Rows come out in ascending pici, and SQL Server puts null pici (participants
                // without feedback) first.
                query += " order by feedback.pici asc ";
                DataTable dt = DatabaseHelper.Instance.ExecuteDataTable(query, ref errMsg);
                if (dt.Rows.Count > 0)
                {
                    foreach (DataRow row in dt.Rows)
                    {
                        ProjectAcceptanceFeedback accept = new ProjectAcceptanceFeedback();
                        // ID and SUPERMANID fall back to 0 when not all digits, which covers null
                        // feedback columns. ProjectID and the unit and person IDs go straight
                        // through Convert.ToInt32, so a non-numeric value throws, is caught below,
                        // and the rows mapped so far are returned.
                        accept.ID = Regex.IsMatch(row["ID"].ToString(), @"^\d+$") ? Convert.ToInt32(row["ID"].ToString()) : 0;
                        accept.ProjectID = Convert.ToInt32(row["ProjectID"].ToString());
                        accept.CaseNO = row["CASENO"].ToString();
                        accept.PARTICIPATINGUNIT = row["PARTICIPATINGUNIT"].ToString();
                        accept.PARTICIPATINGUNITID = Convert.ToInt32(row["PARTICIPATINGUNITID"].ToString());
                        accept.PARTICIPATINGMAN = row["PARTICIPATINGMAN"].ToString();
                        accept.PARTICIPATINGMANID = Convert.ToInt32(row["PARTICIPATINGMANID"].ToString());
                        // FEEDBACK_TIME is reformatted to yyyy-MM-dd HH:mm:ss, while
                        // SUPERMAN_FEEDBACK_TIME is kept as the raw text.
                        accept.FEEDBACK_TIME = DBTool.ToDateString(row["FEEDBACK_TIME"].ToString(), "yyyy-MM-dd HH:mm:ss");
                        accept.PARTICIPATINGOPINION = row["PARTICIPATINGOPINION"].ToString();
                        accept.ACCEPTANCEDESC = row["ACCEPTANCEDESC"].ToString();
                        accept.ISEXIST = row["ISEXIST"].ToString();
                        accept.ACCEPTANCE_ITEM = row["ACCEPTANCE_ITEM"].ToString();
                        accept.SUPERMAN = row["SUPERMAN"].ToString();
                        accept.ISFEEDBACKINFIELD = DBTool.ToInt(row["ISFEEDBACKINFIELD"]);
                        accept.SUPERMANID = Regex.IsMatch(row["SUPERMANID"].ToString(), @"^\d+$") ? Convert.ToInt32(row["SUPERMANID"].ToString()) : 0;
                        accept.SUPERMAN_FEEDBACK = row["SUPERMAN_FEEDBACK"].ToString();
                        accept.SUPERMAN_PIC = row["SUPERMAN_PIC"].ToString();
                        accept.SUPERMAN_POSITION = row["SUPERMAN_POSITION"].ToString();
                        accept.SUPERMAN_OPINION = row["SUPERMAN_OPINION"].ToString();
                        accept.PICI = DBTool.ToInt(row["PICI"].ToString());
                        accept.SUPERMAN_FEEDBACK_TIME = row["SUPERMAN_FEEDBACK_TIME"].ToString();
                        accepts.Add(accept);
                    }
                }
                else
                {
                    // No matching rows is reported as EX21001 with a message, and the list stays
                    // empty.
                    statusCode = "EX21001";
                    errMsg = "暂无工程回填反馈信息";
                }
            }
            catch (Exception ex)
            {
                // Any exception, including a null table reaching dt.Rows, ends as EX21001 with the
                // exception text.
                statusCode = "EX21001";
                errMsg = ex.Message.ToString();
            }
            return accepts;
        }
        /// <summary>
        /// 获取最近的综合验收发起信息
        /// </summary>
        /// <param name="projectID"></param>
        /// <param name="CaseNO"></param>
        /// <returns></returns>
        public List<ProjectAcceptance> GetLatestPrjAcceptInfoWithPaging(string stage, string projectID, string CaseNO, string planStartDateFrom
            , string planStartDateTo, string caseStatus, int pageSize, int pageIndex, string sortFields, string direction,
            out int totalNum, out string statusCode, out string errMsg)
        {
            List<ProjectAcceptance> result = new List<ProjectAcceptance>();
            statusCode = "";
            errMsg = "";
            totalNum = 0;
            try
            {
                // Inner-joins each task to its detail rows by TASKID, so a task appears once per
                // project case it launched, and a task without detail rows never appears; totalNum
                // counts these pairs before paging.
                string query = @"
                        SELECT
	                        accept.ID,	
	                        accept.LAUNCHUNIT,
	                        accept.LAUNCHMAN,
	                        accept.LAUNCHMANID,
	                        accept.LAUNCHTIME,
	                        accept.COMPREHENSIVETIME,
	                        accept.ROUTEDESCRIPTION,
	                        accept.ACCEPTANCEDESC,
	                        accept.LAUNCHUNITID,
                            accept.PARTADDRDES,
	                        accept.PARTROUTEDESCRIPTION,
	                        detail.ProjectID,
	                        detail.ACCEPTREPORT_DESC,
	                        detail.ACCEPTREPORT_FILE,
                            detail.CASENO
                        FROM
	                        CIV_RENTELIN_PROJECT_ACCEPTANCE accept,
	                        CIV_RENTELIN_PROJECT_ACCEPTANCE_DETAIL detail
                        WHERE
	                        accept.id = detail.TASKID ";
                // Both filters are optional; with neither, every task/case pair is returned.
                if (!string.IsNullOrEmpty(projectID))
                {
                    query += string.Format(" and detail.ProjectID = '{0}' ", SqlEscape(projectID));
                }
                if (!string.IsNullOrEmpty(CaseNO))
                {
                    query += string.Format(" and detail.CaseNO = '{0}' ", SqlEscape(CaseNO));
                }
                totalNum = DatabaseHelper.Instance.GetRecordCount(query, ref errMsg);
                // Same paging rule as the project lists; page 4 of size 5 gives StartRecord 16 and
                // EndRecord 21.
                if (pageIndex > 0 && pageSize > 0 && !string.IsNullOrWhiteSpace(sortFields))
                {
                    int StartRecord = (pageSize * (pageIndex - 1)) + 1;
                    int EndRecord = (pageSize * pageIndex) + 1;
                    query = DatabaseHelper.Instance.Oper.GetPagedQuerySql2(query, sortFields, StartRecord, EndRecord,
                        (direction == "desc"));
                }
                DataTable dt = DatabaseHelper.Instance.ExecuteDataTable(query, ref errMsg);
                // A null table or error text returns at once with EX310002; an empty table instead
                // yields EX21001 below.
                if (dt == null || errMsg != "")
                {
                    statusCode = "EX310002";
                    errMsg = "查询数据失败" + errMsg;
                    return result;
                }
                if (dt.Rows.Count > 0)
                {
                    foreach (DataRow row in dt.Rows)
                    {
                        ProjectAcceptance accept = new ProjectAcceptance();
                        // Numeric columns that are not all digits become 0, and the two dates are
                        // cut to yyyy-MM-dd.
                        accept.ID = Regex.IsMatch(row["ID"].ToString(), @"^\d+$") ? Convert.ToInt32(row["ID"].ToString()) : 0;
                        accept.LAUNCHUNIT = row["LAUNCHUNIT"].ToString();
                        accept.LAUNCHUNITID = Regex.IsMatch(row["LAUNCHUNITID"].ToString(), @"^\d+$") ? Convert.ToInt32(row["LAUNCHUNITID"].ToString()) : 0;
                        accept.LAUNCHMAN = row["LAUNCHMAN"].ToString();
                        accept.LAUNCHMANID = Regex.IsMatch(row["LAUNCHMANID"].ToString(), @"^\d+$") ? Convert.ToInt32(row["LAUNCHMANID"].ToString()) : 0;
                        accept.LAUNCHTIME = DBTool.ToDateString(row["LAUNCHTIME"].ToString(), "yyyy-MM-dd");
                        accept.COMPREHENSIVETIME = DBTool.ToDateString(row["COMPREHENSIVETIME"].ToString(), "yyyy-MM-dd");
                        accept.ROUTEDESCRIPTION = row["ROUTEDESCRIPTION"].ToString();
                        accept.ACCEPTREPORT_DESC = row["ACCEPTREPORT_DESC"].ToString();
                        accept.ACCEPTREPORT_FILE = row["ACCEPTREPORT_FILE"].ToString();
                        accept.PARTADDRDES = row["PARTADDRDES"].ToString();
                        accept.PARTROUTEDESCRIPTION = row["PARTROUTEDESCRIPTION"].ToString();
                        result.Add(accept);
                    }
                }
                else
                {
                    statusCode = "EX21001";
                    errMsg = "暂无综验任务信息";
                }
            }
            catch (Exception ex)
            {
                statusCode = "EX21001";
                errMsg = ex.Message.ToString();
            }
            return result;
        }
        /// <summary>
        /// 获取可进行部分综验的项目工程数据
        /// </summary>
        /// <param name="userID"></param>
        /// <param name="projectName"></param>
        /// <param name="easCode"></param>
        /// <param name="pageSize"></param>
        /// <param name="pageIndex"></param>
        /// <param name="sortFields"></param>
        /// <param name="direction"></param>
        /// <param name="useGasType"></param>
        /// <param name="approvalMan"></param>
        /// <param name="dateFrom"></param>
        /// <param name="dateTo"></param>
        /// <param name="totalNum"></param>
        /// <param name="statusCode"></param>
        /// <param name="errMsg"></param>
        /// <returns></returns>
        public List<ProjectCaseInfo> GetPartAcceptanceProject(
            string userID,
            string projectName,
            string easCode,
            int pageSize,
            int pageIndex,
            string sortFields,
            string direction,
            string useGasType,
            string approvalMan,
            string dateFrom,
            string dateTo,
            out int totalNum,
            out string statusCode,
            out string errMsg)
        {
            // Same output defaults and blank-user rule as the other project lists.
            totalNum = 0;
            statusCode = "";
            errMsg = "";
            List<ProjectCaseInfo> projectcaseInfos = new List<ProjectCaseInfo>();
            if (string.IsNullOrWhiteSpace(userID))
            {
                statusCode = "EX21001";
                errMsg = "用户未登录或已退出";
                return projectcaseInfos;
            }
            string sql = "建设管理单位项目负责人";
            // A caller without the role '建设管理单位项目负责人' gets EX21002 and no rows.
            if (!LimitsOfRank.GetUserRolesByUserID(userID).Contains(sql))
            {
                errMsg = "没有发起部分综验权限";
                statusCode = "EX21002";
                return projectcaseInfos;
            }
            // Offers projects that have a pre-acceptance record with ISQUALIFIED '合格' and ispart
            // '是', and whose crew includes the current user.
            string strSql = @"select * from  CIV_RENTELIN_PROJECT_MAIN  where 1=1 and ID in (select distinct projectid from [CIV_RENTELIN_PROJECT_PREACCEPTANCE_RECORD] where ISQUALIFIED='合格' and ispart='是' and ProjectID in (select distinct ProjectID from CIV_RENTELIN_PROJECT_CREW where USERID ={0} )) ";
            int numericUserID = 0;
            int.TryParse(userID, out numericUserID);
            // The user ID is placed as a number; a non-numeric ID becomes 0 and matches only a
            // crew row with USERID 0.
            strSql = string.Format(strSql, numericUserID);
            if (!string.IsNullOrWhiteSpace(projectName))
            {
                strSql += string.Format(" and CIV_RENTELIN_PROJECT_MAIN.PROJECTNAME like '%{0}%'", SqlEscape(projectName));
            }
            if (!string.IsNullOrWhiteSpace(easCode))
            {
                strSql += string.Format(" and CIV_RENTELIN_PROJECT_MAIN.EASCODE = '{0}'", SqlEscape(easCode));
            }
            if (!string.IsNullOrWhiteSpace(useGasType))
            {
                strSql += string.Format(" and CIV_RENTELIN_PROJECT_MAIN.USEGASTYPE = '{0}'", SqlEscape(useGasType));
            }
            if (!string.IsNullOrWhiteSpace(approvalMan))
            {
                strSql += string.Format(" and CIV_RENTELIN_PROJECT_MAIN.CREATEUSER = '{0}'", SqlEscape(approvalMan));
            }
            if (!string.IsNullOrWhiteSpace(dateFrom))
            {
                strSql += string.Format(" and CIV_RENTELIN_PROJECT_MAIN.CREATETIME >= '{0}'", SqlEscape(dateFrom));
            }
            if (!string.IsNullOrWhiteSpace(dateTo))
            {
                strSql += string.Format(" and CIV_RENTELIN_PROJECT_MAIN.CREATETIME <= '{0}'", SqlEscape(dateTo));
            }
            totalNum = DatabaseHelper.Instance.GetRecordCount(strSql, ref errMsg);
            if (pageIndex > 0 && pageSize > 0 && !string.IsNullOrWhiteSpace(sortFields))
            {
                int StartRecord = (pageSize * (pageIndex - 1)) + 1;
                int EndRecord = (pageSize * pageIndex) + 1;
                strSql = DatabaseHelper.Instance.Oper.GetPagedQuerySql2(strSql, sortFields, StartRecord, EndRecord,
                    (direction == "desc"));
            }
            System.Data.DataTable dt = DatabaseHelper.Instance.ExecuteDataTable(strSql, ref errMsg);
            if (dt == null || errMsg != "")
            {
                statusCode = "EX310002";
                errMsg = "查询数据失败" + errMsg;
                return projectcaseInfos;
            }
            // Unlike the other lists, createtime and PlanFinishTime are copied without date
            // formatting, ProjectType is filled, and no workflow case fields are set.
            for (int i = 0; i < dt.Rows.Count; i++)
            {
                ProjectCaseInfo info = new ProjectCaseInfo();
                DataRow row = dt.Rows[i];
                info.ApprovalMan = DBTool.ToString(row["createuser"]);
                info.ApprovalTime = DBTool.ToString(row["createtime"]);
                info.EasCode = DBTool.ToString(row["EasCode"]);
                info.PlanFinishTime = DBTool.ToString(row["PlanFinishTime"]);
                info.ProjectID = DBTool.ToString(row["ID"]);
                info.ProjectNO = DBTool.ToString(row["Projectcode"]);
                info.ProjectName = DBTool.ToString(row["ProjectName"]);
                info.ProjectPlace = DBTool.ToString(row["Projectaddr"]);
                info.ProjectState = DBTool.ToString(row["ProjectState"]);
                info.ProjectType = DBTool.ToString(row["Projecttype"]);
                projectcaseInfos.Add(info);
            }
            return projectcaseInfos;
        }
        /// <summary>
        /// 获取指定表的自动ID
        /// </summary>
        /// <param name="tableName"></param>
        /// <returns></returns>
        public int GetTableMaxId(string tableName)
        {
            int mId = 0;
            // isnull turns an empty table into 0, and a value that does not parse also leaves 0;
            // the table name goes into the SQL text as given, so callers pass fixed names.
            string sql = string.Format("select isnull(max(ID),0) as mid from {0}", tableName);
            int.TryParse(DatabaseHelper.Instance.ExecuteDataTable(sql).Rows[0]["mid"].ToString(), out mId);
            return mId;
        }

        /// <summary>
        /// 计时详细
        /// </summary>
        /// <param name="caseinfo"></param>
        public void MakeAcceptTimerTask(ProjectTimerInfo caseinfo)
        {
            // 计时详细
            ProjectCaseTimer timer = new ProjectCaseTimer();
            // The limit comes from the workflow node settings for caseinfo.FlowName and
            // caseinfo.ActiveName; a limit of 0 or less starts no timer.
            CaseInfo limitInfo = StartFlowManage.GetCaseNodeLimit(caseinfo.FlowName, caseinfo.ActiveName);
            if (limitInfo.ActiveLimit > 0)
            {
                // The multiplication reads ActiveLimit as days and converts it to milliseconds: 1
                // day gives 86,400,000 ms and 3 days 259,200,000 ms. System.Timers.Timer accepts
                // at most Int32.MaxValue ms, about 24.8 days.
                double interval = limitInfo.ActiveLimit * 60 * 1000 * 60 * 24;
                timer.Interval = interval;
                // The case info travels on the timer so the static handler can read it back from
                // sender.
                timer.caseInfo = caseinfo;
                timer.Elapsed += new ElapsedEventHandler(OnAcceptTiming);
                // AutoReset false makes the timer fire once; setting Enabled starts it.
                timer.AutoReset = false;
                timer.Enabled = true;
            }
        }
        /// <summary>
        /// 计时器触发动作
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        public static void OnAcceptTiming(object sender, ElapsedEventArgs e)
        {
            try
            {
                // The sender must be a ProjectCaseTimer carrying caseInfo. An exception from the
                // cast or from AutoUpdateOpinion is caught and dropped, so it never leaves the
                // handler.
                ProjectCaseTimer ttimer = (ProjectCaseTimer)sender;
                ttimer.caseInfo.UndertakeTime.AddMinutes(ttimer.Interval);
                //自动更新回馈信息
                AutoUpdateOpinion(ttimer.caseInfo);
            }
            catch (Exception)
            {

            }
        }
        /// <summary>
        /// 到期自动提交回馈
        /// </summary>
        /// <param name="caseinfo"></param>
        public static void AutoUpdateOpinion(ProjectTimerInfo caseinfo)
        {
            // Works on the helper's DefaultConnection, which is opened here outside the try;
            // DbConnection.Open throws if it is already open, so it has to be closed when this
            // runs.
            DbConnection conn = DatabaseHelper.Instance.DefaultConnection;
            conn.Open();
            DbCommand cmd = conn.CreateCommand();
            // Reads and writes share one transaction, so either every pending opinion is filled or
            // none is.
            DbTransaction tran = conn.BeginTransaction();
            cmd.Transaction = tran;
            try
            {
                // One timestamp is used for every row written in this pass.
                var time = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");
                // 获取并遍历
                string strSql = string.Format(@"
							    SELECT
	                                feedback.ID,
                                    unit.PARTICIPATINGUNIT as UNIT,
							    unit.PARTICIPATINGUNITID as UNITID,
							    unit.PARTICIPATINGMAN as MAN,
	                                unit.PARTICIPATINGMANID as MANID,
	                                unit.ProjectID,
	                                feedback.CASENO,
	                                unit.PARTICIPATINGUNITID,
	                                unit.PARTICIPATINGMANID,
	                                feedback.FEEDBACK_TIME,
	                                feedback.PARTICIPATINGOPINION,
	                                feedback.ACCEPTANCEDESC,
	                                feedback.ISEXIST,
	                                feedback.ACCEPTANCE_ITEM,
	                                feedback.SUPERMAN,
	                                feedback.SUPERMANID,
	                                feedback.SUPERMAN_FEEDBACK,
	                                feedback.SUPERMAN_PIC,
	                                feedback.SUPERMAN_OPINION
                                FROM
                                  CIV_RENTELIN_PROJECT_ACCEPTANCE_UNIT_INFO unit 
                                left join 
	                                CIV_RENTELIN_PROJECT_ACCEPTANCE_FEEDBACK feedback 
                                on unit.ProjectID = feedback.ProjectID and unit.PARTICIPATINGMANID = feedback.PARTICIPATINGMANID
                                WHERE
	                                1 = 1
							    and unit.ProjectID = '{0}'
							    and (feedback.CASENO is null or (feedback.CASENO = '{1}' and isnull(feedback.PARTICIPATINGOPINION, '') = ''))", SqlEscape(caseinfo.ProjectID), SqlEscape(caseinfo.CaseNO));
                // Selects participants of the project that have no feedback row at all
                // (feedback.CASENO null from the left join), or a row for this case whose opinion
                // is null or empty; rows for other cases that already have an opinion are not
                // selected.
                cmd.CommandText = strSql;
                List<string> sqlok = new List<string>();
                DbDataReader reader = cmd.ExecuteReader();
                // Statements are only collected while reading, because the open reader occupies
                // the connection; they run after reader.Close().
                while (reader.Read())
                {
                    string uname = reader["UNIT"].ToString();
                    string uid = reader["UNITID"].ToString();
                    string pname = reader["MAN"].ToString();
                    string pid = reader["MANID"].ToString();
                    // 未回填的参与人按超时自动合格处理
                    string sql_insert = @"insert into CIV_RENTELIN_PROJECT_ACCEPTANCE_FEEDBACK (ProjectID,PARTICIPATINGUNIT,PARTICIPATINGUNITID,PARTICIPATINGMAN,PARTICIPATINGMANID,FEEDBACK_TIME,PARTICIPATINGOPINION,ACCEPTANCEDESC,ACCEPTANCE_ITEM, CaseNO) values ('{0}','{1}','{2}','{3}','{4}','{5}','{6}','{7}','{8}','{9}')";
                    // A participant without a feedback row gets a new row with opinion '合格' and
                    // the fixed auto-pass texts. When the joined feedback ID is present, that row
                    // is updated with the same values instead, so placeholders from
                    // CreateAcceptPrjFlow keep their ID and PICI.
                    sql_insert = string.Format(sql_insert, SqlEscape(caseinfo.ProjectID), SqlEscape(uname), SqlEscape(uid), SqlEscape(pname), SqlEscape(pid), time, "合格", "超时自动合格", "自动合格,无综验内容", SqlEscape(caseinfo.CaseNO));
                    if (!string.IsNullOrEmpty(reader["ID"].ToString()))
                    {
                        sql_insert = string.Format("update CIV_RENTELIN_PROJECT_ACCEPTANCE_FEEDBACK set FEEDBACK_TIME = '{0}',PARTICIPATINGOPINION = '{1}',ACCEPTANCEDESC = '{2}',ACCEPTANCE_ITEM = '{3}' where ID = '{4}'", time, "合格", "超时自动合格", "自动合格,无综验内容", SqlEscape(reader["ID"]));
                    }
                    sqlok.Add(sql_insert);
                }
                reader.Close();
                if (sqlok.Count > 0)
                {
                    // All statements are sent as one batch joined by semicolons; with nothing
                    // collected, only the commit runs.
                    cmd.CommandText = string.Join(";", sqlok);
                    cmd.ExecuteNonQuery();
                }
                tran.Commit();
                conn.Close();
            }
            catch (Exception)
            {
                // On any failure the transaction is rolled back and the connection closed, and the
                // exception goes no further.
                tran.Rollback();
                conn.Close();
            }
        }
    }
}
