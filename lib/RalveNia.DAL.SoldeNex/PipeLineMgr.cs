/*
 * Saves pipeline projects and lists them, each tied to a workflow case. A project's type picks a
 * flow row: its code starts the project number and its ID starts the case. Inserting creates the
 * case first, then writes the project row with that case's number. The two list methods build a
 * join of the user's case steps with live project rows and pass it to Box, which adds optional
 * filters, pages the result and maps rows to case info objects. Every public method reports its
 * outcome through statusCode and errMsg rather than by throwing.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using CityWorkFlow.Module;
using MelveTec.WorkFlowDotNet.Entity;
using RalveNia.DAL.PRINOTO_IDAL;
using RalveNia.DAL.PRINOTO_Model.PipeLine;
using static RalveNia.DAL.SoldeNex.SoldeNexDb;

namespace RalveNia.DAL.SoldeNex
{
    /// <summary>
    /// 管线工程 (the class 224's createPipeLineMgr makes for 157's PipeLineMgr): each approved project is
    /// a row of CIV_GLGD_PIPELINEPRO_MAIN (EXIST = 1) tied to its workflow case by CASENO; the flow of
    /// a project type is the valid flow of that name (FLOWCTRLTBL.流程名称). Status codes as 158's
    /// classes give them: 0000 done, 3001 a request without what it needs, 1019 no flow for the type,
    /// 1004 a failed query.
    /// </summary>
    public partial class PipeLineMgr : IPipeLineMgr
    {
        /// <summary>
        /// Both list queries share these columns, and their aliases are the names Box reads back,
        /// so renaming an alias here means renaming it in Box's Text calls too.
        /// </summary>
        private const string Columns = @"m.PROJECTID as ProjectID, m.CASENO as CaseNO, m.PROJECTNAME as ProjectName, m.PROJECTADDRESS as ProjectAddr,
            m.PROJECTNO as ProjectNO, m.PROJECTTYPE as ProjectType, m.PROJECTSTATE as ProjectState";

        private static DataRow Flow(string projectType)
        {
            // Only flows with 流程状态 = 1 are matched, and the type goes in as a parameter value, not
            // as SQL text.
            DataTable dt = Query("select 流程ID, 流程编码 from FLOWCTRLTBL where 流程名称 = " + N("type") + " and 流程状态 = 1", P("type", projectType));
            // If several valid flows share the name, the first row returned is used. Callers turn
            // null into status 1019.
            return dt == null || dt.Rows.Count == 0 ? null : dt.Rows[0];
        }

        /// <summary>
        /// A new project number of the type: its flow's code, the year and the project's place among
        /// the type's numbers of that year (0001, 0002...); "" when the type has no flow.
        /// </summary>
        public string CreatePipeLineProjectNumber(string projectType, out string statusCode, out string errMsg)
        {
            // A blank type stops here before any query is run.
            if (string.IsNullOrWhiteSpace(projectType))
            {
                statusCode = "3001";
                errMsg = "EX13001:不明确的工程类型";
                return "";
            }
            DataRow flow = Flow(projectType);
            if (flow == null)
            {
                statusCode = "1019";
                errMsg = "EX21019:未获取到该类型的流程编码";
                return "";
            }
            // The prefix is the flow code followed by the four-digit current year, so a code AB
            // gives AB and then the year.
            string prefix = Convert.ToString(flow["流程编码"]) + DateTime.Now.Year;
            // The count covers every existing number starting with the prefix. A null result is
            // treated as 0 at the return.
            object count = Scalar("select count(*) from CIV_GLGD_PIPELINEPRO_MAIN where PROJECTNO like " + N("prefix"), P("prefix", prefix + "%"));
            statusCode = "0000";
            errMsg = "";
            // Example: if 3 numbers already start with the prefix, the count is 3 and the suffix
            // is 0004. Past 9999 the 0000 format does not cut the number off, so the suffix grows
            // to five digits.
            return prefix + string.Format("{0:0000}", Convert.ToInt32(count ?? 0) + 1);
        }

        /// <summary>
        /// Starts the case of the project's type for the user (named after the project) and saves the
        /// project with it; returns the case's step ID (ID0), -1 when nothing is saved.
        /// </summary>
        public int InsertPipeProjectApprovalInfo(PipeProjectApproval ppa, string userID, out string statusCode, out string errMsg)
        {
            int user;
            // The user ID must parse as an int because CreateNewCase takes the user as an int.
            if (ppa == null || string.IsNullOrWhiteSpace(ppa.ProjectName) || !int.TryParse(userID, out user))
            {
                statusCode = "3001";
                errMsg = "EX13001:工程信息或用户不明确";
                return -1;
            }
            DataRow flow = Flow(ppa.ProjectType);
            if (flow == null)
            {
                statusCode = "1019";
                errMsg = "EX21019:未获取到该类型的流程编码";
                return -1;
            }
            // A number the caller supplies is kept. The status it sets when generated is
            // overwritten on every later return path.
            if (string.IsNullOrWhiteSpace(ppa.ProjectNO))
                ppa.ProjectNO = CreatePipeLineProjectNumber(ppa.ProjectType, out statusCode, out errMsg);
            // The case is named after the project and started at the flow's ID. Its CaseNo and ID
            // are used below.
            MwCaseStep step = WorkFlowSupport.CreateNewCase(user, ppa.ProjectName, Convert.ToInt32(flow["流程ID"]), "新增案卷");
            if (step == null)
            {
                statusCode = "1004";
                errMsg = "EX21004:创建案卷失败";
                return -1;
            }
            // CaseNO must be set before the values array is built, since that array reads
            // ppa.CaseNO.
            ppa.CaseNO = step.CaseNo;
            // fields and values pair up by position, so a new column must go at the same index in
            // both. Note that ProjectTakeMan is the value stored in PROJECTMAN.
            string[] fields = { "CASENO", "PROJECTNAME", "PROJECTADDRESS", "PROJECTTYPE", "PROJECTCLASS", "FUNDSOURCE", "PROJECTBUDGET", "FUNDDETAIL", "PROJECTNO", "YEARPLAN",
                                "PROJECTMAN", "PLANSTARTTIME", "PLANENDTIME", "APPROVALTIME", "APPROVALMAN", "APPROVALMANID", "PROJECTSTATE", "PROJECTCONTENT" };
            object[] values = { ppa.CaseNO, ppa.ProjectName, ppa.ProjectAddr, ppa.ProjectType, ppa.ProjectClass, ppa.FundSource, ppa.ProjectBudget, ppa.FundDetail, ppa.ProjectNO, ppa.YearPlan,
                                ppa.ProjectTakeMan, ppa.PlanStartTime, ppa.PlanEndTime, ppa.ApprovalTime, ppa.ApprovalMan, ppa.ApprovalManID, ppa.ProjectState, ppa.ProjectContent };
            // Each column name is also its parameter name, and at the insert the placeholders come
            // from the same names, so column, placeholder and value stay lined up.
            DbParameter[] ps = new DbParameter[fields.Length];
            for (int i = 0; i < fields.Length; i++)
                ps[i] = P(fields[i], values[i]);
            // EXIST is written as 1 so the list queries will show the row. Any count other than
            // exactly one affected row is treated as failure.
            if (Execute("insert into CIV_GLGD_PIPELINEPRO_MAIN (" + string.Join(",", fields) + ",EXIST) values (" + string.Join(",", Array.ConvertAll(fields, N)) + ",1)", out errMsg, ps) != 1)
            {
                statusCode = "1004";
                errMsg = "EX21004:保存工程信息失败:" + errMsg;
                return -1;
            }
            statusCode = "0000";
            errMsg = "";
            return step.ID;
        }

        /// <summary>The user's projects at hand (FLOWDOINGCASE), by name (part of it) and number.</summary>
        public List<PipeLineProjectCaseInfo> GetDonigPipeLineCaseInfo(string userID, string projectName, string projectNo, int pageSize, int pageIndex, string sortFields, string direction, out int totalNum, out string statusCode, out string errMsg)
        {
            // The SQL ends in a where clause so that Box can append more "and" filters. The user's
            // ID fills the placeholder Box binds as "user".
            string sql = "select " + Columns + @", d.ID0 as StepID, d.案件名称 as CaseName, d.活动名称 as ActiveName, d.活动ID as ActiveID,
                d.流程名称 as FlowName, d.流程ID as FlowID, d.承办时间 as AcceptTime, d.承办人ID as UserID, d.承办人 as UserName, d.移交方向 as Direction
                from FLOWDOINGCASE d join CIV_GLGD_PIPELINEPRO_MAIN m on d.案件编号 = m.CASENO where m.EXIST = 1 and d.承办人ID = " + N("user");
            return Box(sql, userID, projectName, projectNo, pageSize, pageIndex, sortFields, direction, out totalNum, out statusCode, out errMsg);
        }

        /// <summary>The user's projects whose step the user finished (LANDFLOWGLOB 现状标志 = 0), the last such step of each.</summary>
        public List<PipeLineProjectCaseInfo> GetDonePipeLineCaseInfo(string userID, string projectName, string projectNo, int pageSize, int pageIndex, string sortFields, string direction, out int totalNum, out string statusCode, out string errMsg)
        {
            // Only the doing query selects FlowName and UserName, and only the done query selects
            // FinishTime.
            string sql = "select " + Columns + @", l.ID0 as StepID, l.案件名称 as CaseName, n.节点名称 as ActiveName, l.活动ID as ActiveID,
                l.流程ID as FlowID, l.承办时间 as AcceptTime, l.办结时间 as FinishTime, l.承办人ID as UserID, l.移交方向 as Direction
                from LANDFLOWGLOB l join CIV_GLGD_PIPELINEPRO_MAIN m on l.案件编号 = m.CASENO left join FLOWNODE n on l.活动ID = n.活动ID
                where m.EXIST = 1 and l.现状标志 = 0 and l.承办人ID = " + N("user") + @"
                and l.ID0 = (select max(ID0) from LANDFLOWGLOB x where x.案件编号 = l.案件编号 and x.现状标志 = 0 and x.承办人ID = l.承办人ID)";
            return Box(sql, userID, projectName, projectNo, pageSize, pageIndex, sortFields, direction, out totalNum, out statusCode, out errMsg);
        }

        /// <summary>
        /// Serves both list methods, so the incoming SQL must end inside a where clause. It returns
        /// a list even on failure, never null.
        /// </summary>
        private static List<PipeLineProjectCaseInfo> Box(string sql, string userID, string projectName, string projectNo, int pageSize, int pageIndex, string sortFields, string direction, out int totalNum, out string statusCode, out string errMsg)
        {
            List<PipeLineProjectCaseInfo> list = new List<PipeLineProjectCaseInfo>();
            totalNum = 0;
            int user;
            // A non-numeric user returns an empty list with totalNum 0 and runs no query.
            if (!int.TryParse(userID, out user))
            {
                statusCode = "3001";
                errMsg = "EX13001:不明确的用户";
                return list;
            }
            // Each parameter is added together with the clause that uses its placeholder, so only
            // the filters given are bound.
            List<DbParameter> ps = new List<DbParameter> { P("user", user) };
            if (!string.IsNullOrWhiteSpace(projectName))
            {
                sql += " and m.PROJECTNAME like " + N("name");
                ps.Add(P("name", Like(projectName)));
            }
            // The number filter must match exactly, unlike the name filter.
            if (!string.IsNullOrWhiteSpace(projectNo))
            {
                sql += " and m.PROJECTNO = " + N("no");
                ps.Add(P("no", projectNo));
            }
            // AcceptTime is passed alongside the caller's sort fields and direction. A null table
            // means the query failed.
            DataTable dt = Page(sql, sortFields, direction, "AcceptTime", pageSize, pageIndex, out totalNum, out errMsg, ps.ToArray());
            if (dt == null)
            {
                statusCode = "1004";
                errMsg = "EX21004:获取工程案卷失败:" + errMsg;
                return list;
            }
            // Columns that one query does not select are read through the same Text and Time calls
            // as the rest.
            foreach (DataRow dr in dt.Rows)
                list.Add(new PipeLineProjectCaseInfo
                {
                    ProjectID = Text(dr, "ProjectID"), CaseNO = Text(dr, "CaseNO"), ProjectName = Text(dr, "ProjectName"), ProjectAddr = Text(dr, "ProjectAddr"),
                    ProjectNO = Text(dr, "ProjectNO"), ProjectType = Text(dr, "ProjectType"), ProjectState = Text(dr, "ProjectState"), StepID = Text(dr, "StepID"),
                    CaseName = Text(dr, "CaseName"), ActiveName = Text(dr, "ActiveName"), ActiveID = Text(dr, "ActiveID"), FlowName = Text(dr, "FlowName"),
                    FlowID = Text(dr, "FlowID"), AcceptTime = Time(dr, "AcceptTime"), FinishTime = Time(dr, "FinishTime"), UserID = Text(dr, "UserID"),
                    UserName = Text(dr, "UserName"), Direction = Int(dr, "Direction")
                });
            // An empty page still counts as success.
            statusCode = "0000";
            errMsg = "";
            return list;
        }
    }
}
