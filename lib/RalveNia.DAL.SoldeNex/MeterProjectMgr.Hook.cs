/*
 * Serves the meter project's later stages through the SoldeNexDb helpers. Launch starts a workflow
 * case and records it against the project in two tables; the hook lists then read FLOWDOINGCASE
 * together with those tables, where open means FinishFlag 0. Bills and store meters go through
 * Save, which updates by ID or inserts and returns the new ID. The acceptance, builder settlement,
 * revenue and financial forms go through SaveForm and LoadForm, which match form properties to
 * columns by name with reflection. The financial read first builds the acceptance and copies it
 * across. The construction reports are read-only lists, newest first.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.Linq;
using System.Reflection;
using CityWorkFlow.Module;
using RalveNia.DAL.PRINOTO_Model.HuBiao.ProjectInfo;
using static RalveNia.DAL.SoldeNex.SoldeNexDb;

namespace RalveNia.DAL.SoldeNex
{
    /// <summary>
    /// MeterProjectMgr's meter hook-up (the hook flow's cases tied to their project in CIV_GCGL_METERPRO_FLOW_METERJOIN,
    /// open while CIV_GCGL_METERPRO_FLOW_CASEINFO.FinishFlag is 0, as 158's mobile jobs read them), bills, the
    /// settlement protocol, the final acceptance and the financial settlement (a row per project each), and the
    /// construction reports of the mobile client.
    /// </summary>
    public partial class MeterProjectMgr
    {
        /// <summary>The flow of the meter hook-up (挂接), as 158's mobile jobs name it.</summary>
        private const string HookFlow = "桂林户表水表挂接";

        /// <summary>The flow of the check after the meters are hooked up (表后检查), as the service names the request.</summary>
        private const string CheckFlow = "表后检查";

        #region 水表挂接
        /// <summary>
        /// 启动装表工作流: a case of the hook flow named after the project, handed on to underTakeMan (user IDs
        /// separated by commas) with the opinion, and tied to the project; 1 when done, -1 otherwise.
        /// </summary>
        public int LaunchMeterHookFlow(int UserID, string underTakeMan, string projectID, string opinion, out string errMsg)
        {
            return Launch(HookFlow, UserID, underTakeMan, projectID, opinion, out errMsg);
        }

        /// <summary>启动水表验表流程: as LaunchMeterHookFlow, with the check flow and no opinion.</summary>
        public int LaunchMeterCheckFlow(int UserID, string underTakeMan, string projectID, out string errMsg)
        {
            return Launch(CheckFlow, UserID, underTakeMan, projectID, "", out errMsg);
        }

        /// <summary>
        /// Order matters: the project must resolve and the undertakers must be set before the case
        /// is created, and the case must exist before the two rows that tie it to the project are
        /// written.
        /// </summary>
        private static int Launch(string flow, int userID, string underTakeMan, string projectID, string opinion, out string errMsg)
        {
            string statusCode;
            // Project resolves the ID and sets errMsg when it fails; its status code is not passed
            // on, because this method returns only 1 or -1.
            DataRow project = Project(projectID, out statusCode, out errMsg);
            if (project == null)
                return -1;
            if (string.IsNullOrWhiteSpace(underTakeMan))
            {
                errMsg = "EX13001:没有设置承办人";
                return -1;
            }
            // The new case takes the project's name as its title, and a null opinion is sent as an
            // empty string.
            string caseNo = WorkFlowSupport.WFCreateNewCase(flow, userID, underTakeMan, Text(project, "PROJECTNAME"), opinion ?? "");
            if (string.IsNullOrEmpty(caseNo))
            {
                errMsg = "EX21003:启动流程[" + flow + "]失败";
                return -1;
            }
            // The ID comes from the resolved project row, so the rows tied to the case use the
            // project's own ID and not the text the caller sent.
            int id = Int(project, "PROJECTID");
            // METERJOIN ties the case to the project, and CASEINFO records it as open with
            // FinishFlag 0. Because of ||, the second insert runs only when the first wrote
            // exactly one row. Any count other than 1 returns -1 with that insert's errMsg.
            if (Execute("insert into CIV_GCGL_METERPRO_FLOW_METERJOIN (PROJECTID, METERHOOKCASENO) values (" + N("project") + "," + N("case") + ")", out errMsg, P("project", id), P("case", caseNo)) != 1
                || Execute("insert into CIV_GCGL_METERPRO_FLOW_CASEINFO (PROJECTID, CaseNO, FLOWNAME, FinishFlag) values (" + N("project") + "," + N("case") + "," + N("flow") + ",0)",
                    out errMsg, P("project", id), P("case", caseNo), P("flow", flow)) != 1)
                return -1;
            // errMsg is cleared so that a success never carries text left by an earlier step.
            errMsg = "";
            return 1;
        }

        /// <summary>
        /// The shared tail of the two hook lists. Optional filters on project name, application
        /// number and accept number are added to the caller's SQL and parameters, which already
        /// hold the user. One page is then read and mapped.
        /// </summary>
        private static List<MeterHookCaseInfo> HookCases(string sql, List<DbParameter> ps, string projectName, string applyNo, string acceptNo, int pageSize, int pageIndex, string sortFields, string direction, out int totalNum, out string statusCode, out string errMsg)
        {
            Filter(ref sql, ps, "m.PROJECTNAME", projectName);
            Filter(ref sql, ps, "m.APPLYNO", applyNo);
            Filter(ref sql, ps, "m.ACCEPTNO", acceptNo);
            // ProjectID is passed to Page as the key column, and totalNum and errMsg come straight
            // from it.
            DataTable dt = Page(sql, sortFields, direction, "ProjectID", pageSize, pageIndex, out totalNum, out errMsg, ps.ToArray());
            if (dt == null)
                return Fail(new List<MeterHookCaseInfo>(), "1004", "EX31004:获取挂表工程失败", out statusCode, out errMsg);
            return Done(dt.AsEnumerable().Select(r => new MeterHookCaseInfo
            {
                ProjectID = Text(r, "ProjectID"), ApplyNO = Text(r, "ApplyNO"), AcceptNO = Text(r, "AcceptNO"), CaseNO = Text(r, "CaseNO"), ProjectName = Text(r, "ProjectName"),
                CreateTime = Time(r, "CreateTime"), ProjectAddr = Text(r, "ProjectAddr"), ActiveName = Text(r, "ActiveName"), CustomerName = Text(r, "CustomerName"), StepID = Text(r, "StepID")
            }).ToList(), out statusCode, out errMsg);
        }

        /// <summary>
        /// Columns common to both hook lists. Each query adds its own CaseNO: the project's case in
        /// the waiting list, the hook-up case in the doing list. Both rely on the aliases m and d,
        /// plus a, which comes from the Accept join text.
        /// </summary>
        private const string HookColumns = @"m.PROJECTID as ProjectID, m.APPLYNO as ApplyNO, m.ACCEPTNO as AcceptNO, m.PROJECTNAME as ProjectName, m.CREATETIME as CreateTime,
            m.PROJECTADDR as ProjectAddr, a.CUSTOMERNAME as CustomerName, d.活动名称 as ActiveName, d.ID0 as StepID";

        /// <summary>
        /// 等待挂表的工程: the user's projects at hand at the construction step (施工) that have no hook-up open.
        /// </summary>
        public List<MeterHookCaseInfo> GetMeterHookProjectList(string userID, string projectName, string applyNumber, string acceptNumber, int pageSize, int pageIndex, string sortFields, string direction, out int totalNum, out string statusCode, out string errMsg)
        {
            // totalNum is set first because an out parameter must be assigned before the early
            // return.
            totalNum = 0;
            int user;
            // userID must parse as an integer; otherwise the user counts as not logged in, and the
            // result is null with totalNum 0.
            if (!int.TryParse(userID, out user))
                return Fail<List<MeterHookCaseInfo>>(null, "3001", "EX23001:用户未登录或已退出", out statusCode, out errMsg);
            // A project is waiting when the user holds its construction step and none of its
            // hook-up cases is still open. A project whose hook-up cases have all finished
            // (FinishFlag not 0) therefore shows up again.
            string sql = "select " + HookColumns + ", m.CASENO as CaseNO from FLOWDOINGCASE d join CIV_GCGL_PROJECT_MAIN m on d.案件编号 = m.CASENO" + Accept + @"
                where m.EXIST = 1 and d.活动名称 = '施工' and d.承办人ID = " + N("user") + @" and not exists (select 1 from CIV_GCGL_METERPRO_FLOW_METERJOIN j
                join CIV_GCGL_METERPRO_FLOW_CASEINFO f on f.CaseNO = j.METERHOOKCASENO where j.PROJECTID = m.PROJECTID and f.FinishFlag = 0)";
            return HookCases(sql, new List<DbParameter> { P("user", user) }, projectName, applyNumber, acceptNumber, pageSize, pageIndex, sortFields, direction, out totalNum, out statusCode, out errMsg);
        }

        /// <summary>正在办理的挂表案件: the user's steps at hand of the projects' open hook-up cases.</summary>
        public List<MeterHookCaseInfo> GetDoingMeterHookCaseInfo(string UserID, string projectName, string applyNo, string acceptNo, int pageSize, int pageIndex, string sortFields, string direction, out int totalNum, out string statusCode, out string errMsg)
        {
            totalNum = 0;
            int user;
            if (!int.TryParse(UserID, out user))
                return Fail<List<MeterHookCaseInfo>>(null, "3001", "EX23001:用户未登录或已退出", out statusCode, out errMsg);
            // Here the user's pending steps are those of the hook-up cases themselves, joined back
            // to the project through METERJOIN, and only open cases are kept.
            string sql = "select " + HookColumns + @", j.METERHOOKCASENO as CaseNO from FLOWDOINGCASE d join CIV_GCGL_METERPRO_FLOW_METERJOIN j on d.案件编号 = j.METERHOOKCASENO
                join CIV_GCGL_METERPRO_FLOW_CASEINFO f on f.CaseNO = j.METERHOOKCASENO join CIV_GCGL_PROJECT_MAIN m on m.PROJECTID = j.PROJECTID" + Accept + @"
                where m.EXIST = 1 and f.FinishFlag = 0 and d.承办人ID = " + N("user");
            return HookCases(sql, new List<DbParameter> { P("user", user) }, projectName, applyNo, acceptNo, pageSize, pageIndex, sortFields, direction, out totalNum, out statusCode, out errMsg);
        }

        /// <summary>装锚班的人员: who hooked up the project's meters.</summary>
        public List<string> GetMeterHookMenNames(string projectID)
        {
            // Returns distinct, non-empty names in alphabetical order. A failed query also gives
            // an empty list, so a failure looks the same as a project with no hook men.
            DataTable dt = Query("select distinct HookMan from CIV_GCGL_METERPRO_CUSTOMER_WATERINFO where PROJECTID = " + N("project") + " and HookMan is not null and HookMan <> '' order by HookMan", P("project", projectID));
            return dt == null ? new List<string>() : dt.AsEnumerable().Select(r => Text(r, "HookMan")).ToList();
        }

        /// <summary>装夹验收班的人员: who checked the project's meters (CIV_GCGL_METERPRO_PARTCHECKINFO).</summary>
        public List<string> GetPartFinishMenNames(string projectID)
        {
            // Same pattern as the hook men, drawn from the check records, with null and empty
            // names left out.
            DataTable dt = Query("select distinct CHECKMAN from CIV_GCGL_METERPRO_PARTCHECKINFO where PROJECTID = " + N("project") + " and CHECKMAN is not null and CHECKMAN <> '' order by CHECKMAN", P("project", projectID));
            return dt == null ? new List<string>() : dt.AsEnumerable().Select(r => Text(r, "CHECKMAN")).ToList();
        }

        /// <summary>
        /// 更新MobileDigRecord条码: the hooked meter recorded with the old bar code, steel seal and reading (of the
        /// meter property joinID) gets the new ones and its hook man; returns the rows changed.
        /// </summary>
        public int UpdateMeterHookBarCode(string barCode, string steelSeal, int meterReading, string hookMan, string joinID, string oldBarCode, string oldSteelSeal, int oldMeterReading)
        {
            // Both bar codes are required. The old steel seal may be null or empty, because both
            // sides of that comparison are turned into '' first.
            if (string.IsNullOrWhiteSpace(barCode) || string.IsNullOrWhiteSpace(oldBarCode))
                return -1;
            // The match needs the old bar code, seal and reading and joinID together, so a meter
            // whose reading has changed since it was read matches no row and 0 is returned.
            return Execute("update MobileDigRecord set BarCode = " + N("bar") + ", SteelSeal = " + N("seal") + ", MeterReading = " + N("reading") + ", HookMan = " + N("man")
                + " where BarCode = " + N("oldBar") + " and coalesce(SteelSeal, '') = coalesce(" + N("oldSeal") + ", '') and MeterReading = " + N("oldReading") + " and MeterProperty = " + N("join"),
                P("bar", barCode), P("seal", steelSeal), P("reading", meterReading), P("man", hookMan), P("oldBar", oldBarCode), P("oldSeal", oldSteelSeal), P("oldReading", oldMeterReading), P("join", joinID));
        }

        /// <summary>The project as the hook-up page shows it: its application, geometry, hook-up case and builder.</summary>
        public List<MeterHookProjectInfo> GetMeterHookProjectInfo(string projectID, out string statusCode, out string errMsg)
        {
            int id;
            // Refused unless the ID parses as a positive integer.
            if (!int.TryParse(projectID, out id) || id <= 0)
                return Fail<List<MeterHookProjectInfo>>(null, "3001", "EX13001:不明确的工程", out statusCode, out errMsg);
            // Returns one row per hook-flow case of the project, ordered by its CASEINFO ID, or a
            // single row with empty case fields when there is none (left join). HOOKSTEP and
            // HOOKMAN take the max over the case's pending steps, so a case at several steps shows
            // only one of them.
            DataTable dt = Query(@"select m.*, a.CUSTOMERNAME, a.CONTACTMEN, a.PHONE, g.Geometry, e.PROJECTTYPEID, f.CaseNO as HOOKCASENO, f.FinishFlag,
                (select max(d.ID0) from FLOWDOINGCASE d where d.案件编号 = f.CaseNO) as HOOKSTEP, (select max(d.承办人) from FLOWDOINGCASE d where d.案件编号 = f.CaseNO) as HOOKMAN
                from" + ProjectJoins + @" left join CIV_GCGL_PROJECT_GEOM g on g.PROJECTID = m.PROJECTID
                left join CIV_GCGL_METERPRO_EXPLORE_RESULT e on e.PROJECTID = m.PROJECTID and e.EXIST = 1
                left join CIV_GCGL_METERPRO_FLOW_CASEINFO f on f.PROJECTID = m.PROJECTID and f.FLOWNAME = '" + HookFlow + @"'
                where m.EXIST = 1 and m.PROJECTID = " + N("project") + " order by f.ID", out errMsg, P("project", id));
            if (dt == null)
                return Fail<List<MeterHookProjectInfo>>(null, "1004", "EX21004:获取挂表工程失败", out statusCode, out errMsg);
            // FinishFlag tells the page whether each hook-up case is still open (0); StepID and
            // MeterHookPerson come from that case's pending step.
            return Done(dt.AsEnumerable().Select(r => new MeterHookProjectInfo
            {
                ProjectID = Int(r, "PROJECTID"), ApplyNO = Text(r, "APPLYNO"), AcceptNO = Text(r, "ACCEPTNO"), ST = Text(r, "ST"), ProjectName = Text(r, "PROJECTNAME"),
                ProjectAddr = Text(r, "PROJECTADDR"), ProjectType = Text(r, "PROJECTTYPEID"), Geometry = Text(r, "Geometry"), StepID = Text(r, "HOOKSTEP"),
                MeterHookPerson = Text(r, "HOOKMAN"), FinishFlag = Int(r, "FinishFlag"), PlanWorkDay = Text(r, "PLANWORKDAY"), CustomerName = Text(r, "CUSTOMERNAME"),
                ContactMen = Text(r, "CONTACTMEN"), Phone = Text(r, "PHONE"), ContructReceiveTime = Time(r, "CONTRUCTRECEIVETIME"), ContructReceiveMan = Text(r, "CONTRUCTRECEIVEMAN"),
                Builder = Text(r, "BUILDER"), startTime = Time(r, "STARTTIME"), planEndTime = Time(r, "PLANENDTIME")
            }).ToList(), out statusCode, out errMsg);
        }

        /// <summary>The project's customers counted by meter bore.</summary>
        public List<MeterCustomerStat> GetMeterCustomerStatInfo(string projectID, out string statusCode, out string errMsg)
        {
            // Customers with no bore are counted together in a single null Bore group.
            DataTable dt = Query("select Bore, count(*) as CNT from CIV_GCGL_METERPRO_CUSTOMER_INFO where EXIST = 1 and PROJECTID = " + N("project") + " group by Bore order by Bore", out errMsg, P("project", projectID));
            if (dt == null)
                return Fail<List<MeterCustomerStat>>(null, "1004", "EX21004:获取表底统计失败", out statusCode, out errMsg);
            return Done(dt.AsEnumerable().Select(r => new MeterCustomerStat { Bore = Text(r, "Bore"), Count = Text(r, "CNT") }).ToList(), out statusCode, out errMsg);
        }

        /// <summary>How many of the project's customers have their meter hooked up (a bar code).</summary>
        public int GetCustomerHookNum(string projectID)
        {
            // Counts customer and water-info pairs, so a customer with two bar-coded water rows is
            // counted twice.
            object count = Scalar(@"select count(*) from CIV_GCGL_METERPRO_CUSTOMER_INFO c join CIV_GCGL_METERPRO_CUSTOMER_WATERINFO w on w.UserID = c.ID
                where c.EXIST = 1 and c.PROJECTID = " + N("project") + " and w.BarCode is not null and w.BarCode <> ''", P("project", projectID));
            // A null result is returned as -1, which keeps it apart from a real count of 0.
            return count == null ? -1 : Convert.ToInt32(count);
        }

        /// <summary>装表完成同时更新表册: the project's meter book marked as updated now.</summary>
        public int UpdateBook(string projectID)
        {
            // getdate() stamps the database server's time, not the caller's.
            return Execute("update CIV_GCGL_PROJECT_MAIN set BOOKUPDATETIME = getdate() where EXIST = 1 and PROJECTID = " + N("project"), P("project", projectID));
        }

        /// <summary>工程中所有客户表底抄录完毕: who confirmed it and when.</summary>
        public int ConfirmWaterInfo(string projectID, string userName)
        {
            // Only the last confirmation is kept: confirming again overwrites both the man and the
            // time.
            return Execute("update CIV_GCGL_PROJECT_MAIN set WATERCONFIRMMAN = " + N("man") + ", WATERCONFIRMTIME = getdate() where EXIST = 1 and PROJECTID = " + N("project"),
                P("man", userName), P("project", projectID));
        }

        /// <summary>施工负责人: the project's construction receiver and when.</summary>
        public int UpdateContructInfo(string projectID, string contructReceiveMan, out string statusCode, out string errMsg)
        {
            int count = Execute("update CIV_GCGL_PROJECT_MAIN set CONTRUCTRECEIVEMAN = " + N("man") + ", CONTRUCTRECEIVETIME = getdate() where EXIST = 1 and PROJECTID = " + N("project"),
                out errMsg, P("man", contructReceiveMan), P("project", projectID));
            if (count < 0)
                return Fail(-1, "1003", "EX21003:更新施工负责人失败", out statusCode, out errMsg);
            // Three outcomes: -1 with 1003 when the write fails, 0 with 3001 when no live project
            // has this ID, and otherwise the count with 0000.
            return count == 0 ? Fail(0, "3001", "EX13001:不明确的工程", out statusCode, out errMsg) : Done(count, out statusCode, out errMsg);
        }
        #endregion

        #region 收费
        /// <summary>The bills (CIV_GCGL_METERPRO_BILL) by accept number, registrar, register and bill dates and state, a page of them.</summary>
        public List<BillInfo> GetBillInfoWithPaging(int pageSize, int pageNum, string sortFields, string direction, string acceptNO, string registerMan, string registerTimeFrom, string registerTimeTo, string makeBillTimeFrom, string makeBillTimeTo, string state, out int totalNum, out string statusCode, out string errMsg)
        {
            // Every filter is optional; with none set, all live bills are paged.
            string sql = "select * from CIV_GCGL_METERPRO_BILL where EXIST = 1";
            List<DbParameter> ps = new List<DbParameter>();
            Filter(ref sql, ps, "ACCEPTNO", acceptNO);
            Filter(ref sql, ps, "REGISTERMAN", registerMan);
            Range(ref sql, ps, "REGISTERTIME", registerTimeFrom, registerTimeTo);
            Range(ref sql, ps, "MAKEBILLTIME", makeBillTimeFrom, makeBillTimeTo);
            Filter(ref sql, ps, "STATE", state, false);
            // ID is the key column passed to Page; totalNum is the count Page reports.
            DataTable dt = Page(sql, sortFields, direction, "ID", pageSize, pageNum, out totalNum, out errMsg, ps.ToArray());
            if (dt == null)
                return Fail<List<BillInfo>>(null, "1004", "EX31004:获取单据失败", out statusCode, out errMsg);
            return Done(dt.AsEnumerable().Select(r => new BillInfo
            {
                ID = Int(r, "ID"), AcceptNO = Text(r, "ACCEPTNO"), BillNO = Text(r, "BILLNO"), BillDepartment = Text(r, "BILLDEPARTMENT"), BankAccount = Text(r, "BANKACCOUNT"),
                BillSumValue = Text(r, "BILLSUMVALUE"), RegisterMan = Text(r, "REGISTERMAN"), RegisterTime = Time(r, "REGISTERTIME"), MakeBillTime = Time(r, "MAKEBILLTIME"),
                State = Text(r, "STATE"), PaymentTime = Time(r, "PAYMENTTIME"), Remark = Text(r, "REMARK")
            }).ToList(), out statusCode, out errMsg);
        }

        /// <summary>各种收费类型的单位名: the bills' departments.</summary>
        public List<string> GetBillInfoQueryCondition()
        {
            // Null departments are left out, but an empty department string is not.
            DataTable dt = Query("select distinct BILLDEPARTMENT from CIV_GCGL_METERPRO_BILL where EXIST = 1 and BILLDEPARTMENT is not null order by BILLDEPARTMENT");
            return dt == null ? new List<string>() : dt.AsEnumerable().Select(r => Text(r, "BILLDEPARTMENT")).ToList();
        }

        public int DeleteBillInfo(int billId)
        {
            // A non-positive ID is refused with -1 before any SQL runs; otherwise the bill is
            // soft-deleted and the count of rows changed is returned.
            return billId <= 0 ? -1 : Execute("update CIV_GCGL_METERPRO_BILL set EXIST = 0 where EXIST = 1 and ID = " + N("id"), P("id", billId));
        }

        /// <summary>更新或返回流水号: saves the bill (its row where it has an ID, a new one otherwise) and returns its ID.</summary>
        public int AddOrUpdateBillInfo(BillInfo billInfo, out string statusCode, out string errMsg)
        {
            if (billInfo == null || string.IsNullOrWhiteSpace(billInfo.AcceptNO))
                return Fail(-1, "3001", "EX13001:不明确的受理号", out statusCode, out errMsg);
            // Columns and values are paired by position. The three dates go through Date, so text
            // that does not parse is stored as null instead of failing the save.
            string[] columns = { "ACCEPTNO", "BILLNO", "BILLDEPARTMENT", "BANKACCOUNT", "BILLSUMVALUE", "REGISTERMAN", "REGISTERTIME", "MAKEBILLTIME", "STATE", "PAYMENTTIME", "REMARK" };
            object[] values = { billInfo.AcceptNO, billInfo.BillNO, billInfo.BillDepartment, billInfo.BankAccount, billInfo.BillSumValue, billInfo.RegisterMan,
                                Date(billInfo.RegisterTime), Date(billInfo.MakeBillTime), billInfo.State, Date(billInfo.PaymentTime), billInfo.Remark };
            // The bill's ID decides between update and insert; the result is that ID, or the new
            // one, or -1.
            return Save("CIV_GCGL_METERPRO_BILL", billInfo.ID, columns, values, out statusCode, out errMsg);
        }

        /// <summary>水表仓库: saves a meter of the store (its row where it has an ID, a new one otherwise) and returns its ID.</summary>
        public int AddOrUpdateMeterInfo(WaterMeterStorsge model, out string statusCode, out string errMsg)
        {
            if (model == null || string.IsNullOrWhiteSpace(model.MaterialName))
                return Fail(-1, "3001", "EX13001:不明确的水表", out statusCode, out errMsg);
            string[] columns = { "MATERIALNAME", "MATERIALCODE", "COUNT", "SPEC", "PRICE", "MAKER", "SUREPRICETIME", "UNIT", "MARK" };
            // The store meter's fields are saved as given, and SurePriceTime is not passed through
            // Date.
            object[] values = { model.MaterialName, model.MaterialCode, model.Count, model.Spec, model.Price, model.Maker, model.SurePriceTime, model.UNIT, model.Mark };
            return Save("CIV_GCGL_METERPRO_METER_LIB", model.ID, columns, values, out statusCode, out errMsg);
        }

        /// <summary>
        /// Null, empty or unparsable text gives null; DateTime.TryParse reads the text by the
        /// current culture.
        /// </summary>
        private static object Date(string value)
        {
            DateTime date;
            return DateTime.TryParse(value, out date) ? (object)date : null;
        }

        /// <summary>A row of the table (ID and EXIST = 1): updated where id is one, added otherwise; returns its ID.</summary>
        private static int Save(string table, int id, string[] columns, object[] values, out string statusCode, out string errMsg)
        {
            // Parameters are paired with columns by position, so columns and values must have the
            // same length and order.
            List<DbParameter> ps = columns.Select((c, i) => P(c, values[i])).ToList();
            int count;
            if (id > 0)
            {
                ps.Add(P("id", id));
                count = Execute("update " + table + " set " + string.Join(",", columns.Select(c => c + "=" + N(c))) + " where EXIST = 1 and ID = " + N("id"), out errMsg, ps.ToArray());
            }
            else
            {
                count = Execute("insert into " + table + " (" + string.Join(",", columns) + ", EXIST) values (" + string.Join(",", columns.Select(N)) + ", 1)", out errMsg, ps.ToArray());
                // After a one-row insert, the new ID is read back as the table's largest ID. On
                // any other count, id keeps the caller's value of zero or below, and the check
                // below reports the failure.
                id = count == 1 ? Convert.ToInt32(Scalar("select max(ID) from " + table)) : id;
            }
            // Exactly one row must change. 0 means nothing was written, which for an update is a
            // missing or deleted row (3001); any other count is a failed write (1003) whose
            // message keeps the database text.
            if (count != 1)
                return Fail(-1, count == 0 ? "3001" : "1003", count == 0 ? "EX13001:记录不存在" : "EX21003:保存失败:" + errMsg, out statusCode, out errMsg);
            return Done(id, out statusCode, out errMsg);
        }
        #endregion

        #region 结算协议、验收、财务结算
        /// <summary>
        /// 结算协议: the project's builder, work days, pay rate, start and planned end, dispatch, with the builder,
        /// work days and pay that the budget advised (158's CIV_GCGL_METERPRO_FEE).
        /// </summary>
        public SettlementProtocol GetSettlementFields(string projectID, out string statusCode, out string errMsg)
        {
            // Project resolves the ID and sets status and message when it fails, and the null is
            // passed on.
            DataRow r = Project(projectID, out statusCode, out errMsg);
            if (r == null)
                return null;
            // Only the first live fee row is read. A missing row or a failed query leaves the
            // advised pay, days and builder at 0, 0 and empty.
            DataTable fee = Query("select 建议付施工单位款, 建议工期, 建议施工队 from CIV_GCGL_METERPRO_FEE where EXIST = 1 and PROJECTID = " + N("project"), P("project", Int(r, "PROJECTID")));
            DataRow f = fee == null || fee.Rows.Count == 0 ? null : fee.Rows[0];
            // payRate is narrowed from the column's double to float.
            return new SettlementProtocol
            {
                projectID = Int(r, "PROJECTID"), projectName = Text(r, "PROJECTNAME"), caseNo = Text(r, "CASENO"), buider = Text(r, "BUILDER"), planWorkDay = Int(r, "PLANWORKDAY"),
                payRate = (float)Number(r, "PAYRATE"), startTime = Time(r, "STARTTIME"), planEndTime = Time(r, "PLANENDTIME"), dispacthTime = Time(r, "DISPATCHTIME"),
                dispacthUser = Text(r, "DISPATCHUSER"), dispacthUserID = Int(r, "DISPATCHUSERID"), projectAddress = Text(r, "PROJECTADDR"),
                advicePayBuliderFee = f == null ? 0 : Number(f, "建议付施工单位款"), adviceDataNum = f == null ? 0 : Int(f, "建议工期"), adviceBuider = f == null ? "" : Text(f, "建议施工队")
            };
        }

        public int UpdateSettlementProtocol(SettlementProtocol sePro, out string statusCode, out string errMsg)
        {
            if (sePro == null || sePro.projectID <= 0)
                return Fail(-1, "3001", "EX13001:不明确的工程", out statusCode, out errMsg);
            // All eight fields are written together, so a null field in sePro stores null, and
            // dispatch, start and end text that does not parse is stored as null too.
            int count = Execute("update CIV_GCGL_PROJECT_MAIN set BUILDER = " + N("builder") + ", PLANWORKDAY = " + N("days") + ", PAYRATE = " + N("rate") + ", STARTTIME = " + N("start")
                + ", PLANENDTIME = " + N("end") + ", DISPATCHTIME = " + N("dispatch") + ", DISPATCHUSER = " + N("user") + ", DISPATCHUSERID = " + N("userid")
                + " where EXIST = 1 and PROJECTID = " + N("project"), out errMsg,
                P("builder", sePro.buider), P("days", sePro.planWorkDay), P("rate", (double)sePro.payRate), P("start", Date(sePro.startTime)), P("end", Date(sePro.planEndTime)),
                P("dispatch", Date(sePro.dispacthTime)), P("user", sePro.dispacthUser), P("userid", sePro.dispacthUserID), P("project", sePro.projectID));
            if (count < 0)
                return Fail(-1, "1003", "EX21003:保存结算协议失败", out statusCode, out errMsg);
            // Same three outcomes as UpdateContructInfo: -1 on a failed write, 0 with 3001 when no
            // live project matched, otherwise the count.
            return count == 0 ? Fail(0, "3001", "EX13001:不明确的工程", out statusCode, out errMsg) : Done(count, out statusCode, out errMsg);
        }

        /// <summary>终勘验收 (the acceptance's result and dates).</summary>
        private static readonly string[] Acceptance = { "isEnsure", "shiGongDui", "realJunGongDate", "anZhuangZaoJia", "tuJianZaoJia", "jieSuanDate", "jieSuanDanNo",
            "projectYanShouYuan", "yanShouResult", "buHeGeReason", "ifDoByChart", "ifShiYa", "ifWashed", "yanShouDate", "JungongRemark", "userID" };

        /// <summary>施工队回访 (what the builder is paid and kept back).</summary>
        private static readonly string[] TeamSettle = { "constructionTeamCallCost", "realProjectMaterialMoney", "realProjectMeterMoney", "managementFee", "waterDamageFee",
            "waterDamageDanJia", "waterDamageZongJia", "qiTaKouKuan", "JieSuanJinE", "realPayMoney", "otherFee", "otherFeeRemark" };

        /// <summary>工程收入情况 (what the project costs and brings in).</summary>
        private static readonly string[] Revenue = { "predictProjectCost", "gainCustomerMoney", "projectRealTotalCost", "payedTotalMoney", "yingShouSituation" };

        /// <summary>财务结算 (its code, date, who settled it and the amount in the columns 158's settlement jobs name).</summary>
        private static readonly string[] Financial = { "settlementAmount", "settlementCode", "operateMan", "operateTime", "settlementTime", "remark", "sumFee", "JiesuanRemark", "userID" };

        /// <summary>
        /// Maps the financial form's property names to the Chinese column names, ignoring case; any
        /// name not listed is its own column. Column serves every table SaveForm and LoadForm
        /// touch, so these names are mapped in the acceptance table as well.
        /// </summary>
        private static readonly Dictionary<string, string> FinancialColumns = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase)
        {
            { "settlementCode", "结算单编号" }, { "settlementTime", "结算日期" }, { "operateMan", "结算人" }, { "settlementAmount", "结算金额" }
        };

        /// <summary>
        /// Example: operateMan becomes 结算人, while remark stays remark.
        /// </summary>
        private static string Column(string field)
        {
            string column;
            return FinancialColumns.TryGetValue(field, out column) ? column : field;
        }

        /// <summary>The named fields of the form saved in the project's row of the table (made the first time), each field in its column.</summary>
        private static int SaveForm(string table, int projectID, object form, string[] fields, out string statusCode, out string errMsg)
        {
            // Each field must be a public property of the form's type; otherwise GetProperty
            // returns null and building the parameters throws.
            if (form == null || projectID <= 0)
                return Fail(-1, "3001", "EX13001:不明确的工程", out statusCode, out errMsg);
            // Parameters are named after the fields, not the columns, and the factory makes a
            // fresh set for the update and again for the insert.
            Func<DbParameter[]> ps = () => fields.Select(f => P(f, form.GetType().GetProperty(f).GetValue(form, null))).Concat(new[] { P("project", projectID) }).ToArray();
            int count = Execute("update " + table + " set " + string.Join(",", fields.Select(f => Column(f) + "=" + N(f))) + " where EXIST = 1 and PROJECTID = " + N("project"), out errMsg, ps());
            // The update changes only this form's fields, so the acceptance, team settlement and
            // revenue saves can share one row without overwriting each other. Only a count of
            // exactly 0 inserts the project's live row.
            if (count == 0)
                count = Execute("insert into " + table + " (" + string.Join(",", fields.Select(Column)) + ", PROJECTID, EXIST) values (" + string.Join(",", fields.Select(N)) + "," + N("project") + ", 1)", out errMsg, ps());
            return count < 0 ? Fail(-1, "1003", "EX21003:保存失败:" + errMsg, out statusCode, out errMsg) : Done(count, out statusCode, out errMsg);
        }

        /// <summary>The form's properties set from the project's row of the table, by their names.</summary>
        private static void LoadForm(string table, int projectID, object form)
        {
            // A missing row or a failed query leaves the form exactly as the caller built it.
            DataTable dt = Query("select * from " + table + " where EXIST = 1 and PROJECTID = " + N("project"), P("project", projectID));
            if (dt == null || dt.Rows.Count == 0)
                return;
            DataRow r = dt.Rows[0];
            foreach (PropertyInfo p in form.GetType().GetProperties())
            {
                // Columns are found by name, ignoring case, through Column, so the Chinese-named
                // financial columns reach their English-named properties.
                DataColumn c = dt.Columns.Cast<DataColumn>().FirstOrDefault(x => x.ColumnName.Equals(Column(p.Name), StringComparison.OrdinalIgnoreCase));
                // Properties with no column, columns holding null, and read-only properties are
                // skipped, keeping whatever value the form already had.
                if (c == null || r[c] is DBNull || !p.CanWrite)
                    continue;
                // Strings are read through Text; other types go through Convert.ChangeType, which
                // throws when a value cannot become the property's type, for example text that is
                // not a number into an int.
                p.SetValue(form, p.PropertyType == typeof(string) ? Text(r, c.ColumnName) : Convert.ChangeType(r[c], p.PropertyType), null);
            }
        }

        /// <summary>
        /// The three acceptance saves write different field sets into the same FINALACCEPTANCE row.
        /// A null form is passed as project 0 and refused with 3001.
        /// </summary>
        public int UpdateFinalAcceptanceInfo(FinalAcceptance fac, out string statusCode, out string errMsg)
        {
            return SaveForm("CIV_GCGL_METERPRO_FINALACCEPTANCE", fac == null ? 0 : fac.projectID, fac, Acceptance, out statusCode, out errMsg);
        }

        public int UpdateConstructionTeamSettle(FinalAcceptance fac, out string statusCode, out string errMsg)
        {
            return SaveForm("CIV_GCGL_METERPRO_FINALACCEPTANCE", fac == null ? 0 : fac.projectID, fac, TeamSettle, out statusCode, out errMsg);
        }

        public int UpdateProjectRevnueSituation(FinalAcceptance fac, out string statusCode, out string errMsg)
        {
            return SaveForm("CIV_GCGL_METERPRO_FINALACCEPTANCE", fac == null ? 0 : fac.projectID, fac, Revenue, out statusCode, out errMsg);
        }

        /// <summary>The project's acceptance with its settlement protocol's builder, dispatch, work days and pay rate.</summary>
        public FinalAcceptance GetFinalAcceptanceInfo(string projectID, out string statusCode, out string errMsg)
        {
            // The protocol fields are filled in from the project first. LoadForm then overwrites
            // any of them that also has a non-null column in the acceptance row.
            SettlementProtocol protocol = GetSettlementFields(projectID, out statusCode, out errMsg);
            if (protocol == null)
                return null;
            FinalAcceptance fac = new FinalAcceptance
            {
                projectID = protocol.projectID, projectName = protocol.projectName, diapatchTime = protocol.dispacthTime, buider = protocol.buider,
                planWorkDay = protocol.planWorkDay, payRate = protocol.payRate
            };
            // Uses the protocol's resolved project ID, so the lookup matches the project that
            // GetSettlementFields found.
            LoadForm("CIV_GCGL_METERPRO_FINALACCEPTANCE", protocol.projectID, fac);
            return fac;
        }

        public int UpdateFinancialSettle(FinancialSettle fse, out string statusCode, out string errMsg)
        {
            return SaveForm("CIV_GCGL_METERPRO_FINANCIAL", fse == null ? 0 : fse.projectID, fse, Financial, out statusCode, out errMsg);
        }

        /// <summary>The project's financial settlement with its acceptance (as GetFinalAcceptanceInfo gives it).</summary>
        public FinancialSettle GetFinancialSettleInfo(string projectID, out string statusCode, out string errMsg)
        {
            // The acceptance is built first, so a project that cannot be resolved gives null along
            // with that call's status.
            FinalAcceptance fac = GetFinalAcceptanceInfo(projectID, out statusCode, out errMsg);
            if (fac == null)
                return null;
            FinancialSettle fse = new FinancialSettle();
            // Copies every property the two types share by name and exact type. LoadForm then
            // overwrites them with the financial row's non-null columns.
            foreach (PropertyInfo p in typeof(FinalAcceptance).GetProperties())
            {
                PropertyInfo q = typeof(FinancialSettle).GetProperty(p.Name);
                if (q != null && q.PropertyType == p.PropertyType && q.CanWrite)
                    q.SetValue(fse, p.GetValue(fac, null), null);
            }
            LoadForm("CIV_GCGL_METERPRO_FINANCIAL", fac.projectID, fse);
            return fse;
        }
        #endregion

        #region 施工情况
        /// <summary>施工完成度: the states the mobile client reported for the project (CIV_GCGL_PROJECT_STATE_INFO), the latest first.</summary>
        public List<ConstructionStateModel> GetConstructionState(string projectID, out string statusCode, out string errMsg)
        {
            // ID desc orders reports that share a REPORTTIME. Unlike the other tables here, this
            // one is read without an EXIST filter.
            DataTable dt = Query("select * from CIV_GCGL_PROJECT_STATE_INFO where PROJECTID = " + N("project") + " order by REPORTTIME desc, ID desc", out errMsg, P("project", projectID));
            if (dt == null)
                return Fail<List<ConstructionStateModel>>(null, "1004", "EX21004:获取施工情况失败", out statusCode, out errMsg);
            return Done(dt.AsEnumerable().Select(r => new ConstructionStateModel
            {
                ID = Text(r, "ID"), ProjectID = Text(r, "PROJECTID"), State = Text(r, "STATE"), ReporterID = Text(r, "REPORTERID"), Reporter = Text(r, "REPORTER"),
                Position = Text(r, "POSITION"), Photos = Text(r, "PHOTO"), Remark = Text(r, "REMARK"), ReportTime = Text(r, "REPORTTIME")
            }).ToList(), out statusCode, out errMsg);
        }

        /// <summary>施工完成情况 (表后检查): the supervisors' reports of the project (CIV_GCGL_PROJECT_EVENT_INFO), the latest first.</summary>
        public List<ConstuctionSurpvisionModel> GetConstructionSupervision(string projectID, out string statusCode, out string errMsg)
        {
            // Same ordering as the construction states, newest first with ID breaking ties, and
            // likewise with no EXIST filter.
            DataTable dt = Query("select * from CIV_GCGL_PROJECT_EVENT_INFO where PROJECTID = " + N("project") + " order by REPORTTIME desc, ID desc", out errMsg, P("project", projectID));
            if (dt == null)
                return Fail<List<ConstuctionSurpvisionModel>>(null, "1004", "EX21004:获取表后检查失败", out statusCode, out errMsg);
            return Done(dt.AsEnumerable().Select(r => new ConstuctionSurpvisionModel
            {
                ID = Text(r, "ID"), ProjectID = Text(r, "PROJECTID"), Type = Text(r, "TYPE"), SubType = Text(r, "SUBTYPE"), Money = Text(r, "MONEY"), Reporter = Text(r, "REPORTER"),
                ReportTime = Text(r, "REPORTTIME"), Position = Text(r, "POSITION"), Photo = Text(r, "PHOTO"), Detail = Text(r, "DETAIL"), Remark = Text(r, "REMARK")
            }).ToList(), out statusCode, out errMsg);
        }
        #endregion
    }
}
