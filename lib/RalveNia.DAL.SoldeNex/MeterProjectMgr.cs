/*
 * Reads and writes the meter projects and their surrounding workflow data through the shared
 * SoldeNexDb helpers, which are imported statically, with every value sent as a named parameter.
 * Paged case lists are built from a base query. Filter and Range then append one condition per
 * filled-in search box, and Cases runs the page and maps its aliased columns. Most public methods
 * report through out statusCode and errMsg, which are set by Fail or Done in the same expression
 * that returns the value. A few older methods return -1, null or an empty list instead of a
 * status.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.Linq;
using System.Reflection;
using CityWorkFlow.Entity;
using RalveNia.DAL.PRINOTO_IDAL;
using RalveNia.DAL.PRINOTO_Model.HuBiao.ProjectInfo;
using static RalveNia.DAL.SoldeNex.SoldeNexDb;

namespace RalveNia.DAL.SoldeNex
{
    /// <summary>
    /// 水表工程管理 (the class 224's CreateMeterProjectMgr makes for 220's MeterProjectMgr): the meter projects
    /// (CIV_GCGL_PROJECT_MAIN, tied to their workflow case by CASENO, as 158's classes read them) with their
    /// application (CIV_GCGL_METERPRO_ACCEPTINFO by APPLYID), survey, contracts, files, boxes, meter hook-up,
    /// bills, settlement, acceptance and financial settlement. Status codes as 158's classes give them: 0000
    /// done, 3001 a request without what it needs, 1003 a failed write, 1004 a failed query.
    /// </summary>
    public partial class MeterProjectMgr : IMeterProjectMgr
    {
        /// <summary>
        /// Sets both status outputs and hands back the given value, so a method can fail and return
        /// in one statement, for example return Fail(-1, "3001", ...).
        /// </summary>
        private static T Fail<T>(T value, string code, string message, out string statusCode, out string errMsg)
        {
            statusCode = code;
            errMsg = message;
            return value;
        }

        /// <summary>
        /// The success twin of Fail: code 0000 and an empty message, returning the value unchanged.
        /// </summary>
        private static T Done<T>(T value, out string statusCode, out string errMsg)
        {
            statusCode = "0000";
            errMsg = "";
            return value;
        }

        #region 水表工程申办
        /// <summary>
        /// 录入水表工程申办业务: the application (its applicant, survey order...) and its project; returns the
        /// project's ID, -1 when the apply number is missing or already taken.
        /// </summary>
        public int InsertMeterProjectApplyInfo(MeterApplyInfo info, out string errMsg)
        {
            // A missing info object and a blank apply number are rejected alike, before any query
            // runs.
            if (info == null || string.IsNullOrWhiteSpace(info.ApplyNo))
            {
                errMsg = "EX13001:不明确的申请号";
                return -1;
            }
            // Counts the application rows with this apply number. A null scalar counts as 0, so
            // only an existing row blocks the insert.
            if (Convert.ToInt32(Scalar("select count(*) from CIV_GCGL_METERPRO_ACCEPTINFO where APPLYID = " + N("apply"), P("apply", info.ApplyNo)) ?? 0) > 0)
            {
                errMsg = "EX53001:申请号已存在";
                return -1;
            }
            // The columns and values arrays are matched by index when their parameters are built,
            // so adding a column means adding its value at the same position.
            string[] columns = { "APPLYID", "CUSTOMERNAME", "CONTACTMEN", "ADDRESS", "PHONE", "IDCARD", "APPLYTIME", "EXPLOREPERSON", "EXPLOREORDERTIME", "SUGGESTTYPE", "HASLARGEDIAMETER", "ST", "ST2", "S_EMAIL", "REMARK" };
            object[] values = { info.ApplyNo, info.CustomerName, info.CustomerName, info.Address, info.ContactPhone, info.IDCard, info.ApplyTime, info.ExplorePerson, info.ExploreOrderTime,
                                info.SuggestType, info.HasLargeDiameter, info.ST, info.ST2, info.S_EMAIL, info.Remark };
            // Taken now, and in force (EXIST), as 158's survey reads and writes the application.
            if (Execute("insert into CIV_GCGL_METERPRO_ACCEPTINFO (" + string.Join(",", columns) + ", OPERTIME, EXIST) values (" + string.Join(",", columns.Select(N)) + ", getdate(), 1)",
                    out errMsg, columns.Select((c, i) => P(c, values[i])).ToArray()) != 1
                || Execute("insert into CIV_GCGL_PROJECT_MAIN (APPLYNO, PROJECTNAME, PROJECTADDR, ST, PROJECTSTATE, CREATETIME, EXIST) values ("
                    + N("apply") + "," + N("name") + "," + N("addr") + "," + N("st") + ",'申办',getdate(),1)",
                    out errMsg, P("apply", info.ApplyNo), P("name", info.CustomerName), P("addr", info.Address), P("st", info.ST)) != 1)
            {
                // Whichever insert failed, the method returns -1 rather than a project ID.
                errMsg = "EX21003:录入申办信息失败:" + errMsg;
                return -1;
            }
            errMsg = "";
            // Uses the highest PROJECTID under this apply number as the new project's ID. Because
            // the duplicate check above refused a taken number, this is normally the row just
            // inserted.
            return Convert.ToInt32(Scalar("select max(PROJECTID) from CIV_GCGL_PROJECT_MAIN where APPLYNO = " + N("apply"), P("apply", info.ApplyNo)));
        }

        /// <summary>The users of the 勘探员 role (FLOW_GROUPS by name), to whom a survey may be handed.</summary>
        public List<FlowUser> GetExploreMenNames()
        {
            // distinct keeps each user once even when several of their role rows point at the
            // surveyor group.
            DataTable dt = Query(@"select distinct u.用户ID, u.工号, u.名称 from FLOW_USERS u join FLOW_USER_ROLE r on u.用户ID = r.用户ID
                join FLOW_GROUPS g on r.机构ID = g.机构ID where g.名称 = '勘探员' order by u.用户ID");
            // A failed query gives an empty list, not null, so callers cannot tell a failure from
            // a group with no members.
            return dt == null ? new List<FlowUser>() : dt.AsEnumerable().Select(r => new FlowUser { UserID = Int(r, "用户ID"), UserLoginName = Text(r, "工号"), UserName = Text(r, "名称") }).ToList();
        }

        /// <summary>Who surveyed the projects (their survey results), for a query's choices.</summary>
        public List<string> GetAllExporeManToList(string UserID, out string statusCode, out string errMsg)
        {
            // Blank and null surveyor names are left out so the choice list has no empty entry.
            DataTable dt = Query("select distinct EXPLORER from CIV_GCGL_METERPRO_EXPLORE_RESULT where EXIST = 1 and EXPLORER is not null and EXPLORER <> '' order by EXPLORER", out errMsg);
            if (dt == null)
                return Fail<List<string>>(null, "1004", "EX21004:获取勘探员失败", out statusCode, out errMsg);
            return Done(dt.AsEnumerable().Select(r => Text(r, "EXPLORER")).ToList(), out statusCode, out errMsg);
        }
        #endregion

        #region 案卷查看
        /// <summary>
        /// These aliases are the names Cases reads back with Text and Time. A query that builds on
        /// this list must keep them.
        /// </summary>
        private const string CaseColumns = @"m.PROJECTID as ProjectID, m.CASENO as CaseNO, m.APPLYNO as ApplyNO, m.ACCEPTNO as AcceptNO, m.PROJECTNAME as ProjectName,
            m.PROJECTSTATE as ProjectState, m.PROJECTADDR as ProjectAddr, a.CUSTOMERNAME as CustomerName, a.CONTACTMEN as ContactMen, a.PHONE as ContactPhone";

        /// <summary>
        /// A left join, so a project without an application row is still listed, with empty
        /// customer and contact fields.
        /// </summary>
        private const string Accept = " left join CIV_GCGL_METERPRO_ACCEPTINFO a on a.APPLYID = m.APPLYNO";

        /// <summary>
        /// Begins with a space so that "from" + ProjectJoins forms valid SQL without an extra
        /// separator.
        /// </summary>
        private const string ProjectJoins = " CIV_GCGL_PROJECT_MAIN m" + Accept;

        /// <summary>The conditions of the boxes: each given value narrows the rows (a like for numbers and names).</summary>
        private static void Filter(ref string sql, List<DbParameter> ps, string column, string value, bool like = true)
        {
            // A null or blank box adds no condition, so an empty search form returns every row the
            // base query allows.
            if (string.IsNullOrWhiteSpace(value))
                return;
            // The name is "f" plus the parameter count so far, so each condition gets a distinct
            // name. With the user parameter added first, applyNo becomes f1 and acceptNo f2.
            string name = "f" + ps.Count;
            // like chooses between a partial match, with the value passed through Like, and an
            // exact one.
            sql += " and " + column + (like ? " like " : " = ") + N(name);
            ps.Add(P(name, like ? Like(value) : value));
        }

        /// <summary>
        /// Adds a lower and an upper bound on a date column. Each bound is used only when its text
        /// parses as a date, so a malformed bound is ignored rather than rejected.
        /// </summary>
        private static void Range(ref string sql, List<DbParameter> ps, string column, string from, string to)
        {
            DateTime value;
            if (DateTime.TryParse(from, out value))
            {
                // The lower bound is inclusive (>=).
                sql += " and " + column + " >= " + N("f" + ps.Count);
                ps.Add(P("f" + ps.Count, value));
            }
            if (DateTime.TryParse(to, out value))
            {
                // The upper bound is exclusive (<).
                sql += " and " + column + " < " + N("f" + ps.Count);
                // A date with no time of day is moved to the next midnight, so the whole of that
                // day is included. A bound that carries a time is kept as given, which excludes
                // rows at exactly that instant.
                ps.Add(P("f" + ps.Count, value.Date == value ? value.AddDays(1) : value));
            }
        }

        /// <summary>
        /// Runs a case query one page at a time and maps every aliased column. On failure it
        /// returns an empty list (not null) with code 1004 and the query's message appended.
        /// </summary>
        private static List<MeterProjectCaseInfo> Cases(string sql, List<DbParameter> ps, string sortFields, string direction, int pageSize, int pageIndex, out int totalNum, out string statusCode, out string errMsg)
        {
            // AcceptTime is handed to Page together with the caller's sort fields and direction.
            DataTable dt = Page(sql, sortFields, direction, "AcceptTime", pageSize, pageIndex, out totalNum, out errMsg, ps.ToArray());
            if (dt == null)
                return Fail(new List<MeterProjectCaseInfo>(), "1004", "EX31004:获取案件失败:" + errMsg, out statusCode, out errMsg);
            return Done(dt.AsEnumerable().Select(r => new MeterProjectCaseInfo
            {
                ProjectID = Text(r, "ProjectID"), CaseNO = Text(r, "CaseNO"), ApplyNO = Text(r, "ApplyNO"), AcceptNO = Text(r, "AcceptNO"), ProjectName = Text(r, "ProjectName"),
                ProjectState = Text(r, "ProjectState"), ProjectAddr = Text(r, "ProjectAddr"), CustomerName = Text(r, "CustomerName"), ContactMen = Text(r, "ContactMen"),
                ContactPhone = Text(r, "ContactPhone"), StepID = Text(r, "StepID"), CaseName = Text(r, "CaseName"), FlowName = Text(r, "FlowName"), ActiveName = Text(r, "ActiveName"),
                Opinion = Text(r, "Opinion"), AcceptTime = Time(r, "AcceptTime"), FinishTime = Time(r, "FinishTime"), UserID = Text(r, "UserID"), UserName = Text(r, "UserName"),
                Direction = Text(r, "Direction"), DepoistMen = Text(r, "DepoistMen"), DepoistOpinion = Text(r, "DepoistOpinion"), DepoistTime = Time(r, "DepoistTime"),
                ContractNO = Text(r, "ContractNO")
            }).ToList(), out statusCode, out errMsg);
        }

        /// <summary>The steps at hand (FLOWDOINGCASE) of the meter projects, with their project.</summary>
        private const string Doing = "select " + CaseColumns + @", d.ID0 as StepID, d.案件名称 as CaseName, d.流程名称 as FlowName, d.活动名称 as ActiveName, d.承办意见 as Opinion,
            d.承办时间 as AcceptTime, d.承办人ID as UserID, d.承办人 as UserName, d.移交方向 as Direction from FLOWDOINGCASE d join CIV_GCGL_PROJECT_MAIN m on d.案件编号 = m.CASENO" + Accept + @" where m.EXIST = 1";

        /// <summary>
        /// The user's projects at hand by apply and accept numbers, project name and district; the step's name is
        /// matched whole when queryActiveOnly, else in part.
        /// </summary>
        public List<MeterProjectCaseInfo> GetDoingProjectCaseInfo(string UserID, string applyNo, string acceptNo, string activeName, int pageSize, int pageIndex, string sortFields, string direction, out int totalNum, out string statusCode, out string errMsg, string ProjectName, string distractCenter, bool queryActiveOnly)
        {
            // totalNum is assigned first because the early return below must still set every out
            // parameter.
            totalNum = 0;
            int user;
            // A user ID that is not a number counts as not logged in, and a null list is returned.
            if (!int.TryParse(UserID, out user))
                return Fail<List<MeterProjectCaseInfo>>(null, "3001", "EX23001:用户未登录或已退出", out statusCode, out errMsg);
            // The user parameter is added before any Filter call, so the filter parameters are
            // numbered from f1.
            string sql = Doing + " and d.承办人ID = " + N("user");
            List<DbParameter> ps = new List<DbParameter> { P("user", user) };
            Filter(ref sql, ps, "m.APPLYNO", applyNo);
            Filter(ref sql, ps, "m.ACCEPTNO", acceptNo);
            // When queryActiveOnly is true, like is false and the step name must match exactly.
            // Otherwise a partial match is used.
            Filter(ref sql, ps, "d.活动名称", activeName, !queryActiveOnly);
            Filter(ref sql, ps, "m.PROJECTNAME", ProjectName);
            // The district is always matched exactly.
            Filter(ref sql, ps, "m.DISTRACTCENTER", distractCenter, false);
            return Cases(sql, ps, sortFields, direction, pageSize, pageIndex, out totalNum, out statusCode, out errMsg);
        }

        /// <summary>The user's finished steps (LANDFLOWGLOB 现状标志 = 0) of the meter projects, the last of each case.</summary>
        private const string Done0 = "select " + CaseColumns + @", l.ID0 as StepID, l.案件名称 as CaseName, n.节点名称 as ActiveName, l.承办意见 as Opinion,
            l.承办时间 as AcceptTime, l.办结时间 as FinishTime, l.承办人ID as UserID, l.移交方向 as Direction
            from LANDFLOWGLOB l left join FLOWNODE n on l.活动ID = n.活动ID join CIV_GCGL_PROJECT_MAIN m on l.案件编号 = m.CASENO" + Accept + @"
            where m.EXIST = 1 and l.现状标志 = 0 and l.ID0 = (select max(ID0) from LANDFLOWGLOB x where x.案件编号 = l.案件编号 and x.现状标志 = 0 and x.承办人ID = l.承办人ID)";

        public List<MeterProjectCaseInfo> GetDoneProjectCaseInfo(string UserID, string applyNo, string acceptNo, string activeName, int pageSize, int pageIndex, string sortFields, string direction, out int totalNum, out string statusCode, out string errMsg, string ProjectName, bool queryActiveOnly)
        {
            // Same input check as the doing list, with no district filter.
            totalNum = 0;
            int user;
            if (!int.TryParse(UserID, out user))
                return Fail<List<MeterProjectCaseInfo>>(null, "3001", "EX23001:用户未登录或已退出", out statusCode, out errMsg);
            string sql = Done0 + " and l.承办人ID = " + N("user");
            List<DbParameter> ps = new List<DbParameter> { P("user", user) };
            Filter(ref sql, ps, "m.APPLYNO", applyNo);
            Filter(ref sql, ps, "m.ACCEPTNO", acceptNo);
            // Here the step name comes from FLOWNODE through the step's 活动ID. A finished step with
            // no node row cannot match a step-name filter.
            Filter(ref sql, ps, "n.节点名称", activeName, !queryActiveOnly);
            Filter(ref sql, ps, "m.PROJECTNAME", ProjectName);
            return Cases(sql, ps, sortFields, direction, pageSize, pageIndex, out totalNum, out statusCode, out errMsg);
        }

        /// <summary>
        /// 历史案件: every meter project with its current step (if any), by the query's values: numbers, names,
        /// the step and when it was taken, the project's state, customer, application, settlement and deposit
        /// dates, contract, district, station, surveyor, meter property and project type, who deposited it and
        /// who builds it.
        /// </summary>
        public List<MeterProjectCaseInfo> GetHistoryCaseInfoWithPaging(string userid, int pageSize, int pageNum, string sortField, string direction, string proApplyNo, string proAcceptNo, out int totalNum, out string statusCode, out string errMsg, string ProjectName, string activeName, string activeFrom, string activeTo, bool queryActiveOnly, string projectState, string projectCustom, string applyDateFrom, string applyDateTo, string settleDateFrom, string settleDateTo, string depositDateFrom, string depositDateTo, string contractNo, string distractCenter, string station, string exploreMan, string meterProperty, string meterPrjType, string depositMan, string builder)
        {
            // Every joined table is left-joined from the project, so projects without a current
            // step, survey, contract, settlement or deposit are still listed. A project with
            // several matching rows in one table appears once per row.
            string sql = "select " + CaseColumns + @", d.ID0 as StepID, d.案件名称 as CaseName, d.流程名称 as FlowName, d.活动名称 as ActiveName, d.承办时间 as AcceptTime,
                d.承办人ID as UserID, d.承办人 as UserName, c.CONTRACTNO as ContractNO, dp.沉淀时间 as DepoistTime, dpu.名称 as DepoistMen, dp.沉淀意见 as DepoistOpinion
                from" + ProjectJoins + @" left join FLOWDOINGCASE d on d.案件编号 = m.CASENO
                left join CIV_GCGL_METERPRO_EXPLORE_RESULT e on e.PROJECTID = m.PROJECTID and e.EXIST = 1
                left join CIV_GCGL_METERPRO_CONTRACTINFO c on c.PROJECTID = m.PROJECTID
                left join CIV_GCGL_METERPRO_FINANCIAL f on f.PROJECTID = m.PROJECTID
                left join FLOW_DEPOIST dp on dp.案件记录 = d.ID0 left join FLOW_USERS dpu on dpu.用户ID = dp.沉淀人
                where m.EXIST = 1";
            // No user condition applies here, so the filters are numbered from f0.
            List<DbParameter> ps = new List<DbParameter>();
            Filter(ref sql, ps, "m.APPLYNO", proApplyNo);
            Filter(ref sql, ps, "m.ACCEPTNO", proAcceptNo);
            Filter(ref sql, ps, "m.PROJECTNAME", ProjectName);
            // Like the doing list, queryActiveOnly turns the step-name match from partial to
            // exact.
            Filter(ref sql, ps, "d.活动名称", activeName, !queryActiveOnly);
            Range(ref sql, ps, "d.承办时间", activeFrom, activeTo);
            Filter(ref sql, ps, "m.PROJECTSTATE", projectState, false);
            // A condition on a left-joined column keeps only the projects that have a matching
            // row, but only when that box is filled in.
            Filter(ref sql, ps, "a.CUSTOMERNAME", projectCustom);
            Range(ref sql, ps, "a.APPLYTIME", applyDateFrom, applyDateTo);
            Range(ref sql, ps, "f.结算日期", settleDateFrom, settleDateTo);
            Range(ref sql, ps, "dp.沉淀时间", depositDateFrom, depositDateTo);
            Filter(ref sql, ps, "c.CONTRACTNO", contractNo);
            Filter(ref sql, ps, "m.DISTRACTCENTER", distractCenter, false);
            Filter(ref sql, ps, "m.ST", station, false);
            Filter(ref sql, ps, "e.EXPLORER", exploreMan, false);
            Filter(ref sql, ps, "a.SUGGESTTYPE", meterProperty, false);
            Filter(ref sql, ps, "e.PROJECTTYPEID", meterPrjType, false);
            Filter(ref sql, ps, "dpu.名称", depositMan, false);
            Filter(ref sql, ps, "m.BUILDER", builder, false);
            // A blank sort field falls back to ProjectID.
            return Cases(sql, ps, string.IsNullOrWhiteSpace(sortField) ? "ProjectID" : sortField, direction, pageSize, pageNum, out totalNum, out statusCode, out errMsg);
        }

        /// <summary>Who deposited (沉淀) cases of the meter projects: the names of the query's choices.</summary>
        public List<string> GetProjectDepositManCollection(string userID)
        {
            // The deposits are reached through the finished-step table and then the case number,
            // and only live projects are kept.
            DataTable dt = Query(@"select distinct u.名称 from FLOW_DEPOIST dp join FLOW_USERS u on u.用户ID = dp.沉淀人 join LANDFLOWGLOB l on l.ID0 = dp.案件记录
                join CIV_GCGL_PROJECT_MAIN m on m.CASENO = l.案件编号 where m.EXIST = 1 order by u.名称");
            // A failed query gives an empty list.
            return dt == null ? new List<string>() : dt.AsEnumerable().Select(r => Text(r, "名称")).ToList();
        }

        /// <summary>The user's meter projects whose step is deposited (沉淀, FLOW_DEPOIST 沉淀状态 = 1).</summary>
        public List<MeterProjectCaseInfo> GetDepositCaseInfoWithPaging(string userid, int pageSize, int pageNum, string sortField, string direction, string proApplyNo, string proAcceptNo, out int totalNum, out string statusCode, out string errMsg, string ProjectName, string activeName)
        {
            // Passes 1 to choose the deposit query in Deposited.
            return Deposited(1, userid, pageSize, pageNum, sortField, direction, proApplyNo, proAcceptNo, out totalNum, out statusCode, out errMsg, ProjectName, activeName);
        }

        /// <summary>The user's meter projects whose case is cancelled (案件状态 作废).</summary>
        public List<MeterProjectCaseInfo> GetCanceledCaseInfoWithPaging(string userid, int pageSize, int pageNum, string sortField, string direction, string proApplyNo, string proAcceptNo, out int totalNum, out string statusCode, out string errMsg, string ProjectName, string activeName)
        {
            // Passes 0, which chooses the cancelled-case query.
            return Deposited(0, userid, pageSize, pageNum, sortField, direction, proApplyNo, proAcceptNo, out totalNum, out statusCode, out errMsg, ProjectName, activeName);
        }

        /// <summary>
        /// Any value other than 1 selects the cancelled query, so the flag acts as a two-way
        /// switch.
        /// </summary>
        private static List<MeterProjectCaseInfo> Deposited(int deposited, string userid, int pageSize, int pageNum, string sortField, string direction, string proApplyNo, string proAcceptNo, out int totalNum, out string statusCode, out string errMsg, string ProjectName, string activeName)
        {
            totalNum = 0;
            int user;
            if (!int.TryParse(userid, out user))
                return Fail<List<MeterProjectCaseInfo>>(null, "3001", "EX23001:用户未登录或已退出", out statusCode, out errMsg);
            // A deposited step has left the steps at hand (the workflow deletes its FLOWDOINGCASE row): it is its LANDFLOWGLOB
            // step that the deposit (FLOW_DEPOIST) names.
            string sql = deposited == 1
                ? "select " + CaseColumns + @", l.ID0 as StepID, l.案件名称 as CaseName, n.节点名称 as ActiveName, l.承办时间 as AcceptTime, l.承办人ID as UserID,
                dp.沉淀时间 as DepoistTime, dpu.名称 as DepoistMen, dp.沉淀意见 as DepoistOpinion
                from FLOW_DEPOIST dp join LANDFLOWGLOB l on l.ID0 = dp.案件记录 left join FLOWNODE n on n.活动ID = l.活动ID
                join CIV_GCGL_PROJECT_MAIN m on l.案件编号 = m.CASENO" + Accept + @" left join FLOW_USERS dpu on dpu.用户ID = dp.沉淀人
                where m.EXIST = 1 and dp.沉淀状态 = 1 and l.承办人ID = " + N("user")
                : "select " + CaseColumns + @", d.ID0 as StepID, d.案件名称 as CaseName, d.活动名称 as ActiveName, d.承办时间 as AcceptTime, d.承办人ID as UserID
                from FLOWDOINGCASE d join CIV_GCGL_PROJECT_MAIN m on d.案件编号 = m.CASENO" + Accept + @"
                where m.EXIST = 1 and d.承办人ID = " + N("user") + " and d.案件状态 = '作废'";
            // The user parameter comes first, so the filters below are numbered from f1.
            List<DbParameter> ps = new List<DbParameter> { P("user", user) };
            Filter(ref sql, ps, "m.APPLYNO", proApplyNo);
            Filter(ref sql, ps, "m.ACCEPTNO", proAcceptNo);
            Filter(ref sql, ps, "m.PROJECTNAME", ProjectName);
            // The step name is matched exactly in both lists. The column used depends on which
            // query was built.
            Filter(ref sql, ps, deposited == 1 ? "n.节点名称" : "d.活动名称", activeName, false);
            // The sort field is passed as given, with no ProjectID default.
            return Cases(sql, ps, sortField, direction, pageSize, pageNum, out totalNum, out statusCode, out errMsg);
        }

        /// <summary>How many of the meter projects' steps the user has at hand.</summary>
        public int GetDoingProjectCaseNum(string userID)
        {
            // Returns -1 both for a user ID that is not a number and for a failed query, so 0
            // always means a real count of zero.
            int user;
            if (!int.TryParse(userID, out user))
                return -1;
            object count = Scalar("select count(*) from FLOWDOINGCASE d join CIV_GCGL_PROJECT_MAIN m on d.案件编号 = m.CASENO where m.EXIST = 1 and d.承办人ID = " + N("user"), P("user", user));
            return count == null ? -1 : Convert.ToInt32(count);
        }
        #endregion

        #region 工程信息
        /// <summary>
        /// Maps MeterProjectInfo property names to CIV_GCGL_PROJECT_MAIN columns, and both the
        /// update and the read iterate it. An entry whose key names no property makes GetProperty
        /// return null, and the next call on it throws.
        /// </summary>
        private static readonly Dictionary<string, string> ProjectFields = new Dictionary<string, string>
        {
            { "ApplyNO", "APPLYNO" }, { "AcceptNO", "ACCEPTNO" }, { "ProjectName", "PROJECTNAME" }, { "ProjectAddr", "PROJECTADDR" }, { "ProjectDetail", "PROJECTDETAIL" },
            { "Builder", "BUILDER" }, { "DispatchUser", "DISPATCHUSER" }, { "DispatchUserID", "DISPATCHUSERID" }, { "DispatchTime", "DISPATCHTIME" }, { "StartTime", "STARTTIME" },
            { "PlanEndTime", "PLANENDTIME" }, { "ContractTime", "CONTRACTTIME" }, { "DesignLastTime", "DESIGNLASTTIME" }, { "JunGongLastTime", "JUNGONGLASTTIME" },
            { "ProjectState", "PROJECTSTATE" }
        };

        /// <summary>Saves the project's fields that the info carries (those left null stay as they are).</summary>
        public int UpdateMeterProjectInfo(MeterProjectInfo projectInfo, out string statusCode, out string errMsg)
        {
            // Without a positive ProjectID nothing is updated.
            if (projectInfo == null || projectInfo.ProjectID <= 0)
                return Fail(-1, "3001", "EX13001:不明确的工程", out statusCode, out errMsg);
            List<string> set = new List<string>();
            List<DbParameter> ps = new List<DbParameter>();
            foreach (KeyValuePair<string, string> f in ProjectFields)
            {
                // Reads the property by reflection, using the key of the mapping.
                object value = typeof(MeterProjectInfo).GetProperty(f.Key).GetValue(projectInfo, null);
                // Null values and int zeros are skipped, so this method can never clear a field or
                // set a number to 0.
                if (value == null || (value is int && (int)value == 0))
                    continue;
                // The column name also serves as its parameter name, which keeps the names unique
                // because the columns are.
                set.Add(f.Value + " = " + N(f.Value));
                ps.Add(P(f.Value, value));
            }
            // When nothing was given, it returns 0 with code 0000 and runs no query.
            if (set.Count == 0)
                return Done(0, out statusCode, out errMsg);
            // The project parameter is added last, after the SET parameters.
            ps.Add(P("project", projectInfo.ProjectID));
            // EXIST = 1 leaves removed projects untouched. Such an ID updates 0 rows and is still
            // reported as success.
            int count = Execute("update CIV_GCGL_PROJECT_MAIN set " + string.Join(",", set) + " where EXIST = 1 and PROJECTID = " + N("project"), out errMsg, ps.ToArray());
            return count < 0 ? Fail(-1, "1003", "EX21003:更新工程信息失败", out statusCode, out errMsg) : Done(count, out statusCode, out errMsg);
        }

        public MeterProjectInfo GetMeterProjectInfo(string projectID, out string statusCode, out string errMsg)
        {
            // Project has already set the status and message when it returns null.
            DataRow r = Project(projectID, out statusCode, out errMsg);
            if (r == null)
                return null;
            // These three fields are outside ProjectFields, so they are filled here directly.
            MeterProjectInfo info = new MeterProjectInfo { ProjectID = Int(r, "PROJECTID"), CaseNO = Text(r, "CASENO"), CreateTime = Time(r, "CREATETIME") };
            foreach (KeyValuePair<string, string> f in ProjectFields)
            {
                PropertyInfo p = typeof(MeterProjectInfo).GetProperty(f.Key);
                // An int property is read with Int. Otherwise a column ending in TIME (for example
                // DISPATCHTIME) is read with Time, and any other column with Text.
                p.SetValue(info, p.PropertyType == typeof(int) ? (object)Int(r, f.Value) : f.Value.EndsWith("TIME") ? Time(r, f.Value) : Text(r, f.Value), null);
            }
            return info;
        }

        /// <summary>The project's row, null (3001) for no such project.</summary>
        private static DataRow Project(string projectID, out string statusCode, out string errMsg)
        {
            int id;
            // Text that is not a number and an ID of zero or less are both treated as an unknown
            // project.
            if (!int.TryParse(projectID, out id) || id <= 0)
                return Fail<DataRow>(null, "3001", "EX13001:不明确的工程", out statusCode, out errMsg);
            // select * over the project and application join, so the row carries the columns of
            // both tables.
            DataTable dt = Query("select * from" + ProjectJoins + " where m.EXIST = 1 and m.PROJECTID = " + N("project"), out errMsg, P("project", id));
            if (dt == null)
                return Fail<DataRow>(null, "1004", "EX21004:获取工程信息失败", out statusCode, out errMsg);
            // A missing project gives 3001, unlike a failed query, which gives 1004.
            if (dt.Rows.Count == 0)
                return Fail<DataRow>(null, "3001", "EX13001:不明确的工程", out statusCode, out errMsg);
            return Done(dt.Rows[0], out statusCode, out errMsg);
        }

        /// <summary>
        /// Left-joins geometry and contract. A project with several contracts gives one row per
        /// contract.
        /// </summary>
        private const string GeoInfo = @"select m.PROJECTID, m.CASENO, m.APPLYNO, m.ACCEPTNO, m.PROJECTNAME, m.PROJECTADDR, m.PROJECTSTATE, a.CUSTOMERNAME, g.Geometry,
            c.CONTRACTNO, c.CONTRACTTYPE from" + ProjectJoins + @" left join CIV_GCGL_PROJECT_GEOM g on g.PROJECTID = m.PROJECTID
            left join CIV_GCGL_METERPRO_CONTRACTINFO c on c.PROJECTID = m.PROJECTID where m.EXIST = 1";

        private static MeterProjectGeoInfo Geo(DataRow r)
        {
            // StateName and StateID are both filled from PROJECTSTATE.
            return new MeterProjectGeoInfo
            {
                ProjectID = Int(r, "PROJECTID"), CaseNO = Text(r, "CASENO"), ApplyNo = Text(r, "APPLYNO"), AcceptNo = Text(r, "ACCEPTNO"), ProjectName = Text(r, "PROJECTNAME"),
                ProjectAddress = Text(r, "PROJECTADDR"), ProjectGeometry = Text(r, "Geometry"), CustomerName = Text(r, "CUSTOMERNAME"), StateName = Text(r, "PROJECTSTATE"),
                StateID = Text(r, "PROJECTSTATE"), ContractNO = Text(r, "CONTRACTNO"), ContractType = Text(r, "CONTRACTTYPE")
            };
        }

        /// <summary>The project with its geometry and contract (查勘信息).</summary>
        public MeterProjectGeoInfo GetKanChaProjectInfo(string projectID, out string statusCode, out string errMsg)
        {
            int id;
            if (!int.TryParse(projectID, out id) || id <= 0)
                return Fail<MeterProjectGeoInfo>(null, "3001", "EX13001:不明确的工程", out statusCode, out errMsg);
            // Only the first row is mapped, so with several contracts one of them is returned.
            DataTable dt = Query(GeoInfo + " and m.PROJECTID = " + N("project"), out errMsg, P("project", id));
            if (dt == null)
                return Fail<MeterProjectGeoInfo>(null, "1004", "EX21004:获取工程信息失败", out statusCode, out errMsg);
            // A project that is not found returns null with 0000, not 3001.
            return Done(dt.Rows.Count == 0 ? null : Geo(dt.Rows[0]), out statusCode, out errMsg);
        }

        /// <summary>The projects in the states given (separated by commas; all of them when none) that have a geometry.</summary>
        public List<MeterProjectGeoInfo> GetProjectGeoInfos(string state, out string statusCode, out string errMsg)
        {
            string sql = GeoInfo + " and g.Geometry is not null";
            // For example, "申办, 施工,," becomes two trimmed states: the empty pieces are dropped and
            // each state is trimmed.
            string[] states = (state ?? "").Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries).Select(s => s.Trim()).ToArray();
            // With no states, no state condition is added and every project with a geometry is
            // returned.
            if (states.Length > 0)
                sql += " and m.PROJECTSTATE in (" + string.Join(",", states.Select((s, i) => N("s" + i))) + ")";
            // The parameter list is built from the same array and indexes as the placeholders, so
            // the two stay matched.
            DataTable dt = Query(sql + " order by m.PROJECTID", out errMsg, states.Select((s, i) => P("s" + i, s)).ToArray());
            if (dt == null)
                return Fail<List<MeterProjectGeoInfo>>(null, "1004", "EX21004:获取工程信息失败", out statusCode, out errMsg);
            return Done(dt.AsEnumerable().Select(Geo).ToList(), out statusCode, out errMsg);
        }

        /// <summary>Saves the project's name, address and accept number, and its geometry (its row made the first time).</summary>
        public int UpdateProjectGeoInfo(MeterProjectGeoInfo info, out string statusCode, out string errMsg)
        {
            if (info == null || info.ProjectID <= 0)
                return Fail(-1, "3001", "EX13001:不明确的工程", out statusCode, out errMsg);
            // coalesce keeps the stored value wherever the given field is null. An empty string,
            // however, does overwrite it.
            int count = Execute("update CIV_GCGL_PROJECT_MAIN set PROJECTNAME = coalesce(" + N("name") + ", PROJECTNAME), PROJECTADDR = coalesce(" + N("addr") + ", PROJECTADDR), ACCEPTNO = coalesce("
                + N("accept") + ", ACCEPTNO) where EXIST = 1 and PROJECTID = " + N("project"), out errMsg,
                P("name", info.ProjectName), P("addr", info.ProjectAddress), P("accept", info.AcceptNo), P("project", info.ProjectID));
            // The geometry is written only after the update matched a live project. The status and
            // message set by ReportProjectExtend are replaced just below, so the caller sees only
            // the update's outcome.
            if (count > 0 && info.ProjectGeometry != null)
                new MobileBussinessMgr().ReportProjectExtend(info.ProjectID.ToString(), info.ProjectGeometry, out statusCode, out errMsg);
            return count < 0 ? Fail(-1, "1003", "EX21003:更新工程信息失败", out statusCode, out errMsg) : Done(count, out statusCode, out errMsg);
        }

        /// <summary>How many rows of the table the condition (the callers' SQL) chooses.</summary>
        public int GetRecordCounts(string tableName, string where)
        {
            // Passes the table name and condition straight to MeterListMaintenance.Count.
            return MeterListMaintenance.Count(tableName, where);
        }
        #endregion

        #region 附件
        public int DeleteAttachment(int ID, out string statusCode, out string errMsg)
        {
            // IDs of zero or less are refused before any query runs.
            if (ID <= 0)
                return Fail(-1, "3001", "EX13001:不明确的附件", out statusCode, out errMsg);
            // Marks the file as removed (EXIST = 0) rather than deleting the row. A file already
            // removed updates 0 rows, which is still a success.
            int count = Execute("update CIV_GCGL_METERPRO_ATTACHMENT set EXIST = 0 where EXIST = 1 and ID = " + N("id"), out errMsg, P("id", ID));
            return count < 0 ? Fail(-1, "1003", "EX21003:删除附件失败", out statusCode, out errMsg) : Done(count, out statusCode, out errMsg);
        }

        /// <summary>The project's files of the type (the data dictionary's value of the file type).</summary>
        public List<AttachmentInfo> GetAttachment(int projectID, string fileType, out string statusCode, out string errMsg)
        {
            // Only files still in use are returned, ordered by ID.
            DataTable dt = Query("select * from CIV_GCGL_METERPRO_ATTACHMENT where EXIST = 1 and PROJECTID = " + N("project") + " and FILETYPE = " + N("type") + " order by ID",
                out errMsg, P("project", projectID), P("type", fileType));
            if (dt == null)
                return Fail<List<AttachmentInfo>>(null, "1004", "EX21004:获取附件失败", out statusCode, out errMsg);
            // Each row is mapped by AttachmentInfoMgr.Attachment.
            return Done(dt.AsEnumerable().Select(AttachmentInfoMgr.Attachment).ToList(), out statusCode, out errMsg);
        }

        public List<AttachmentInfo> GetAttachmentForInitUploadPanel(string projectID, string fileType, out string statusCode, out string errMsg)
        {
            int id;
            // GetAttachment itself takes any int. This wrapper refuses a non-numeric project ID or
            // a blank file type with 3001.
            if (!int.TryParse(projectID, out id) || string.IsNullOrWhiteSpace(fileType))
                return Fail<List<AttachmentInfo>>(null, "3001", "EX13001:不明确的工程或文件类型", out statusCode, out errMsg);
            return GetAttachment(id, fileType, out statusCode, out errMsg);
        }

        /// <summary>Saves the files: each one's row where it has an ID, a new one otherwise; returns how many were saved.</summary>
        public int UpdateAttachment(List<AttachmentInfo> infos, out string statusCode, out string errMsg)
        {
            errMsg = "";
            int saved = 0;
            // A null list is treated as empty and gives 0 saved.
            foreach (AttachmentInfo a in infos ?? new List<AttachmentInfo>())
            {
                // Stops at the first file without a project. The files before it have already been
                // written and stay written.
                if (a.ProjectID <= 0)
                    return Fail(-1, "3001", "EX13001:不明确的工程", out statusCode, out errMsg);
                // The order matters: id is last, so Take(8) below leaves it out of the insert,
                // which names only the first eight parameters.
                DbParameter[] ps = { P("project", a.ProjectID), P("type", a.FileType), P("name", a.FileName), P("size", a.FileSize), P("url", a.url),
                                     P("uploader", a.Uploader), P("full", a.IsFullPath), P("remark", a.Remark), P("id", a.ID) };
                // An ID above 0 updates that row by ID alone. Any other ID inserts a new row,
                // stamped with the current time and marked in use.
                int count = a.ID > 0
                    ? Execute("update CIV_GCGL_METERPRO_ATTACHMENT set PROJECTID = " + N("project") + ", FILETYPE = " + N("type") + ", FILENAME = " + N("name") + ", FILESIZE = " + N("size")
                        + ", URL = " + N("url") + ", UPLOADER = " + N("uploader") + ", ISFULLPATH = " + N("full") + ", REMARK = " + N("remark") + " where ID = " + N("id"), out errMsg, ps)
                    : Execute("insert into CIV_GCGL_METERPRO_ATTACHMENT (PROJECTID, FILETYPE, FILENAME, FILESIZE, URL, UPLOADER, ISFULLPATH, REMARK, UPLOADTIME, EXIST) values ("
                        + string.Join(",", new[] { "project", "type", "name", "size", "url", "uploader", "full", "remark" }.Select(N)) + ", getdate(), 1)", out errMsg, ps.Take(8).ToArray());
                // One failed write stops the loop and returns -1 instead of the partial count.
                if (count < 0)
                    return Fail(-1, "1003", "EX21003:保存附件失败", out statusCode, out errMsg);
                // An update of an ID that matches no row adds 0 here.
                saved += count;
            }
            return Done(saved, out statusCode, out errMsg);
        }
        #endregion

        #region 合同
        /// <summary>
        /// Only contracts of type 普通合同 are joined, so a project without one is still listed, with
        /// an empty ContractNO.
        /// </summary>
        private const string Contracts = @"select m.PROJECTID as ProjectID, m.CASENO as CaseNO, m.APPLYNO as ApplyNO, m.ACCEPTNO as AcceptNO, m.PROJECTNAME as ProjectName,
            m.PROJECTSTATE as ProjectState, m.PROJECTADDR as ProjectAddr, m.CREATETIME as CreateTime, c.CONTRACTNO as ContractNO, g.Geometry as Geometry,
            d.ID0 as StepID, d.活动名称 as ActiveName, d.流程名称 as FlowName, d.承办时间 as AcceptTime, d.承办人ID as UserID
            from CIV_GCGL_PROJECT_MAIN m left join CIV_GCGL_METERPRO_CONTRACTINFO c on c.PROJECTID = m.PROJECTID and c.CONTRACTTYPE = '普通合同'
            left join CIV_GCGL_PROJECT_GEOM g on g.PROJECTID = m.PROJECTID left join FLOWDOINGCASE d on d.案件编号 = m.CASENO where m.EXIST = 1";

        /// <summary>
        /// Returns null when the query fails, so each caller decides whether that becomes an empty
        /// list or a 1004 status.
        /// </summary>
        private static List<ContractCaseInfo> ContractPage(string projectName, string applyNumber, string acceptNumber, int pageSize, int pageIndex, string sortFields, string direction, out int totalNum, out string errMsg)
        {
            string sql = Contracts;
            List<DbParameter> ps = new List<DbParameter>();
            Filter(ref sql, ps, "m.PROJECTNAME", projectName);
            Filter(ref sql, ps, "m.APPLYNO", applyNumber);
            Filter(ref sql, ps, "m.ACCEPTNO", acceptNumber);
            // ProjectID is given to Page with the caller's sort fields.
            DataTable dt = Page(sql, sortFields, direction, "ProjectID", pageSize, pageIndex, out totalNum, out errMsg, ps.ToArray());
            return dt == null ? null : dt.AsEnumerable().Select(r => new ContractCaseInfo
            {
                ProjectID = Text(r, "ProjectID"), CaseNO = Text(r, "CaseNO"), ApplyNO = Text(r, "ApplyNO"), AcceptNO = Text(r, "AcceptNO"), ProjectName = Text(r, "ProjectName"),
                ProjectState = Text(r, "ProjectState"), ProjectAddr = Text(r, "ProjectAddr"), CreateTime = Time(r, "CreateTime"), ContractNO = Text(r, "ContractNO"),
                Geometry = Text(r, "Geometry"), StepID = Text(r, "StepID"), ActiveName = Text(r, "ActiveName"), FlowName = Text(r, "FlowName"), AcceptTime = Time(r, "AcceptTime"),
                UserID = Text(r, "UserID")
            }).ToList();
        }

        /// <summary>合同拟定: the projects with their contract (普通合同) by name and apply number, a page of them.</summary>
        public List<ContractCaseInfo> GetContractProjectList(string projectName, string applyNumber, int pageIndex, int pageSize, string orderFields, string direction)
        {
            int total;
            string errMsg;
            // Passing an empty accept number adds no condition. A failure gives an empty list, and
            // the total and message are discarded. The public signature lists pageIndex before
            // pageSize, and they are passed here in ContractPage's order.
            return ContractPage(projectName, applyNumber, "", pageSize, pageIndex, orderFields, direction, out total, out errMsg) ?? new List<ContractCaseInfo>();
        }

        public List<ContractCaseInfo> GetContractProjectListWithPaging(string projectName, string applyNumber, string acceptNumber, int pageSize, int pageIndex, string sortFields, string direction, out int totalNum, out string statusCode, out string errMsg)
        {
            List<ContractCaseInfo> list = ContractPage(projectName, applyNumber, acceptNumber, pageSize, pageIndex, sortFields, direction, out totalNum, out errMsg);
            // On failure the caller gets an empty list with code 1004, not null.
            return list == null ? Fail(new List<ContractCaseInfo>(), "1004", "EX31004:获取合同工程失败", out statusCode, out errMsg) : Done(list, out statusCode, out errMsg);
        }

        /// <summary>Saves the project's contract number of the type (its row made the first time); returns the rows saved, -1 without a project or number.</summary>
        public int SaveContractNO(string projectID, string contractNO, string saveMan, string contractType)
        {
            int id;
            if (!int.TryParse(projectID, out id) || string.IsNullOrWhiteSpace(contractNO))
                return -1;
            // A blank contract type is saved as 普通合同, the type the contract lists join on.
            string type = string.IsNullOrWhiteSpace(contractType) ? "普通合同" : contractType;
            // Builds a fresh parameter array on each call, so the update and the insert each get
            // their own parameter objects rather than sharing one set.
            Func<DbParameter[]> ps = () => new[] { P("no", contractNO), P("man", saveMan), P("project", id), P("type", type) };
            int count = Execute("update CIV_GCGL_METERPRO_CONTRACTINFO set CONTRACTNO = " + N("no") + ", SAVEMAN = " + N("man") + ", SAVETIME = getdate() where PROJECTID = "
                + N("project") + " and CONTRACTTYPE = " + N("type"), ps());
            // Inserts only when the update matched no row. A negative count from the update skips
            // the insert and is returned as it is.
            if (count == 0)
                count = Execute("insert into CIV_GCGL_METERPRO_CONTRACTINFO (CONTRACTNO, SAVEMAN, PROJECTID, CONTRACTTYPE, SAVETIME) values (" + N("no") + "," + N("man") + "," + N("project") + "," + N("type") + ", getdate())", ps());
            return count;
        }
        #endregion
    }
}
