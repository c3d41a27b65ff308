/*
 * Keeps gas projects as rows of CIV_RENTELIN_PROJECT_MAIN and moves them through their early
 * states. A project is created in 立项, moved on to 待分配, soft-deleted with EXIST = 0, and listed by
 * paged, filtered queries. One column map, approvalColumns, drives both directions: ApprovalValues
 * turns a ProjectApproval into column/value pairs for writes, and Approval turns a row back into
 * one. A new field therefore needs one pair there. An EAS import runs CreateFreshProejct and then
 * StartProjectCreateFlow for each item, while the chart, unit and dispatch methods read the crew,
 * inspection, flow and group tables.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using Robot;
using CityServer.Lawer;

namespace ValsaTix
{
    /// <summary>
    /// The members of CaseManageOper that its callers use and no file holds: the projects' setting up (立项: a row of
    /// CIV_RENTELIN_PROJECT_MAIN, 立项 → 待分配 when its flow starts, EAS projects of the middle table M_EASGONGCHENG
    /// imported), their lists for approval and dispatch, their first dispatch, the units of a kind and a unit's
    /// default undertakers, and a project's chart information.
    /// </summary>
    public partial class CaseManageOper
    {
        /// <summary>The columns of CIV_RENTELIN_PROJECT_MAIN that ProjectApproval's fields are (as its readers, GetInspectProjectList, read them).</summary>
        private static readonly string[][] approvalColumns =
        {
            new[] { "ProjectName", "PROJECTNAME" }, new[] { "ProjectPlace", "PROJECTADDR" }, new[] { "EasCode", "EASCODE" }, new[] { "NOEASREASON", "NOEASREASON" },
            new[] { "CaseNO", "CASENO" }, new[] { "ProjectNO", "PROJECTCODE" }, new[] { "UseGasType", "PROJECTTYPE" }, new[] { "UseGasType", "USEGASTYPE" }, new[] { "CitizenNum", "CITIZENNUM" },
            new[] { "BuildingNum", "BUILDINGNUM" }, new[] { "PipeSize", "PIPESIZE" }, new[] { "PipeLength", "PIPELENTH" }, new[] { "Flow", "FLOW" }, new[] { "FlowMeterNum", "FLOWMETERNUM" },
            new[] { "MiddleRoad", "MIDDLEROAD" }, new[] { "ApprovalMan", "CREATEUSER" }, new[] { "ApprovalManID", "CREATEUSERID" }, new[] { "ApprovalTime", "CREATETIME" },
            new[] { "ApprovalDepart", "CREATEDEPART" }, new[] { "PlanFinishTime", "PLANFINISHTIME" }, new[] { "CustomerName", "CUSTOMERNAME" }, new[] { "OfficePhone", "OFFICEPHONE" },
            new[] { "MobilePhone", "MOBILEPHONE" }, new[] { "ProjectIntroduce", "PROJECTINTRODUCE" }, new[] { "Remark", "REMARK" }, new[] { "ProjectState", "PROJECTSTATE" },
            new[] { "UseGasEquipment", "USEGASEQUIPMENT" }, new[] { "CustomerContactMan", "CUSTOMERCONTACTMAN" }, new[] { "WorkAmount", "WORKAMOUNT" }, new[] { "RoadLength", "ROADLENGTH" }
        };

        /// <summary>
        /// Reads each mapped property by reflection, in approvalColumns order. With given true,
        /// empty or null strings are skipped, so an update leaves those columns as they are. With
        /// given false, they become DBNull, so an insert writes null. UseGasType is mapped twice,
        /// so its value goes to both PROJECTTYPE and USEGASTYPE.
        /// </summary>
        private static List<KeyValuePair<string, object>> ApprovalValues(ProjectApproval pap, bool given)
        {
            List<KeyValuePair<string, object>> values = new List<KeyValuePair<string, object>>();
            foreach (string[] c in approvalColumns)
            {
                // A property name in approvalColumns that ProjectApproval lacks makes GetProperty
                // return null, and this line then throws.
                object value = typeof(ProjectApproval).GetProperty(c[0]).GetValue(pap, null);
                if (given && string.IsNullOrEmpty(value as string))
                    continue;
                values.Add(new KeyValuePair<string, object>(c[1], string.IsNullOrEmpty(value as string) ? DBNull.Value : value));
            }
            return values;
        }

        /// <summary>
        /// Sets only the mapped properties whose column exists in the row's table and is not null.
        /// DateTime values are written as yyyy-MM-dd HH:mm:ss and everything else by ToString.
        /// Because UseGasType is read from both PROJECTTYPE and USEGASTYPE, the later pair
        /// (USEGASTYPE) wins when both are set.
        /// </summary>
        private static ProjectApproval Approval(DataRow row)
        {
            ProjectApproval pap = new ProjectApproval();
            foreach (string[] c in approvalColumns)
                if (row.Table.Columns.Contains(c[1]) && row[c[1]] != DBNull.Value)
                    typeof(ProjectApproval).GetProperty(c[0]).SetValue(pap, row[c[1]] is DateTime ? ((DateTime)row[c[1]]).ToString("yyyy-MM-dd HH:mm:ss") : row[c[1]].ToString(), null);
            // ID is read without a Contains check, so every row given here must carry an ID
            // column.
            pap.ProjectID = DBTool.ToString(row["ID"]);
            return pap;
        }

        /// <summary>A new project (立项), created now by its approver: its ID, 0 when it is not made.</summary>
        public int CreateFreshProejct(ProjectApproval pap, out string statusCode, out string errMsg)
        {
            statusCode = "";
            errMsg = "";
            // Both the approver's ID and the project name are required, and whitespace alone
            // counts as missing.
            if (pap == null || string.IsNullOrWhiteSpace(pap.ApprovalManID) || string.IsNullOrWhiteSpace(pap.ProjectName))
            {
                statusCode = "EX21001";
                errMsg = "用户未登录或工程名称为空";
                return 0;
            }
            // The state and creation time are forced here, replacing whatever the caller sent,
            // before ApprovalValues reads them.
            pap.ProjectState = "立项";
            pap.ApprovalTime = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");
            // given false keeps every mapped column, empty ones as DBNull, so the insert always
            // names the same columns.
            List<KeyValuePair<string, object>> values = ApprovalValues(pap, false);
            // Each column name doubles as its parameter name, e.g. PROJECTNAME and @PROJECTNAME.
            // EXIST is set to 1 so the lists, which all require EXIST = 1, can see the row.
            string sql = "insert into CIV_RENTELIN_PROJECT_MAIN (" + string.Join(",", values.Select(v => v.Key)) + ",EXIST) values (" + string.Join(",", values.Select(v => "@" + v.Key)) + ",1)";
            // The insert counts as failed when it writes no row or the helper returns any error
            // text.
            if (DatabaseHelper.Instance.ExecuteNonQuery(sql, out errMsg, values.Select(v => new DbParam(v.Key, v.Value)).ToArray()) < 1 || errMsg != "")
            {
                statusCode = "EX21000";
                errMsg = "工程写入失败," + errMsg;
                return 0;
            }
            // The new ID is read back as the table's highest ID. This call also overwrites errMsg.
            int id = DBTool.ToInt(DatabaseHelper.Instance.ExecuteScalar("select max(ID) from CIV_RENTELIN_PROJECT_MAIN", out errMsg));
            // The drawn area is linked only when the ID is positive and GeoID parses as an
            // integer.
            LinkArea(id, pap.GeoID);
            return id;
        }

        /// <summary>The project's area drawn on the map (SaveProjectArea's CIV_RENTELIN_PROJECT_GEOM row, GeoID) given to the project.</summary>
        private static void LinkArea(int projectID, string geoID)
        {
            int geo;
            // A project ID below 1, or a GeoID that is missing or not numeric, leaves the geometry
            // table untouched. An error from the update is not passed back.
            if (projectID < 1 || !int.TryParse(geoID, out geo))
                return;
            string err;
            DatabaseHelper.Instance.ExecuteNonQuery("update CIV_RENTELIN_PROJECT_GEOM set PROJECTID = @project where ID = @geo", out err, new DbParam("project", projectID), new DbParam("geo", geo));
        }

        /// <summary>The project's base information given written: 1, or -1 with the reason.</summary>
        public int UpdateBaseProjectInfos(ProjectApproval pap, out string statusCode, out string errMsg)
        {
            statusCode = "";
            // given true drops empty fields, so only the values sent are changed. PROJECTSTATE is
            // removed, so this method never changes a project's state.
            List<KeyValuePair<string, object>> values = ApprovalValues(pap, true).Where(v => v.Key != "PROJECTSTATE").ToList();
            List<DbParam> ps = values.Select(v => new DbParam(v.Key, v.Value)).ToList();
            ps.Add(new DbParam("id", DBTool.ToInt(pap.ProjectID)));
            // With nothing left to set, no SQL runs and n stays 0. A soft-deleted row (EXIST 0) is
            // not matched either, so both cases end in the error below. Example: only ProjectName
            // and Remark given yields "set PROJECTNAME = @PROJECTNAME,REMARK = @REMARK".
            int n = values.Count == 0 ? 0 : DatabaseHelper.Instance.ExecuteNonQuery("update CIV_RENTELIN_PROJECT_MAIN set " + string.Join(",", values.Select(v => v.Key + " = @" + v.Key)) + " where ID = @id and EXIST = 1", out errMsg, ps);
            if (n < 1)
            {
                statusCode = "EX21000";
                errMsg = "没有这个工程或没有要修改的信息";
                return -1;
            }
            // Any message the update produced is cleared on success.
            errMsg = "";
            LinkArea(DBTool.ToInt(pap.ProjectID), pap.GeoID);
            return 1;
        }

        /// <summary>A project not yet dispatched (立项, 待分配) taken out of use (EXIST 0): 1, or -1 with the reason.</summary>
        public int DeleteBaseProjectInfo(ProjectApproval pap, out string statusCode, out string errMsg)
        {
            statusCode = "";
            // The row stays in the table and only EXIST becomes 0. Projects already past 待分配,
            // missing or deleted give n = 0.
            int n = DatabaseHelper.Instance.ExecuteNonQuery("update CIV_RENTELIN_PROJECT_MAIN set EXIST = 0 where ID = @id and EXIST = 1 and PROJECTSTATE in ('立项', '待分配')", out errMsg, new DbParam("id", DBTool.ToInt(pap.ProjectID)));
            if (n < 1)
            {
                statusCode = "EX21000";
                errMsg = "只能删除未分派的工程";
                return -1;
            }
            return 1;
        }

        /// <summary>A project set up (立项) sent on to its dispatch (待分配): 1, or -1 with the reason.</summary>
        public int StartProjectCreateFlow(ProjectApproval pap, out string statusCode, out string errMsg)
        {
            statusCode = "";
            // The state test in the where clause makes this move one-way and once only: a second
            // call finds no 立项 row and fails.
            int n = DatabaseHelper.Instance.ExecuteNonQuery("update CIV_RENTELIN_PROJECT_MAIN set PROJECTSTATE = '待分配' where ID = @id and EXIST = 1 and PROJECTSTATE = '立项'", out errMsg, new DbParam("id", DBTool.ToInt(pap.ProjectID)));
            if (n < 1)
            {
                statusCode = "EX21000";
                errMsg = "工程不在立项状态";
                return -1;
            }
            return 1;
        }

        /// <summary>
        /// Builds the shared project query. The caller's condition, whose parameters are already in
        /// ps, follows EXIST = 1. Each filter given adds one clause and one parameter to ps,
        /// changing that list in place. The name matches as a substring, and dates are compared as
        /// passed against CREATETIME. Paging and sorting are done by ProjectTables.Page.
        /// </summary>
        private static DataTable MainProjects(string condition, List<DbParam> ps, string projectName, string easCode, string useGasType, string approvalMan, string dateFrom, string dateTo,
            int pageSize, int pageIndex, string sortFields, string direction, out int totalNum, out string statusCode, out string errMsg)
        {
            string sql = "select * from CIV_RENTELIN_PROJECT_MAIN MAIN where MAIN.EXIST = 1 and " + condition;
            if (!string.IsNullOrWhiteSpace(projectName)) { sql += " and MAIN.PROJECTNAME like @projectName"; ps.Add(new DbParam("projectName", "%" + projectName + "%")); }
            if (!string.IsNullOrWhiteSpace(easCode)) { sql += " and MAIN.EASCODE = @easCode"; ps.Add(new DbParam("easCode", easCode)); }
            // The gas-type filter compares with PROJECTTYPE.
            if (!string.IsNullOrWhiteSpace(useGasType)) { sql += " and MAIN.PROJECTTYPE = @useGasType"; ps.Add(new DbParam("useGasType", useGasType)); }
            if (!string.IsNullOrWhiteSpace(approvalMan)) { sql += " and MAIN.CREATEUSER = @approvalMan"; ps.Add(new DbParam("approvalMan", approvalMan)); }
            if (!string.IsNullOrWhiteSpace(dateFrom)) { sql += " and MAIN.CREATETIME >= @dateFrom"; ps.Add(new DbParam("dateFrom", dateFrom)); }
            if (!string.IsNullOrWhiteSpace(dateTo)) { sql += " and MAIN.CREATETIME <= @dateTo"; ps.Add(new DbParam("dateTo", dateTo)); }
            return ProjectTables.Page(sql, ps, pageSize, pageIndex, sortFields, direction, out totalNum, out statusCode, out errMsg);
        }

        /// <summary>The projects the user set up, of the state filter names (none: all).</summary>
        public List<ProjectApproval> GetSomeOneApprovalProjectInfo(string userID, string projectName, string easCode, int pageSize, int pageIndex, string sortFields, string direction,
            string useGasType, string approvalMan, string dateFrom, string dateTo, string filter, out int totalNum, out string statusCode, out string errMsg)
        {
            // A null userID is passed as an empty string.
            List<DbParam> ps = new List<DbParam> { new DbParam("userID", userID ?? "") };
            string condition = "MAIN.CREATEUSERID = @userID";
            // Without a filter, projects in every state are returned; otherwise the state must
            // equal filter exactly.
            if (!string.IsNullOrWhiteSpace(filter))
            {
                condition += " and MAIN.PROJECTSTATE = @filter";
                ps.Add(new DbParam("filter", filter));
            }
            DataTable dt = MainProjects(condition, ps, projectName, easCode, useGasType, approvalMan, dateFrom, dateTo, pageSize, pageIndex, sortFields, direction, out totalNum, out statusCode, out errMsg);
            // A null table gives an empty list, while statusCode and errMsg still hold what Page
            // set.
            return dt == null ? new List<ProjectApproval>() : dt.Rows.Cast<DataRow>().Select(Approval).ToList();
        }

        /// <summary>The projects waiting for their dispatch (待分配).</summary>
        public List<ProjectCaseInfo> GetSomeOneCanDispatchProjectInfo(string userID, string projectName, string easCode, int pageSize, int pageIndex, string sortFields, string direction,
            string useGasType, string approvalMan, string dateFrom, string dateTo, out int totalNum, out string statusCode, out string errMsg)
        {
            totalNum = 0;
            // userID only gates the call; the query does not use it, so every logged-in user gets
            // the same list.
            if (string.IsNullOrWhiteSpace(userID))
            {
                statusCode = "EX21001";
                errMsg = "用户未登录或已退出";
                return new List<ProjectCaseInfo>();
            }
            DataTable dt = MainProjects("MAIN.PROJECTSTATE = '待分配'", new List<DbParam>(), projectName, easCode, useGasType, approvalMan, dateFrom, dateTo, pageSize, pageIndex, sortFields, direction,
                out totalNum, out statusCode, out errMsg);
            List<ProjectCaseInfo> list = new List<ProjectCaseInfo>();
            foreach (DataRow row in (dt ?? new DataTable()).Rows)
            {
                ProjectApproval pap = Approval(row);
                // ProjectType and UseGasType both take the approval's UseGasType.
                list.Add(new ProjectCaseInfo { ProjectID = pap.ProjectID, ProjectName = pap.ProjectName, EasCode = pap.EasCode, ProjectPlace = pap.ProjectPlace, ProjectState = pap.ProjectState,
                    ProjectNO = pap.ProjectNO, UseGasType = pap.UseGasType, ProjectType = pap.UseGasType, ApprovalMan = pap.ApprovalMan, ApprovalManID = pap.ApprovalManID, ApprovalTime = pap.ApprovalTime,
                    PlanFinishTime = pap.PlanFinishTime, CaseNO = pap.CaseNO });
            }
            return list;
        }

        /// <summary>The EAS projects of the middle table (M_EASGONGCHENG, by ProjectApproval's fields) that are not yet projects.</summary>
        public List<ProjectApproval> GetEasProjectsGivenByPartA(string userID, string projectName, string easCode, int pageSize, int pageIndex, string sortFields, string direction,
            string useGasType, string approvalMan, string dateFrom, string dateTo, out int totalNum, out string statusCode, out string errMsg)
        {
            List<DbParam> ps = new List<DbParam>();
            // A middle-table row is hidden once a live project uses its EAS code. Nulls are
            // excluded in the subquery because, in SQL, a null inside a not in list makes the test
            // match no row.
            string sql = "select * from M_EASGONGCHENG EAS where EAS.EasCode not in (select EASCODE from CIV_RENTELIN_PROJECT_MAIN where EXIST = 1 and EASCODE is not null)";
            if (!string.IsNullOrWhiteSpace(projectName)) { sql += " and EAS.ProjectName like @projectName"; ps.Add(new DbParam("projectName", "%" + projectName + "%")); }
            if (!string.IsNullOrWhiteSpace(easCode)) { sql += " and EAS.EasCode = @easCode"; ps.Add(new DbParam("easCode", easCode)); }
            if (!string.IsNullOrWhiteSpace(useGasType)) { sql += " and EAS.UseGasType = @useGasType"; ps.Add(new DbParam("useGasType", useGasType)); }
            if (!string.IsNullOrWhiteSpace(approvalMan)) { sql += " and EAS.ApprovalMan = @approvalMan"; ps.Add(new DbParam("approvalMan", approvalMan)); }
            if (!string.IsNullOrWhiteSpace(dateFrom)) { sql += " and EAS.ApprovalTime >= @dateFrom"; ps.Add(new DbParam("dateFrom", dateFrom)); }
            if (!string.IsNullOrWhiteSpace(dateTo)) { sql += " and EAS.ApprovalTime <= @dateTo"; ps.Add(new DbParam("dateTo", dateTo)); }
            // Rows maps the page onto ProjectApproval by ProjectTables' own rules, not by
            // approvalColumns. The filters here use the middle table's column names, such as
            // ApprovalTime.
            return ProjectTables.Rows<ProjectApproval>(ProjectTables.Page(sql, ps, pageSize, pageIndex, sortFields, direction, out totalNum, out statusCode, out errMsg));
        }

        /// <summary>
        /// The refresh of the middle table from the office system: no file of the tree says where that system's projects
        /// are read from, so it answers 501.
        /// </summary>
        public string UpdateOAEasData(string userID, out string statusCode, out string errMsg)
        {
            // Always throws, so callers receive an HTTP 501 fault and the out values are never
            // set.
            throw new System.ServiceModel.Web.WebFaultException(System.Net.HttpStatusCode.NotImplemented);
        }

        /// <summary>Each EAS project given set up as a project and sent on to its dispatch; the number made.</summary>
        public int ImportGivenEasProjectsInfo(List<ProjectApproval> listInfo, out string statusCode, out string errMsg)
        {
            statusCode = "";
            errMsg = "";
            int made = 0;
            // A null list imports nothing and returns 0.
            foreach (ProjectApproval pap in listInfo ?? new List<ProjectApproval>())
            {
                // An item without an EAS code is skipped. Its error lasts only until a later item
                // overwrites statusCode and errMsg.
                if (string.IsNullOrWhiteSpace(pap.EasCode))
                {
                    statusCode = "EX21001";
                    errMsg = "EAS工程编号为空";
                    continue;
                }
                // Each item passes the same checks as a hand-made project, so a missing approver
                // or name also skips it.
                int id = CreateFreshProejct(pap, out statusCode, out errMsg);
                if (id < 1)
                    continue;
                // The new ID is written back into the caller's object, because
                // StartProjectCreateFlow reads ProjectID.
                pap.ProjectID = id.ToString();
                // Only items that are both inserted and moved to 待分配 are counted; one inserted but
                // not moved stays in 立项. Example: items A (no EAS code), B and C, both fine,
                // return 2, and statusCode ends as "" because B's and C's calls reset it.
                if (StartProjectCreateFlow(pap, out statusCode, out errMsg) > 0)
                    made++;
            }
            return made;
        }

        /// <summary>The project's base information with its leader and supervisor (its crew) and its inspections, all and in progress.</summary>
        public List<ProjectApproval> GetMainChartInfoForProject(string projectID, out string statusCode, out string errMsg)
        {
            statusCode = "";
            // Only a live project (EXIST 1) is found.
            DataTable dt = DatabaseHelper.Instance.ExecuteDataTable("select * from CIV_RENTELIN_PROJECT_MAIN where ID = @id and EXIST = 1", out errMsg, new DbParam("id", DBTool.ToInt(projectID)));
            List<ProjectApproval> list = new List<ProjectApproval>();
            if (dt == null || dt.Rows.Count == 0)
            {
                statusCode = "EX21001";
                errMsg = "没有这个工程";
                return list;
            }
            ProjectApproval pap = Approval(dt.Rows[0]);
            string err;
            // crew joins the project's live CIV_RENTELIN_PROJECT_CREW rows to FLOW_USERS and keeps
            // those whose TYPE contains the given word. It returns their names joined by commas,
            // or an empty string when none match.
            Func<string, string> crew = type => string.Join(",", (DatabaseHelper.Instance.ExecuteDataTable("select u.名称 from CIV_RENTELIN_PROJECT_CREW c join FLOW_USERS u on u.用户ID = c.USERID where c.PROJECTID = @id and c.EXIST = 1 and c.TYPE like @type",
                out err, new DbParam("id", pap.ProjectID), new DbParam("type", "%" + type + "%")) ?? new DataTable()).Rows.Cast<DataRow>().Select(r => DBTool.ToString(r[0])));
            pap.ProjectLeader = crew("负责人");
            pap.Supervisor = crew("监理");
            // Counts every inspection row of the project, whatever its state.
            pap.InspectTaskNum = DBTool.ToString(DatabaseHelper.Instance.ExecuteScalar("select count(*) from CIV_RENTELIN_PROJECT_INSPECTION_INFO where PROJECTID = @id", out err, new DbParam("id", pap.ProjectID)));
            // An inspection counts as in progress when a case flow row joined on CASENO has
            // FINISHFLAG 0. An inspection with several such rows is counted once per row.
            pap.OnInspectTaskNum = DBTool.ToString(DatabaseHelper.Instance.ExecuteScalar("select count(*) from CIV_RENTELIN_PROJECT_INSPECTION_INFO i join CIV_RENTELIN_PROJECT_CASEFLOW f on f.CASENO = i.CASENO where i.PROJECTID = @id and f.FINISHFLAG = 0",
                out err, new DbParam("id", pap.ProjectID)));
            // The list never holds more than one item.
            list.Add(pap);
            return list;
        }

        /// <summary>The units (FLOW_GROUPS) under the one named companyType (a unit kind such as 管道安装施工单位), by their codes.</summary>
        public List<Option> GetCompanysToDifferentType(string companyType)
        {
            string err;
            // Direct children are found by code: a child's code is the parent's code plus exactly
            // one "-" segment. For example, parent 01 matches 01-03 but not 01-03-02. Only groups
            // of 类型 1 are kept, ordered by INDEXORDER and then ID. A companyType that names no
            // group gives an empty list.
            DataTable dt = DatabaseHelper.Instance.ExecuteDataTable(@"select g.机构ID, g.名称 from FLOW_GROUPS g join FLOW_GROUPS p on g.编码 like p.编码 + '-%' and g.编码 not like p.编码 + '-%-%'
                where p.名称 = @type and g.类型 = 1 order by g.INDEXORDER, g.机构ID", out err, new DbParam("type", companyType ?? ""));
            return dt == null ? new List<Option>() : dt.Rows.Cast<DataRow>().Select(r => new Option { text = DBTool.ToString(r["名称"]), value = DBTool.ToString(r["机构ID"]) }).ToList();
        }

        /// <summary>A unit's default undertakers of its dispatch: the users of the unit (FLOW_USER_ROLE).</summary>
        public static List<string> GetDefaultPrivelige(string groupID)
        {
            string err;
            // Returns the users linked to the group through FLOW_USER_ROLE, ordered by the user's
            // INDEXORDER. Distinct keeps a user who holds several roles in the unit once, at their
            // first place.
            DataTable dt = DatabaseHelper.Instance.ExecuteDataTable("select r.用户ID from FLOW_USER_ROLE r join FLOW_USERS u on u.用户ID = r.用户ID where r.机构ID = @group order by u.INDEXORDER, u.用户ID",
                out err, new DbParam("group", DBTool.ToInt(groupID)));
            return dt == null ? new List<string>() : dt.Rows.Cast<DataRow>().Select(r => DBTool.ToString(r[0])).Distinct().ToList();
        }

        /// <summary>The project's first dispatch (RepeatFirstDispatch's units, crew and flows); a project dispatched already is refused.</summary>
        public int doingFirstDispatch(FirstDispatchInfo fdi, out string statusCode, out string errMsg)
        {
            string err;
            // Any live CIV_RENTELIN_PROJECT_DEPART row means the project is already dispatched. A
            // null fdi skips this check and is handed on unchanged.
            if (fdi != null && DBTool.ToInt(DatabaseHelper.Instance.ExecuteScalar("select count(*) from CIV_RENTELIN_PROJECT_DEPART where PROJECTID = @id and EXIST = 1", out err, new DbParam("id", DBTool.ToInt(fdi.ProjectID)))) > 0)
            {
                statusCode = "EX31002";
                errMsg = "工程已分派";
                return -1;
            }
            // RepeatFirstDispatch does the dispatch itself; this method only adds the once-only
            // guard.
            return RepeatFirstDispatch(fdi, out statusCode, out errMsg);
        }
    }
}
