using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using Robot;
using CityServer.Lawer;

namespace ValsaTix
{
    /// <summary>通讯录与黑名单: the users with their units, and those put in the blacklist (CIV_RENTELIN_PROJECT_BLACKLIST, which the dispatches leave out).</summary>
    public class BlackListOper
    {
        /// <summary>The users (状态 正常) of the name and unit asked, each with whether and why they are in the blacklist.</summary>
        public List<BlackListModel> GetAllPerson(int pageSize, int pageIndex, string sortFields, string direction, out int totalNum, out string statusCode, out string errMsg, string name, string dept)
        {
            List<DbParam> ps = new List<DbParam>();
            string sql = @"select u.用户ID as userID, u.名称 as name, (select top 1 g.名称 from FLOW_USER_ROLE r join FLOW_GROUPS g on g.机构ID = r.机构ID where r.用户ID = u.用户ID and g.类型 = 1) as dept,
                b.DEFRIENDREASON as deFriendReason, b.DEFRIENDTIME as deFriendTime, isnull(b.EXIST, 0) as exist
                from FLOW_USERS u left join CIV_RENTELIN_PROJECT_BLACKLIST b on b.USERID = u.用户ID and b.EXIST = 1 where u.状态 = '正常'";
            if (!string.IsNullOrWhiteSpace(name)) { sql += " and u.名称 like @name"; ps.Add(new DbParam("name", "%" + name + "%")); }
            if (!string.IsNullOrWhiteSpace(dept))
            {
                sql += " and u.用户ID in (select r.用户ID from FLOW_USER_ROLE r join FLOW_GROUPS g on g.机构ID = r.机构ID where g.名称 like @dept)";
                ps.Add(new DbParam("dept", "%" + dept + "%"));
            }
            return ProjectTables.Rows<BlackListModel>(ProjectTables.Page(sql, ps, pageSize, pageIndex, sortFields, direction, out totalNum, out statusCode, out errMsg));
        }

        /// <summary>The user put in the blacklist with the reason given: 1, 0 when there is no such user or they are in it already.</summary>
        public int DeFriend(string userID, string remark)
        {
            string err;
            int id = DBTool.ToInt(userID);
            if (DBTool.ToInt(DatabaseHelper.Instance.ExecuteScalar("select count(*) from FLOW_USERS where 用户ID = @id", out err, new DbParam("id", id))) == 0 || CaseManageOper.isUserInBlackList(userID))
                return 0;
            return DatabaseHelper.Instance.ExecuteNonQuery("insert into CIV_RENTELIN_PROJECT_BLACKLIST (USERID, DEFRIENDREASON, DEFRIENDTIME, EXIST) values (@id, @reason, @now, 1)", out err,
                new DbParam("id", id), new DbParam("reason", remark ?? ""), new DbParam("now", DateTime.Now)) > 0 ? 1 : 0;
        }
    }

    /// <summary>A project's files (CIV_RENTELIN_PROJECT_FILEINFO in use), of every type (FlowManageOper's reads one type).</summary>
    public class GetFileInfoByRrojectIdOper
    {
        public List<Attachment> GetFileInfoByRrojectId(int projectID)
        {
            string err;
            DataTable dt = DatabaseHelper.Instance.ExecuteDataTable("select * from CIV_RENTELIN_PROJECT_FILEINFO where PROJECTID = @id and EXIST = 1 order by ID", out err, new DbParam("id", projectID));
            return dt == null ? new List<Attachment>() : dt.Rows.Cast<DataRow>().Select(dr => new Attachment { ProjectID = DBTool.ToString(dr["PROJECTID"]), ID = DBTool.ToString(dr["ID"]),
                FileName = DBTool.ToString(dr["FILENAME"]), FileCode = DBTool.ToString(dr["FILECODE"]), FileSize = DBTool.ToString(dr["FILESIZE"]), FilePath = DBTool.ToString(dr["URL"]),
                Uploader = DBTool.ToString(dr["UPLOADER"]), UploadTime = DBTool.ToDateString(dr["UPLOADTIME"]) }).ToList();
        }
    }

    /// <summary>
    /// 一键打印: a project's forms printed into one PDF. No file of the tree holds the forms' layout or a PDF writer
    /// (only the fields of OneKeyPrintModel2), so it answers 501.
    /// </summary>
    public class OneKeyPrintOper
    {
        public List<string> OneKeyPrint(int projectID, string flag)
        {
            throw new System.ServiceModel.Web.WebFaultException(System.Net.HttpStatusCode.NotImplemented);
        }
    }

    /// <summary>工程关闭: overtime projects closed.</summary>
    public class CloseProjectOper
    {
        /// <summary>The projects given (in use, not closed) closed (关闭): the number closed.</summary>
        public int closeProject(string userID, List<string> idArr, out string errMsg, out string statusCode)
        {
            statusCode = "";
            errMsg = "";
            if (string.IsNullOrWhiteSpace(userID))
            {
                statusCode = "EX21001";
                errMsg = "用户未登录或已退出";
                return 0;
            }
            int closed = 0;
            foreach (string id in idArr ?? new List<string>())
            {
                int n = DatabaseHelper.Instance.ExecuteNonQuery("update CIV_RENTELIN_PROJECT_MAIN set PROJECTSTATE = '关闭' where ID = @id and EXIST = 1 and PROJECTSTATE <> '关闭'", out errMsg, new DbParam("id", DBTool.ToInt(id)));
                closed += Math.Max(n, 0);
            }
            if (closed == 0)
            {
                statusCode = "EX21000";
                errMsg = "没有关闭任何工程";
            }
            return closed;
        }
    }

