/*
 * Reads and writes a project's first dispatch in two tables. DEPART rows hold one row per unit
 * kind that has a group, plus a construction management row, and CREW rows hold that unit's leader
 * and inspector. FirstDispatchOutFlowPlus retires the rows in use and inserts new ones in one
 * batch. GetProjectTotalDispatchInformation reads them back into FirstDispatchInfo, and
 * GainSaveDispInfo wraps it. Both directions go through the shared units table: its first column
 * names a FirstDispatchInfo property reached by reflection, and its third is the stored
 * COMPANYTYPE. The rest counts users' projects for a second dispatch case, fills menu counts and
 * pages unread messages.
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
    /// 分派管理: the project's first dispatch as its units (CIV_RENTELIN_PROJECT_DEPART: a unit of each kind, its group,
    /// its second dispatch's case) and its construction management crew (CIV_RENTELIN_PROJECT_CREW), as
    /// CaseManageOper.RepeatFirstDispatch writes them; the main page's counts of cases at hand and the unread messages.
    /// </summary>
    public class DispManageOper
    {
        /// <summary>The unit kinds (COMPANYTYPE) of FirstDispatchInfo's fields, as RepeatFirstDispatch writes them.</summary>
        private static readonly string[][] units =
        {
            new[] { "JianLi", "监理单位", "监理单位" }, new[] { "GuanDao", "施工单位", "管道安装施工单位" }, new[] { "XiSheng", "施工单位", "牺牲阳极施工" }, new[] { "WuSun", "施工单位", "无损检测单位" },
            new[] { "CeHui", "施工单位", "测绘单位" }, new[] { "QuanFang", "施工单位", "全防腐检测" }, new[] { "FeiKai", "施工单位", "非开挖" }
        };

        /// <summary>
        /// The first dispatch without flows: the project's units and construction management crew written anew (the
        /// former ones out of use), without second dispatch cases. 1, or -1 with the reason.
        /// </summary>
        public int FirstDispatchOutFlowPlus(FirstDispatchInfo fdi, out string statusCode, out string errMsg)
        {
            statusCode = "";
            errMsg = "";
            // All four values must be non-blank, otherwise nothing is written and the caller gets
            // EX21001.
            if (fdi == null || string.IsNullOrWhiteSpace(fdi.DispatchMan) || string.IsNullOrWhiteSpace(fdi.DispatchManID) || string.IsNullOrWhiteSpace(fdi.ProjectID))
            {
                statusCode = "EX21001";
                errMsg = "用户未登录或已退出";
                return -1;
            }
            // Statements are gathered in this order and handed together to ExecuteTransation at
            // the end, so nothing is written before that call.
            List<KeyValuePair<string, List<DbParam>>> sqls = new List<KeyValuePair<string, List<DbParam>>>();
            Action<string, DbParam[]> add = (sql, ps) => sqls.Add(new KeyValuePair<string, List<DbParam>>(sql, ps.ToList()));
            DbParam project = new DbParam("projectID", fdi.ProjectID);
            // Only crew rows of the construction management unit are retired, so crew rows of
            // other units stay in use; every DEPART row in use is retired, including any that
            // carried a second dispatch case.
            add("update CIV_RENTELIN_PROJECT_CREW set EXIST = 0 where PROJECTID = @projectID and EXIST = 1 and UNIT = '工程建设管理单位'", new[] { project });
            add("update CIV_RENTELIN_PROJECT_DEPART set EXIST = 0 where PROJECTID = @projectID and EXIST = 1", new[] { project });
            // CASENO is written empty, so after this call GetProjectTotalDispatchInformation
            // reports Flag 0 until a case is written onto a row.
            const string depart = "insert into CIV_RENTELIN_PROJECT_DEPART (PROJECTID, TYPE, COMPANYTYPE, GROUPID, CASENO, DISPATCHMAN, DISPATCHMANID, PRIVELIGEMAN, EXIST) values (@projectID, @type, @companyType, @group, '', @man, @manID, @privilege, 1)";
            // The management DEPART row and both crew rows are written only when leader and
            // inspector are both given; if either is blank none of the three is written, while the
            // old ones are still retired above.
            if (!string.IsNullOrWhiteSpace(fdi.ChargeMan) && !string.IsNullOrWhiteSpace(fdi.CheckMan))
            {
                add(depart, new[] { project, new DbParam("type", "工程建设管理单位"), new DbParam("companyType", "工程建设管理单位"), new DbParam("group", ""), new DbParam("man", fdi.DispatchMan),
                    new DbParam("manID", fdi.DispatchManID), new DbParam("privilege", "") });
                // CONSTRUCTID takes the highest ID of the whole DEPART table when the insert runs,
                // which is the management row only while its insert is the latest one, so these
                // two inserts must follow it directly.
                const string crew = "insert into CIV_RENTELIN_PROJECT_CREW (PROJECTID, UNIT, TYPE, USERID, EXIST, CONSTRUCTID) values (@projectID, '工程建设管理单位', @type, @user, 1, (select max(ID) from CIV_RENTELIN_PROJECT_DEPART))";
                add(crew, new[] { project, new DbParam("type", "项目负责人"), new DbParam("user", fdi.ChargeMan) });
                add(crew, new[] { project, new DbParam("type", "稽查员"), new DbParam("user", fdi.CheckMan) });
            }
            // Units whose FirstDispatchInfo property is blank get no row, e.g. only JianLi "G1"
            // and GuanDao "G2" set gives two rows besides the management one.
            foreach (string[] unit in units)
            {
                // GetProperty returns null for a name missing from FirstDispatchInfo, which throws
                // here, and the cast needs a string property, so units must match the class.
                string group = (string)typeof(FirstDispatchInfo).GetProperty(unit[0]).GetValue(fdi, null);
                if (string.IsNullOrWhiteSpace(group))
                    continue;
                // Example: GuanDao "G2" becomes TYPE 施工单位, COMPANYTYPE 管道安装施工单位, GROUPID G2, with
                // the group's default users joined by commas as the privilege.
                add(depart, new[] { project, new DbParam("type", unit[1]), new DbParam("companyType", unit[2]), new DbParam("group", group), new DbParam("man", fdi.DispatchMan),
                    new DbParam("manID", fdi.DispatchManID), new DbParam("privilege", string.Join(",", CaseManageOper.GetDefaultPrivelige(group))) });
            }
            // errMsg is overwritten by the batch call; on failure its message is kept after the
            // prefix.
            if (!DatabaseHelper.Instance.ExecuteTransation(sqls, out errMsg))
            {
                statusCode = "EX911";
                errMsg = "事务操作失败" + errMsg;
                return -1;
            }
            return 1;
        }

        /// <summary>
        /// The project's dispatch as FirstDispatchInfo: its units of each kind (their groups), its construction management
        /// leader and inspector with their names, who dispatched it, Flag 1 when its units went through their flows.
        /// </summary>
        public FirstDispatchInfo GetProjectTotalDispatchInformation(string projectID, out string statusCode, out string errMsg)
        {
            statusCode = "";
            FirstDispatchInfo fdi = new FirstDispatchInfo();
            fdi.ProjectID = projectID;
            // Rows come in ID order, so in the loop below the latest row wins wherever rows
            // overwrite the same field.
            DataTable departs = DatabaseHelper.Instance.ExecuteDataTable("select * from CIV_RENTELIN_PROJECT_DEPART where PROJECTID = @projectID and EXIST = 1 order by ID", out errMsg, new DbParam("projectID", projectID ?? ""));
            if (departs == null || departs.Rows.Count == 0)
            {
                statusCode = "EX21001";
                errMsg = "工程未分派";
                return fdi;
            }
            foreach (DataRow row in departs.Rows)
            {
                // COMPANYTYPE is mapped back through the third column, which differs for every
                // entry, so each kind lands on its own property; the management row matches none
                // and only adds who dispatched it.
                string[] unit = units.FirstOrDefault(u => u[2] == DBTool.ToString(row["COMPANYTYPE"]));
                if (unit != null)
                    typeof(FirstDispatchInfo).GetProperty(unit[0]).SetValue(fdi, DBTool.ToString(row["GROUPID"]), null);
                // Set from every row, so the dispatcher of the row with the highest ID is
                // returned.
                fdi.DispatchMan = DBTool.ToString(row["DISPATCHMAN"]);
                fdi.DispatchManID = DBTool.ToString(row["DISPATCHMANID"]);
                // Any row with a case sets Flag 1; when several rows have cases, the last one read
                // gives CaseNO.
                if (!string.IsNullOrEmpty(DBTool.ToString(row["CASENO"])))
                {
                    fdi.Flag = 1;
                    fdi.CaseNO = DBTool.ToString(row["CASENO"]);
                }
            }
            // The crew query reports into its own variable, so a failure there leaves leader and
            // inspector empty without changing statusCode or errMsg.
            string err;
            DataTable crew = DatabaseHelper.Instance.ExecuteDataTable("select c.TYPE, c.USERID, u.名称 from CIV_RENTELIN_PROJECT_CREW c left join FLOW_USERS u on u.用户ID = c.USERID where c.PROJECTID = @projectID and c.EXIST = 1 and c.UNIT = '工程建设管理单位'",
                out err, new DbParam("projectID", projectID));
            foreach (DataRow row in (crew ?? new DataTable()).Rows)
            {
                // Other crew types are ignored, and with several rows of one type the last read
                // wins.
                if (DBTool.ToString(row["TYPE"]) == "项目负责人")
                {
                    fdi.ChargeMan = DBTool.ToString(row["USERID"]);
                    fdi.ChargeManText = DBTool.ToString(row["名称"]);
                }
                else if (DBTool.ToString(row["TYPE"]) == "稽查员")
                {
                    fdi.CheckMan = DBTool.ToString(row["USERID"]);
                    fdi.CheckManText = DBTool.ToString(row["名称"]);
                }
            }
            return fdi;
        }

        /// <summary>The project's saved dispatch (GetProjectTotalDispatchInformation), none when it is not dispatched.</summary>
        public List<FirstDispatchInfo> GainSaveDispInfo(string projectID, out string statusCode, out string errMsg)
        {
            FirstDispatchInfo fdi = GetProjectTotalDispatchInformation(projectID, out statusCode, out errMsg);
            // statusCode stays "" only when DEPART rows were found, so an empty list means not
            // dispatched or a failed query.
            return statusCode == "" ? new List<FirstDispatchInfo> { fdi } : new List<FirstDispatchInfo>();
        }

        /// <summary>
        /// The users of the unit that the second dispatch case goes to (its DEPART row's group), each with the number of
        /// projects (in the state given, none: 在建) in which they hold the role.
        /// </summary>
        public List<SupervisionCountInfo> GetUserReadySupervisionProjectCount(string caseNO, string userRole, string projectStatus, out string statusCode, out string errMsg)
        {
            statusCode = "";
            List<SupervisionCountInfo> list = new List<SupervisionCountInfo>();
            // Only the first row found is used for project and group.
            DataTable depart = DatabaseHelper.Instance.ExecuteDataTable("select PROJECTID, GROUPID from CIV_RENTELIN_PROJECT_DEPART where CASENO = @caseNo and EXIST = 1", out errMsg, new DbParam("caseNo", caseNO ?? ""));
            if (depart == null || depart.Rows.Count == 0)
            {
                statusCode = "EX21001";
                errMsg = "没有这个分派案卷";
                return list;
            }
            string projectID = DBTool.ToString(depart.Rows[0]["PROJECTID"]);
            // The same default users of the group that FirstDispatchOutFlowPlus stores as the
            // row's privilege.
            foreach (string user in CaseManageOper.GetDefaultPrivelige(DBTool.ToString(depart.Rows[0]["GROUPID"])))
            {
                string err;
                // Counts distinct projects in which the user holds the role in a crew row in use,
                // with the project in the given state; one query is run per user and its error is
                // dropped.
                object count = DatabaseHelper.Instance.ExecuteScalar(@"select count(distinct c.PROJECTID) from CIV_RENTELIN_PROJECT_CREW c join CIV_RENTELIN_PROJECT_MAIN m on m.ID = c.PROJECTID
                    where c.USERID = @user and c.EXIST = 1 and c.TYPE = @role and m.PROJECTSTATE = @state", out err,
                    new DbParam("user", user), new DbParam("role", userRole ?? ""), new DbParam("state", string.IsNullOrWhiteSpace(projectStatus) ? "在建" : projectStatus));
                // The user ID is turned into an int to look up the name.
                list.Add(new SupervisionCountInfo { userID = user, UserName = CityWorkFlow.Module.WorkFlowSupport.GetUserNameByID(DBTool.ToInt(user)), CaseNO = caseNO, ProjectID = projectID,
                    userRole = userRole, ProjectCount = DBTool.ToString(count) });
            }
            return list;
        }

        /// <summary>The unit kind (COMPANYTYPE) of the second dispatch case, "" for another case.</summary>
        public string GetConstructionCompanyType(string caseNO)
        {
            string err;
            return DBTool.ToString(DatabaseHelper.Instance.ExecuteScalar("select COMPANYTYPE from CIV_RENTELIN_PROJECT_DEPART where CASENO = @caseNo and EXIST = 1", out err, new DbParam("caseNo", caseNO ?? "")));
        }

        /// <summary>Each menu with the number of the user's cases at hand (FLOWDOINGCASE) of the flow, or at the activity, that the menu is named after.</summary>
        public List<MenuParams> GetMenuNumForDoingAction(List<MenuParams> menus)
        {
            // A null list counts nothing and returns an empty list; otherwise the passed objects
            // are changed in place.
            foreach (MenuParams menu in menus ?? new List<MenuParams>())
            {
                string err;
                // One query per menu; the name is matched against both the flow name and the
                // activity name, so a menu named like either is counted.
                menu.MenuNum = DBTool.ToString(DatabaseHelper.Instance.ExecuteScalar("select count(*) from FLOWDOINGCASE where 承办人ID = @user and (流程名称 = @name or 活动名称 = @name)", out err,
                    new DbParam("user", DBTool.ToInt(menu.UserID)), new DbParam("name", menu.MenuName ?? "")));
            }
            return menus ?? new List<MenuParams>();
        }

        /// <summary>The user's short messages not yet read (PATROLSHORTMESSAGE), the latest first.</summary>
        public List<ShortMessage> GetUserUnReadMeassages(string userID, int pageSize, int pageIndex, string sortFields, string direction, out int totalNum, out string statusCode, out string errMsg)
        {
            // A message counts as unread when ISGET is 0 or null; left joins leave the names empty
            // when a user is missing.
            string sql = @"select m.MSG_ID, m.MSG_DETAIL, m.MSG_TIME, m.ISGET, s.名称 as SENDNAME, r.名称 as RECEIVENAME from PATROLSHORTMESSAGE m left join FLOW_USERS s on s.用户ID = m.SENDERID
                left join FLOW_USERS r on r.用户ID = m.PATROLERID where m.PATROLERID = @user and (m.ISGET = 0 or m.ISGET is null)";
            // With no sort fields given, sorting falls back to MSG_TIME descending and the given
            // direction is ignored; with sort fields, the direction is passed on as given.
            DataTable dt = ProjectTables.Page(sql, new List<DbParam> { new DbParam("user", DBTool.ToInt(userID)) }, pageSize, pageIndex, string.IsNullOrWhiteSpace(sortFields) ? "MSG_TIME" : sortFields,
                string.IsNullOrWhiteSpace(sortFields) ? "desc" : direction, out totalNum, out statusCode, out errMsg);
            // A null table gives an empty list; ZT carries the raw ISGET value.
            return dt == null ? new List<ShortMessage>() : dt.Rows.Cast<DataRow>().Select(r => new ShortMessage { ID = DBTool.ToInt(r["MSG_ID"]), SEND = DBTool.ToString(r["SENDNAME"]),
                RECEIVE = DBTool.ToString(r["RECEIVENAME"]), MESSAGE = DBTool.ToString(r["MSG_DETAIL"]), COMETIME = DBTool.ToDateString(r["MSG_TIME"], "yyyy-MM-dd HH:mm:ss"), ZT = DBTool.ToString(r["ISGET"]) }).ToList();
        }
    }
}