    /// <summary>
    /// 稽查管理: the events and logs reported on projects (CIV_GD_RENTELIN_PROJECT_EVENTANDLOG, which
    /// EventReportCheckOper lists), by kind (EVENTTYPE), their audit (AUDITLOG, ISSURE) and the projects they concern.
    /// </summary>
    public class QualityInspectManageOper
    {
        internal const string Table = "CIV_GD_RENTELIN_PROJECT_EVENTANDLOG";

        /// <summary>The projects of the user's crews that have reports.</summary>
        public List<ProjectCaseInfo> GetQualityInspectReportedProjects2(string userID, string projectName, string easCode, int pageSize, int pageIndex, string sortFields, string direction,
            string useGasType, string approvalMan, string dateFrom, string dateTo, out int totalNum, out string statusCode, out string errMsg)
        {
            string crew = ProjectTables.Crew("") + " and MAIN.ID in (select PROJECTID from " + Table + " where EXIST = 1)";
            DataTable dt = ProjectTables.ModuleProjects(null, crew, null, userID, projectName, easCode, useGasType, approvalMan, dateFrom, dateTo, pageSize, pageIndex, sortFields, direction,
                out totalNum, out statusCode, out errMsg);
            return dt == null ? new List<ProjectCaseInfo>() : dt.Rows.Cast<DataRow>().Select(ProjectTables.CaseProject).ToList();
        }

        private static string Where(string projectID, string logType, List<DbParam> ps)
        {
            string sql = " where R.EXIST = 1 and R.PROJECTID = @projectID";
            ps.Add(new DbParam("projectID", projectID ?? ""));
            if (!string.IsNullOrWhiteSpace(logType))
            {
                sql += " and R.EVENTTYPE = @logType";
                ps.Add(new DbParam("logType", logType));
            }
            return sql;
        }

        /// <summary>The project's reports of the kind asked (none: all), with the project's name and type.</summary>
        public List<EventAndLogModel> GetDifferentLogData2(string userID, string projectID, string logType, int pageSize, int pageIndex, string sortFields, string direction,
            out int totalNum, out string statusCode, out string errMsg)
        {
            List<DbParam> ps = new List<DbParam>();
            string sql = "select R.*, M.PROJECTNAME, M.PROJECTTYPE from " + Table + " R left join CIV_RENTELIN_PROJECT_MAIN M on M.ID = R.PROJECTID" + Where(projectID, logType, ps);
            return ProjectTables.Rows<EventAndLogModel>(ProjectTables.Page(sql, ps, pageSize, pageIndex, sortFields, direction, out totalNum, out statusCode, out errMsg));
        }

        /// <summary>The number of the project's reports of the kind, and of those confirmed (ISSURE 1).</summary>
        public List<int> GetProportionNum2(string userID, string projectID, string logType, out string statusCode, out string errMsg)
        {
            statusCode = "";
            List<DbParam> ps = new List<DbParam>();
            string where = Where(projectID, logType, ps);
            int all = DBTool.ToInt(DatabaseHelper.Instance.ExecuteScalar("select count(*) from " + Table + " R" + where, out errMsg, ps));
            int sure = DBTool.ToInt(DatabaseHelper.Instance.ExecuteScalar("select count(*) from " + Table + " R" + where + " and R.ISSURE = 1", out errMsg, ps));
            return new List<int> { all, sure };
        }

        /// <summary>A report's audit written by the user: its audit text, confirmed (ISSURE 1) by the button 确认, else sent back (0).</summary>
        public void ConfirmLogStoring(string userID, string logID, string auditLog, string btnType, out string statusCode, out string errMsg)
        {
            statusCode = "";
            int n = DatabaseHelper.Instance.ExecuteNonQuery("update " + Table + " set AUDITLOG = @audit, ISSURE = @sure, AUDITMANID = @user, AUDITTIME = @now where ID = @id and EXIST = 1", out errMsg,
                new DbParam("audit", auditLog ?? ""), new DbParam("sure", btnType == "确认" || btnType == "1" ? 1 : 0), new DbParam("user", userID ?? ""), new DbParam("now", DateTime.Now), new DbParam("id", DBTool.ToInt(logID)));
            if (n < 1)
            {
                statusCode = "EX21000";
                errMsg = "没有这条记录" + errMsg;
            }
        }

        /// <summary>A report of the user written (now, in use): its ID, 0 when not.</summary>
        public int addEventReport(string userID, EventReportCheckModel model, out string statusCode, out string errMsg)
        {
            statusCode = "";
            if (model == null || string.IsNullOrWhiteSpace(model.PROJECTID))
            {
                statusCode = "EX21001";
                errMsg = "工程为空";
                return 0;
            }
            model.REPORTERID = userID;
            model.REPORTTIME = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");
            model.EXIST = "1";
            return ProjectTables.InsertRecord(Table, userID, model, out statusCode, out errMsg);
        }
    }
}
