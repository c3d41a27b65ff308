/*
 * Serves the patrol-management REST operations. Most operations create a new operation object for
 * each call, pass on the converted arguments and wrap the list, count and status they return using
 * the helpers Say, Result, Paged and Done. The remaining operations query and update the patrol
 * tables themselves through DatabaseHelper.Instance. Every value they pass to the database goes in
 * as a DbParam, except the area type, which is parsed to an int first. Id strings are checked with
 * IsIdList before use, and id lists are bound one parameter per id through Placeholders. No state
 * is kept between calls.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Data;
using System.IO;
using System.Linq;
using System.Text;
using System.Web;
using CityServer.Lawer;
using MelveTec.WorkFlowDotNet.Utility;
using Robot;

namespace MapgisCity_BRITENIX_Patrol
{
    /// <summary>
    /// The service of IPatrolManageREST (PatrolManage_REST.svc.cs holds the contract alone; no file holds its class).
    /// Written from the contract and the operations' classes: each operation hands on to the member of
    /// PatrolManageOper, PatrolManOper or PatrolPlanOper of its name; the result's status is the member's
    /// (an empty code, as PatrolPlanOper leaves it on success, is "0000"). The operations that no class
    /// holds (the plan types as a tree, the patrol areas, the patrol men and their departments, a plan
    /// and its equipment, a patrol man's trace) read and write the tables those classes and 260's patrol
    /// plug-in name: PATROL_PLANTYPE, PATROL_PLANAREA, PATROL_PLANPATH, PATROL_EQUIPS, PATROL_PLANTBL,
    /// PATROL_PLANFLOW, PATROL_TASKUNIT, PATROL_FBRESULTS, PATROLMAN, PATROL_PHONE, PATROLHISTORY, WORKTIMESET.
    /// </summary>
    public class PatrolManage_REST : IPatrolManageREST
    {
        /// <summary>
        /// Picks the status code. A code from the caller always wins. An empty code counts as
        /// success ("0000") only when the message is also empty; otherwise it becomes "EX31001".
        /// For example, ("", "") gives "0000", ("", "timeout") gives "EX31001", and ("1002", "x")
        /// keeps "1002". A null message is stored as "".
        /// </summary>
        static void Say(Status say, string statusCode, string errMsg)
        {
            say.statusCode = string.IsNullOrEmpty(statusCode) ? (string.IsNullOrEmpty(errMsg) ? "0000" : "EX31001") : statusCode;
            say.errMsg = errMsg ?? "";
        }

        /// <summary>
        /// A null list becomes an empty list, so getMe is never null in an answer, even when an
        /// operation fails and returns nothing.
        /// </summary>
        static Results<T> Result<T>(List<T> list, string statusCode, string errMsg)
        {
            Results<T> rst = new Results<T>();
            Say(rst.say, statusCode, errMsg);
            rst.getMe = list ?? new List<T>();
            return rst;
        }

        /// <summary>
        /// The page number sent back is the caller's own pageIndex string parsed again, not the
        /// number the operation actually used. The total is taken from the operation as it is.
        /// </summary>
        static Results<T> Paged<T>(List<T> list, int total, string pageIndex, string statusCode, string errMsg)
        {
            Results<T> rst = Result(list, statusCode, errMsg);
            int index;
            // If the string does not parse (null, blank or text), TryParse leaves index at 0, so
            // such a request reports page 0.
            int.TryParse(pageIndex, out index);
            rst.currentPageIndex = index;
            rst.totalRcdNum = total;
            return rst;
        }

        /// <summary>
        /// Turns null, blank, non-numeric or overflowing text into 0. For example, "12a" and
        /// "99999999999" both give 0. Callers pass this 0 on as a page size or an id, which matches
        /// no row.
        /// </summary>
        static int ToInt(string value)
        {
            int i;
            int.TryParse(value, out i);
            return i;
        }

        /// <summary>Digits alone, or digits and commas: ids put into the SQL.</summary>
        static bool IsIdList(string value)
        {
            // Needs at least one digit, so "," and ",," are rejected but "1,,2" and ",5" pass. A
            // minus sign, space or letter fails the test. Callers that want a single id also
            // reject any comma.
            return !string.IsNullOrWhiteSpace(value) && value.All(c => char.IsDigit(c) || c == ',') && value.Any(char.IsDigit);
        }

        /// <summary>The ids of a list (digits by commas) as parameters: their names in the SQL.</summary>
        static string Placeholders(string ids, List<DbParam> ps)
        {
            // Each non-empty entry becomes a parameter named "id" plus the list's count before it
            // is added, so the numbering carries on after any parameters already in ps. For
            // example, "3,,7" with an empty ps gives "@id0,@id1" bound to 3 and 7. The Select is
            // lazy and string.Join runs it exactly once, so each parameter is added once.
            return string.Join(",", ids.Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries).Select(id =>
            {
                ps.Add(DbParam.New("id" + ps.Count, ToInt(id)));
                // The count is read after the Add, so subtracting 1 gives the name of the
                // parameter just added.
                return "@id" + (ps.Count - 1);
            }));
        }

        /// <summary>
        /// Builds a bare Status from an operation's code and message, applying the same empty-code
        /// rule as Say.
        /// </summary>
        static Status Done(int rows, string statusCode, string errMsg)
        {
            Status say = new Status();
            Say(say, statusCode, errMsg);
            return say;
        }

        #region 巡查工具

        /// <summary>
        /// Page size and page index go through ToInt, so a missing or bad value reaches the
        /// operation as 0.
        /// </summary>
        public Results<PlanTypeItem> GetPlanListWithPaging(string planType, string pageSize, string pageIndex, string sortFields, string direction)
        {
            int total;
            string code, msg;
            var list = new PatrolManageOper().GetPlanListWithPaging(planType, ToInt(pageSize), ToInt(pageIndex), sortFields, direction, out total, out code, out msg);
            return Paged(list, total, pageIndex, code, msg);
        }

        public Status UpdatePlanNameByID(string id, string planName)
        {
            // Only a single numeric id is passed on; anything else gets a "1002" status without
            // any database work.
            if (!IsIdList(id) || id.Contains(","))
                return new Status("1002", "巡检计划ID不存在，请检查数据");
            string code, msg;
            int n = new PatrolManageOper().UpdatePlanNameByID(id, planName, out code, out msg);
            return Done(n, code, msg);
        }

        /// <summary>
        /// The operation's int is returned as the answer; an id that fails the check gives 0.
        /// </summary>
        public int DeletePlanType(string id)
        {
            if (!IsIdList(id) || id.Contains(","))
                return 0;
            return new PatrolManageOper().DeletePlanType(id);
        }

        public Status AddPatrolPlanType(string pid, string planName)
        {
            // The parent must be a single id of at least 1, and the name must not be blank;
            // otherwise the request is refused with "1002".
            if (!IsIdList(pid) || pid.Contains(",") || ToInt(pid) < 1 || string.IsNullOrWhiteSpace(planName))
                return new Status("1002", "巡检类型选择错误，请检查数据");
            string code, msg;
            int n = new PatrolManageOper().AddPatrolPlanType(pid, planName, out code, out msg);
            return Done(n, code, msg);
        }

        public Results<FeedbackSetItem> GetFeedbackInfoListWithPaging(string planTypeID, string pageSize, string pageIndex, string sortFields, string direction)
        {
            int total;
            string code, msg;
            // Same paging conversion as GetPlanListWithPaging; the plan type id is passed on
            // unchecked.
            var list = new PatrolManageOper().GetFeedbackInfoListWithPaging(planTypeID, ToInt(pageSize), ToInt(pageIndex), sortFields, direction, out total, out code, out msg);
            return Paged(list, total, pageIndex, code, msg);
        }

        public Results<string> GetGroupInfoList(string planTypeID)
        {
            string code, msg;
            // The group names come back as plain strings; a null list from the operation becomes
            // empty in Result.
            var list = new PatrolManageOper().GetGroupInfoList(planTypeID, out code, out msg);
            return Result(list, code, msg);
        }

        public Status DeleteItemsInGroup(string planTypeID, string groupName)
        {
            string code, msg;
            // The row count from the operation is not reported; the status alone says whether it
            // worked.
            int n = new PatrolManageOper().DeleteItemsInGroup(planTypeID, groupName, out code, out msg);
            return Done(n, code, msg);
        }

        public Status DeleteFeedbackItem(string itemID)
        {
            string code, msg;
            int n = new PatrolManageOper().DeleteFeedbackItem(itemID, out code, out msg);
            return Done(n, code, msg);
        }

        public Status AddFeedbackItem(FeedbackSetItem item)
        {
            // The item must exist, carry exactly one numeric PlanTypeID and have a non-blank
            // description before the operation sees it.
            if (item == null || !IsIdList(item.PlanTypeID) || item.PlanTypeID.Contains(",") || string.IsNullOrWhiteSpace(item.FB_Desc))
                return new Status("1002", "反馈项信息不全");
            string code, msg;
            int n = new PatrolManageOper().AddFeedbackItem(item, out code, out msg);
            return Done(n, code, msg);
        }

        public Status SortFeedbackItem(string content)
        {
            string code, msg;
            // The sort content is passed on exactly as received.
            int n = new PatrolManageOper().SortFeedbackItem(content, out code, out msg);
            return Done(n, code, msg);
        }

        #endregion

        #region 巡检计划

        public Results<TreeNodeSerializable> GetPatrolersTree(string userID, string selectDefault, string planIds)
        {
            string code, msg;
            try
            {
                // Passes userID, selectDefault and planIds on as given; only an exception is
                // turned into "EX31002" here.
                var list = new PatrolPlanOper().GetPatrolerTreeInfo(userID, selectDefault, planIds, out code, out msg);
                return Result(list, code, msg);
            }
            catch (Exception ex)
            {
                // The tree is the undertakers of the flow 巡检计划: without that flow the engine throws.
                return Result<TreeNodeSerializable>(null, "EX31002", "获取巡检人员树失败:" + ex.Message);
            }
        }

        public Results<PatrolPlanItem> GetAllPatrolPlan(string planName, string planType, string planClass, string patrolArea, string startCreateTime, string endCreateTime, string pageIndex, string pageSize, string sortFields, string direction)
        {
            int total;
            string code, msg;
            // Page index and page size stay strings for this operation, unlike the
            // PatrolManageOper calls, which take ints from ToInt.
            var list = new PatrolPlanOper().GetPatrolPlanWithPage(planName, planType, planClass, patrolArea, startCreateTime, endCreateTime, pageIndex, pageSize, sortFields, direction, out total, out code, out msg);
            return Paged(list, total, pageIndex, code, msg);
        }

        public Results<SelectOption> GetSelectOPtions(string name, string parentID, string areaTypeID)
        {
            string code, msg;
            // The options are the operation's query items for the given name, parent and area
            // type.
            var list = new PatrolPlanOper().GetPatrolPlanQueryItems(name, parentID, areaTypeID, out code, out msg);
            return Result(list, code, msg);
        }

        public Results<int> DelPatrolPlan(string ids)
        {
            string code, msg;
            // The ids are passed on unchecked; the list holds whatever counts the operation
            // returns.
            var list = new PatrolPlanOper().DeletePatrolPlan(ids, out code, out msg);
            return Result(list, code, msg);
        }

        public Results<int> UpdatePatrolPlanName(PatrolPlanItem ppi)
        {
            string code, msg;
            // The item is passed on as received, even when it is null.
            var list = new PatrolPlanOper().UpdatePatrolPlanName(ppi, out code, out msg);
            return Result(list, code, msg);
        }

        #endregion

        #region 巡检任务

        public Results<string> CreatePatrolPlanTask(TaskParams tp)
        {
            // Without task parameters the request fails with "EX31001" and an empty list, without
            // calling the operation.
            if (tp == null)
                return Result<string>(null, "EX31001", "错误的任务信息");
            string code, msg;
            var list = new PatrolPlanOper().createPatrolTasks(tp, out code, out msg);
            // createPatrolTasks answers its failure in its list alone (错误的登录信息).
            if (string.IsNullOrEmpty(code) && list.Count == 1 && !string.IsNullOrEmpty(list[0]))
                return Result(list, "EX31001", list[0]);
            // In every other case, such as several entries or an empty single entry, the
            // operation's own code and message apply, and an empty pair becomes "0000".
            return Result(list, code, msg);
        }

        public Results<TaskUnit> GetPatrolTaskPreview(TaskParams tp)
        {
            if (tp == null)
                return Result<TaskUnit>(null, "EX31001", "错误的任务信息");
            string code, msg;
            // The preview builds the task units that CreatePatrolPlanTask would make from the same
            // parameters, without saving them.
            var list = new PatrolPlanOper().GetPatrolTaskPreviewInfo(tp, out code, out msg);
            return Result(list, code, msg);
        }

        public Results<PatrolTask> GetAllPatrolTask(string planClass, string depart, string patroler, string feedBack, string startCreateTime, string endCreateTime, string pageIndex, string pageSize, string sortFields, string direction)
        {
            int total;
            string code, msg;
            // Same filters as ExportTaskUnitsInfo, plus paging and sorting.
            var list = new PatrolPlanOper().GetPatrolTasks(planClass, depart, patroler, feedBack, startCreateTime, endCreateTime, pageIndex, pageSize, sortFields, direction, out total, out code, out msg);
            return Paged(list, total, pageIndex, code, msg);
        }

        public Results<string> ExportTaskUnitsInfo(string planClass, string depart, string patroler, string feedBack, string startCreateTime, string endCreateTime)
        {
            string code, msg;
            string path = new PatrolPlanOper().ExportPatrolTasks(planClass, depart, patroler, feedBack, startCreateTime, endCreateTime, out code, out msg);
            // An empty path becomes an empty getMe; a path that is present is the only entry.
            return Result(string.IsNullOrEmpty(path) ? null : new List<string> { path }, code, msg);
        }

        public Results<int> DeletePatrolTasks(string flowID)
        {
            string code, msg;
            int n = new PatrolPlanOper().DeletePatrolTasks(flowID, out code, out msg);
            // The deleted count is wrapped as the single element of the list.
            return Result(new List<int> { n }, code, msg);
        }

        public Results<TaskInfo> GetPlanTaskInfos(string userID, string planFlowID, string parentType)
        {
            // The plan flow id must be one numeric id. A null userID is passed on as "".
            if (!IsIdList(planFlowID) || planFlowID.Contains(","))
                return Result<TaskInfo>(null, "EX31001", "错误的计划流水号");
            string code, msg;
            var list = new PatrolPlanOper().GetPlanTaskUnits(userID ?? "", planFlowID, parentType, out code, out msg);
            return Result(list, code, msg);
        }

        public Results<TaskInfo> GetPlanTaskInfos2(string startTime, string endTime, string department, string patrolMan, string planTypeID, string pageIndex, string pageSize, string sortFields, string direction)
        {
            int total;
            string code, msg;
            // Page index and page size stay strings here, as in GetAllPatrolTask.
            var list = new PatrolPlanOper().GetPlanTaskUnits2(startTime, endTime, department, patrolMan, planTypeID, pageIndex, pageSize, sortFields, direction, out total, out code, out msg);
            return Paged(list, total, pageIndex, code, msg);
        }

        public Results<string> ExportPlanTaskInfos2(string startTime, string endTime, string department, string patrolMan, string planTypeID)
        {
            string path = new PatrolPlanOper().ExportPlanTaskUnits2(startTime, endTime, department, patrolMan, planTypeID);
            // This export returns no code or message, so an empty path is the only sign of
            // failure. On success the empty code and message become "0000" in Say.
            return string.IsNullOrEmpty(path) ? Result<string>(null, "EX31002", "导出巡检任务失败") : Result(new List<string> { path }, "", "");
        }

        public Results<string> GetTaskUnitFeedBackInfo(string planTypeID, string taskID, string pageIndex, string pageSize)
        {
            // Both ids may be comma lists, because only IsIdList is applied here, with no
            // single-id check.
            if (!IsIdList(planTypeID) || !IsIdList(taskID))
                return Result<string>(null, "EX31001", "错误的查询信息");
            int total;
            string code, msg;
            // Blank paging falls back to page 1 with a size of 10 for the query. Paged still
            // echoes the original pageIndex, so a blank index is reported as page 0.
            string table = new PatrolPlanOper().GetTaskUnitFeedBackDetail(planTypeID, taskID, string.IsNullOrWhiteSpace(pageIndex) ? "1" : pageIndex, string.IsNullOrWhiteSpace(pageSize) ? "10" : pageSize, out total, out code, out msg);
            // The feedback detail comes as one string and is sent back as the only entry.
            return Paged(new List<string> { table }, total, pageIndex, code, msg);
        }

        public Results<int> DeleteTaskUnit(string taskID)
        {
            string code, msg;
            int n = new PatrolPlanOper().DeleteTaskUnitOne(taskID, out code, out msg);
            // The count of deleted units is the only element of the list.
            return Result(new List<int> { n }, code, msg);
        }

        public Results<string> GetFeedBackPicture(string fbID)
        {
            string code, msg;
            // The list holds the picture paths the operation finds for the feedback id.
            var list = new PatrolPlanOper().GetPicturePath(fbID, out code, out msg);
            return Result(list, code, msg);
        }

        /// <summary>The plan kinds (PID 0) with their plan types below them, as 260's plug-in lists them.</summary>
        public PlanTypeResult GetPlanType()
        {
            // Only rows whose EXIST is null or 1 are read, ordered by ID, so kinds and their types
            // keep ID order.
            PlanTypeResult result = new PlanTypeResult();
            string err;
            DataTable dt = DatabaseHelper.Instance.ExecuteDataTable("select ID, PID, PLANTYPE, LAYERFILTER from PATROL_PLANTYPE where EXIST is null or EXIST = 1 order by ID", out err);
            // A missing table or a database error leaves isSuccess false, with the error text
            // appended.
            if (dt == null || !string.IsNullOrEmpty(err))
            {
                result.errMsg = "获取巡检类型失败:" + err;
                return result;
            }
            // A null PID becomes -1 in the node. Such a row is never a kind, because DBNull prints
            // as "", not "0".
            Func<DataRow, Plantypebase> node = r => new Plantypebase
            {
                ID = Convert.ToInt32(r["ID"]),
                PID = r["PID"] == DBNull.Value ? -1 : Convert.ToInt32(r["PID"]),
                PLANTYPE = r["PLANTYPE"].ToString(),
                LAYERFILTER = r["LAYERFILTER"].ToString()
            };
            // Kinds are matched by the printed PID being "0", so the comparison is made on text,
            // not on numbers.
            foreach (DataRow row in dt.Rows.Cast<DataRow>().Where(r => r["PID"].ToString() == "0"))
            {
                Plantypebase kind = node(row);
                // Only one level below a kind is attached. For example, rows with ID,PID of 1,0 /
                // 2,0 / 5,1 / 6,1 / 9,5 give kinds 1 and 2, with 5 and 6 under kind 1. Row 9
                // appears nowhere in the answer.
                kind.Childnode = dt.Rows.Cast<DataRow>().Where(r => r["PID"].ToString() == kind.ID.ToString()).Select(node).ToList();
                result.typeList.Add(kind);
            }
            result.isSuccess = true;
            return result;
        }

        /// <summary>A plan type's name and layer filter (260's UpdatePlanType); the answer is the types as they then are.</summary>
        public PlanTypeResult UpdatePlanType(string ID, string planType, string layers)
        {
            PlanTypeResult result = new PlanTypeResult();
            // The id must be a single number and the new name non-blank; otherwise the answer is
            // "type does not exist".
            if (!IsIdList(ID) || ID.Contains(",") || string.IsNullOrWhiteSpace(planType))
            {
                result.errMsg = "此类型不存在，请更换！";
                return result;
            }
            string err;
            // A null scalar, for example on a query error, counts as 0, so the type is treated as
            // missing.
            object found = DatabaseHelper.Instance.ExecuteScalar("select count(*) from PATROL_PLANTYPE where ID = @id", out err, DbParam.New("id", ToInt(ID)));
            if (Convert.ToInt32(found ?? 0) == 0)
            {
                result.errMsg = "此类型不存在，请更换！";
                return result;
            }
            DatabaseHelper.Instance.ExecuteNonQuery("update PATROL_PLANTYPE set PLANTYPE = @planType, LAYERFILTER = @layers where ID = @id", out err, DbParam.New("id", ToInt(ID)),
                DbParam.New("planType", planType), DbParam.New("layers", (layers ?? "").Replace("<", "&lt;").Replace(">", "&gt;")));
            if (!string.IsNullOrEmpty(err))
            {
                result.errMsg = err;
                return result;
            }
            // On success the answer is the full tree read again, so it carries GetPlanType's own
            // success flag or error.
            return GetPlanType();
        }

        /// <summary>The patrol men (PATROLMAN) of the ids given, or all: their name, department, phone, whether on line (STATE 0 is not).</summary>
        public PatrolAreaOperResult GetPatrolerInfo(string IDList)
        {
            PatrolAreaOperResult result = new PatrolAreaOperResult();
            // A blank IDList means all patrol men; a non-blank one must pass IsIdList.
            if (!string.IsNullOrWhiteSpace(IDList) && !IsIdList(IDList))
            {
                result.errMsg = "人员编号不正确";
                return result;
            }
            List<DbParam> ps = new List<DbParam>();
            // A man is listed only if he has a phone row, a user row and a role in a group of kind
            // 1. A man in several such groups appears once per group.
            string sql = @"select t1.USERID, t1.STATE, t2.PHONE_NUMBER, t3.名称, t5.名称 as partment
                           from PATROLMAN t1, PATROL_PHONE t2, FLOW_USERS t3, FLOW_USER_ROLE t4, FLOW_GROUPS t5
                           where t1.USERID = t3.用户ID and t1.PHONE_ID = t2.PHONE_ID and t3.用户ID = t4.用户ID and t4.机构ID = t5.机构ID
                           and t5.类型 = 1 and (t1.EXIST = 1 or t1.EXIST is null)";
            if (!string.IsNullOrWhiteSpace(IDList))
                sql += " and t1.USERID in (" + Placeholders(IDList, ps) + ")";
            // Rows are sorted by STATE descending, then by name.
            sql += " order by t1.STATE desc, t3.名称";
            string err;
            DataTable dt = DatabaseHelper.Instance.ExecuteDataTable(sql, out err, ps.ToArray());
            if (dt == null || !string.IsNullOrEmpty(err))
            {
                result.errMsg = "查询巡线员信息失败！" + err;
                return result;
            }
            foreach (DataRow r in dt.Rows)
            {
                PatrolerInfobase man = new PatrolerInfobase();
                man.USERID = r["USERID"].ToString();
                man.name = r["名称"].ToString();
                man.partment = r["partment"].ToString();
                // Only a STATE that prints as "0" counts as offline; any other value, including
                // null, which prints as "", counts as online.
                man.IsOline = r["STATE"].ToString() == "0" ? "不在线" : "在线";
                man.PHONE_NUMBER = r["PHONE_NUMBER"].ToString();
                result.Patrolerbase.Add(man);
            }
            // An empty result is also reported as a failure with the query-failed message, even
            // when the query itself raised no error.
            result.isSuccess = dt.Rows.Count > 0;
            if (!result.isSuccess)
                result.errMsg = "查询巡线员信息失败！";
            return result;
        }

        /// <summary>The departments (FLOW_GROUPS of kind 1) that have patrol men, each with its men.</summary>
        public PatrolMenResult GetPatrolMenInfo()
        {
            PatrolMenResult result = new PatrolMenResult();
            string err;
            // distinct keeps one row per department and user, even when a man holds several roles
            // in the same group.
            DataTable dt = DatabaseHelper.Instance.ExecuteDataTable(@"select distinct t5.机构ID, t5.名称 as partment, t5.编码, t3.用户ID, t3.名称
                from PATROLMAN t1, FLOW_USERS t3, FLOW_USER_ROLE t4, FLOW_GROUPS t5
                where t1.USERID = t3.用户ID and t3.用户ID = t4.用户ID and t4.机构ID = t5.机构ID and t5.类型 = 1 and (t1.EXIST = 1 or t1.EXIST is null)
                order by t5.机构ID, t3.用户ID", out err);
            if (dt == null || !string.IsNullOrEmpty(err))
            {
                result.errMsg = "查询巡检人员失败:" + err;
                return result;
            }
            // GroupBy keeps the order in which groups first appear, so departments follow the SQL
            // order by group ID, and users within a department follow user ID.
            foreach (var dep in dt.Rows.Cast<DataRow>().GroupBy(r => r["机构ID"].ToString()))
            {
                DataRow first = dep.First();
                // The department's name and code come from its first row; all rows of a group
                // carry the same values.
                DepartmentNode node = new DepartmentNode(first["partment"].ToString(), first["编码"].ToString());
                node.userList = dep.Select(r => new UserNode(r["用户ID"].ToString(), r["名称"].ToString())).ToList();
                result.depList.Add(node);
            }
            result.isSuccess = true;
            return result;
        }

        /// <summary>
        /// Builds an area from a PATROL_PLANAREA row: two constructor arguments are always "", and
        /// the fill settings are copied as text.
        /// </summary>
        static PatrolAreaInfo Area(DataRow r)
        {
            PatrolAreaInfo area = new PatrolAreaInfo(r["ID"].ToString(), r["AREANAME"].ToString(), r["AREARANGE"].ToString(),
                r["PATROLMANID"].ToString(), r["PARENTID"].ToString(), "", "", r["AREATYPE"].ToString());
            area.FillColor = r["FILLCOLOR"].ToString();
            area.FillAlpha = r["FILLALPHA"].ToString();
            // The area's extent, from its ring's points (x,y pairs, by commas or spaces, rings by ';' or '|').
            double[] numbers = (area.AreaRings ?? "").Split(new[] { ',', ' ', ';', '|', '*' }, StringSplitOptions.RemoveEmptyEntries)
                .Select(s => { double d; return double.TryParse(s, out d) ? d : double.NaN; }).Where(d => !double.IsNaN(d)).ToArray();
            // Tokens that are not numbers are dropped before pairing. The remaining values are
            // read as alternating x and y; with fewer than two values the extent stays at its
            // defaults.
            if (numbers.Length >= 2)
            {
                var xs = numbers.Where((d, i) => i % 2 == 0).ToArray();
                var ys = numbers.Where((d, i) => i % 2 == 1).ToArray();
                // For example, the rings "1,2;3,4" give numbers 1,2,3,4, so xs are 1,3 and ys are
                // 2,4. The result is Xmin 1, Xmax 3, Ymin 2 and Ymax 4.
                area.Xmin = xs.Min(); area.Xmax = xs.Max(); area.Ymin = ys.Min(); area.Ymax = ys.Max();
            }
            return area;
        }

        /// <summary>The areas in use (ISEXIT 1): of a kind (AreaType; -1 all but the equipment areas, kind 2), or those of the ids given.</summary>
        public PatrolAreaOperResult GetPatrolAreaList(string AreaType, string AreaID)
        {
            PatrolAreaOperResult result = new PatrolAreaOperResult();
            List<DbParam> ps = new List<DbParam>();
            // Only areas in use (ISEXIT 1) are listed.
            string sql = "select * from PATROL_PLANAREA where ISEXIT = 1";
            if (!string.IsNullOrWhiteSpace(AreaType))
            {
                int type;
                // The type is parsed as an int before it is joined into the SQL, so only a number
                // ever reaches the query text.
                if (!int.TryParse(AreaType, out type))
                {
                    result.errMsg = "区域类型不正确";
                    return result;
                }
                // A type of -1 selects every kind except 2; any other number selects exactly that
                // kind.
                sql += type == -1 ? " and AREATYPE <> 2" : " and AREATYPE = " + type;
            }
            if (!string.IsNullOrWhiteSpace(AreaID))
            {
                // Several ids may be given, separated by commas.
                if (!IsIdList(AreaID))
                {
                    result.errMsg = "区域编号不正确";
                    return result;
                }
                sql += " and ID in (" + Placeholders(AreaID, ps) + ")";
            }
            string err;
            DataTable dt = DatabaseHelper.Instance.ExecuteDataTable(sql + " order by ID", out err, ps.ToArray());
            if (dt == null || !string.IsNullOrEmpty(err))
            {
                result.errMsg = "查询巡检区域失败:" + err;
                return result;
            }
            // Each row is turned into an area with its extent through Area.
            result.PatrolAreaList = dt.Rows.Cast<DataRow>().Select(Area).ToList();
            result.isSuccess = true;
            return result;
        }

        static NameValueCollection Form(Stream stream)
        {
            // Reads the whole body as UTF-8 and parses it as name=value pairs joined by '&',
            // URL-decoded. Disposing the reader also closes the request stream, so the body can be
            // read only once.
            using (StreamReader reader = new StreamReader(stream, Encoding.UTF8))
                return HttpUtility.ParseQueryString(reader.ReadToEnd());
        }

        static PatrolAreaInfo AreaByID(string id)
        {
            string err;
            // There is no ISEXIT filter, so an area that is out of use is still found; an id that
            // does not parse looks up ID 0.
            DataTable dt = DatabaseHelper.Instance.ExecuteDataTable("select * from PATROL_PLANAREA where ID = @id", out err, DbParam.New("id", ToInt(id)));
            return dt != null && dt.Rows.Count > 0 ? Area(dt.Rows[0]) : null;
        }

        /// <summary>
        /// A new area from a form body (AreaName, AreaRings, AreaType, PatrolmanID, ParentID, FillColor, FillAlpha, the
        /// names of 319's GET form): a name in use by an area in use is refused, as 260's AddPatrolArea does under a parent.
        /// </summary>
        public PatrolAreaOperResult AddPatrolArea(Stream stream)
        {
            PatrolAreaOperResult result = new PatrolAreaOperResult();
            NameValueCollection form = Form(stream);
            // A blank AreaType defaults to "1". Name and rings are required and the type must
            // parse as an int.
            string name = form["AreaName"], rings = form["AreaRings"], type = string.IsNullOrWhiteSpace(form["AreaType"]) ? "1" : form["AreaType"];
            int areaType;
            if (string.IsNullOrWhiteSpace(name) || string.IsNullOrWhiteSpace(rings) || !int.TryParse(type, out areaType))
            {
                result.errMsg = "区域名称、范围或类型不正确";
                return result;
            }
            string err;
            // Only areas in use are checked, so a name used by a deleted area can be used again. A
            // null count counts as 0.
            object count = DatabaseHelper.Instance.ExecuteScalar("select count(*) from PATROL_PLANAREA where ISEXIT = 1 and AREANAME = @name", out err, DbParam.New("name", name));
            if (Convert.ToInt32(count ?? 0) > 0)
            {
                result.errMsg = "已存在同名区域,请更换名称再进行保存";
                return result;
            }
            // Missing optional fields are stored as "", not as null.
            DatabaseHelper.Instance.ExecuteNonQuery(@"insert into PATROL_PLANAREA (AREANAME, AREARANGE, AREATYPE, PATROLMANID, PARENTID, FILLCOLOR, FILLALPHA, ISEXIT)
                values (@name, @rings, @type, @man, @parent, @color, @alpha, 1)", out err,
                DbParam.New("name", name), DbParam.New("rings", rings), DbParam.New("type", areaType), DbParam.New("man", form["PatrolmanID"] ?? ""),
                DbParam.New("parent", form["ParentID"] ?? ""), DbParam.New("color", form["FillColor"] ?? ""), DbParam.New("alpha", form["FillAlpha"] ?? ""));
            if (!string.IsNullOrEmpty(err))
            {
                result.errMsg = err;
                return result;
            }
            // The new row is found as the highest ID with that name, then read back through
            // AreaByID so the answer includes the computed extent.
            object id = DatabaseHelper.Instance.ExecuteScalar("select max(ID) from PATROL_PLANAREA where AREANAME = @name", out err, DbParam.New("name", name));
            result.PatrolAreaInfo = AreaByID(Convert.ToString(id));
            // Success depends on finding the new row, not only on the insert raising no error.
            result.isSuccess = result.PatrolAreaInfo != null;
            return result;
        }

        /// <summary>An area's name, range, patrol man and parent from a form body (AreaID and the names of AddPatrolArea).</summary>
        public PatrolAreaOperResult UpdatePatrolArea(Stream stream)
        {
            PatrolAreaOperResult result = new PatrolAreaOperResult();
            NameValueCollection form = Form(stream);
            string id = form["AreaID"];
            // The area must be one id and must exist, whether in use or not.
            if (!IsIdList(id) || id.Contains(",") || AreaByID(id) == null)
            {
                result.errMsg = "巡检区域不存在";
                return result;
            }
            PatrolAreaInfo old = AreaByID(id);
            string err;
            // The area's own row is excluded, so keeping its current name is not a clash. A name
            // missing from the form is checked as the old one.
            object count = DatabaseHelper.Instance.ExecuteScalar("select count(*) from PATROL_PLANAREA where ISEXIT = 1 and AREANAME = @name and ID <> @id", out err, DbParam.New("id", ToInt(id)),
                DbParam.New("name", form["AreaName"] ?? old.AreaName));
            if (Convert.ToInt32(count ?? 0) > 0)
            {
                result.errMsg = "已存在同名区域,请更换名称再进行保存";
                return result;
            }
            // A field missing from the form keeps its old value, while a field that is present but
            // empty overwrites it with "". AREATYPE and ISEXIT are never changed here.
            DatabaseHelper.Instance.ExecuteNonQuery(@"update PATROL_PLANAREA set AREANAME = @name, AREARANGE = @rings, PATROLMANID = @man, PARENTID = @parent,
                FILLCOLOR = @color, FILLALPHA = @alpha where ID = @id", out err, DbParam.New("id", ToInt(id)),
                DbParam.New("name", form["AreaName"] ?? old.AreaName), DbParam.New("rings", form["AreaRings"] ?? old.AreaRings),
                DbParam.New("man", form["PatrolmanID"] ?? old.PatrolmanID), DbParam.New("parent", form["ParentID"] ?? old.ParentID),
                DbParam.New("color", form["FillColor"] ?? old.FillColor), DbParam.New("alpha", form["FillAlpha"] ?? old.FillAlpha));
            if (!string.IsNullOrEmpty(err))
            {
                result.errMsg = err;
                return result;
            }
            // The answer is the area read again after the update.
            result.PatrolAreaInfo = AreaByID(id);
            result.isSuccess = true;
            return result;
        }

        /// <summary>An area out of use (ISEXIT 0; the row is kept, as 260's DeletePatrolArea does).</summary>
        public PatrolAreaOperResult DeletePatrolArea(string AreaID)
        {
            PatrolAreaOperResult result = new PatrolAreaOperResult();
            // Only a single numeric id is accepted.
            if (!IsIdList(AreaID) || AreaID.Contains(","))
            {
                result.errMsg = "巡检区域不存在";
                return result;
            }
            string err;
            // Only a row still in use is changed, so deleting the same area twice gives 0 rows the
            // second time and the answer "area does not exist".
            int n = DatabaseHelper.Instance.ExecuteNonQuery("update PATROL_PLANAREA set ISEXIT = 0 where ISEXIT = 1 and ID = @id", out err, DbParam.New("id", ToInt(AreaID)));
            result.isSuccess = n > 0 && string.IsNullOrEmpty(err);
            if (!result.isSuccess)
                result.errMsg = string.IsNullOrEmpty(err) ? "巡检区域不存在" : err;
            return result;
        }

        /// <summary>
        /// A plan (PATROL_PLANTBL) with its equipment and pipes (PATROL_EQUIPS: the layers by commas, the ids of a layer by
        /// commas and the layers' groups by '|', the coordinates "x,y" by '*' and by '|', as 260's plug-in keeps them):
        /// a name in use by a plan in use is refused, as 260's InsertPlan does.
        /// </summary>
        public Rnt InsertPlan(string PlanName, string PlanTypeID, string AreaID, string UserID, string UserName, string EquipLayerName, string EquipIDs, string EquipCoordinate, string PlanCycleID, string IsOpen, string IsTemp, string PipeLayerName, string PipeIDs, string PipeCoordinate)
        {
            Rnt rnt = new Rnt();
            // Name and type are required. Area and cycle may be blank but must otherwise be single
            // ids, and UserID is only checked with IsIdList.
            if (string.IsNullOrWhiteSpace(PlanName) || !IsIdList(PlanTypeID) || PlanTypeID.Contains(",")
                || (!string.IsNullOrWhiteSpace(AreaID) && (!IsIdList(AreaID) || AreaID.Contains(",")))
                || (!string.IsNullOrWhiteSpace(PlanCycleID) && (!IsIdList(PlanCycleID) || PlanCycleID.Contains(",")))
                || (!string.IsNullOrWhiteSpace(UserID) && !IsIdList(UserID)))
            {
                rnt.errMsg = "计划名称、类型、区域或周期不正确";
                return rnt;
            }
            string err;
            // Only plans in use are checked for the name; a null count counts as 0.
            object count = DatabaseHelper.Instance.ExecuteScalar("select count(*) from PATROL_PLANTBL where ISEXIT = 1 and PLANNAME = @name", out err, DbParam.New("name", PlanName));
            if (Convert.ToInt32(count ?? 0) > 0)
            {
                rnt.errMsg = "此特定计划名称已经被存在，请更换名称！";
                return rnt;
            }
            // Equipment and pipes stay DBNull when their ids are blank. Otherwise each gets its
            // own PATROL_EQUIPS row, and the plan stores that row's id.
            object equips = DBNull.Value, pipes = DBNull.Value;
            if (!string.IsNullOrWhiteSpace(EquipIDs))
                equips = InsertEquips(EquipLayerName, EquipIDs, EquipCoordinate, AreaID);
            if (!string.IsNullOrWhiteSpace(PipeIDs))
                pipes = InsertEquips(PipeLayerName, PipeIDs, PipeCoordinate, AreaID);
            // The creation time comes from the database's GETDATE(), not from the server's clock.
            DatabaseHelper.Instance.ExecuteNonQuery(@"insert into PATROL_PLANTBL (PLANNAME, PLANTYPEID, AREAID, EQUIP_ENTITYIDS, PIPE_ENTITYIDS, ISFEEDBACK, PLAN_MAKER, PLAN_MAKERID,
                PLAN_CREATETIME, PLANCYCLEID, ISOPEN, ISTEMP, ISEXIT) values (@name, @type, @area, @equips, @pipes, @feedback, @maker, @makerID, GETDATE(), @cycle, @open, @temp, 1)", out err,
                DbParam.New("name", PlanName), DbParam.New("type", ToInt(PlanTypeID)),
                DbParam.New("area", string.IsNullOrWhiteSpace(AreaID) ? (object)DBNull.Value : ToInt(AreaID)),
                DbParam.New("equips", equips), DbParam.New("pipes", pipes),
                // A plan of equipment is fed back on (its units' ISFEEDBACK), the others are arrived at alone.
                DbParam.New("feedback", equips == DBNull.Value ? 0 : 1), DbParam.New("maker", UserName ?? ""),
                DbParam.New("makerID", string.IsNullOrWhiteSpace(UserID) ? (object)DBNull.Value : ToInt(UserID)),
                DbParam.New("cycle", string.IsNullOrWhiteSpace(PlanCycleID) ? (object)DBNull.Value : ToInt(PlanCycleID)),
                DbParam.New("open", IsOpen == "1" ? 1 : 0), DbParam.New("temp", IsTemp == "1" ? 1 : 0));
            if (!string.IsNullOrEmpty(err))
            {
                rnt.errMsg = "插入计划失败:" + err;
                return rnt;
            }
            rnt.isSuccess = true;
            return rnt;
        }

        /// <summary>
        /// Stores one layer list, id list and coordinate list as text in one row. The new row's id
        /// is read back as the table's highest ID.
        /// </summary>
        static object InsertEquips(string layers, string ids, string coordinates, string areaID)
        {
            string err;
            DatabaseHelper.Instance.ExecuteNonQuery("insert into PATROL_EQUIPS (EQUIP_TYPE, EQUIP_ENTITIES, EQUIPAREA, EQUIP_POS) values (@type, @ids, @area, @pos)", out err,
                DbParam.New("type", layers ?? ""), DbParam.New("ids", ids), DbParam.New("area", areaID ?? ""), DbParam.New("pos", coordinates ?? ""));
            return Convert.ToInt32(DatabaseHelper.Instance.ExecuteScalar("select max(ID) from PATROL_EQUIPS", out err));
        }

        /// <summary>The POST form of InsertPlan: the same names in a form body.</summary>
        public Rnt InserPlanPost(Stream stream)
        {
            // A field missing from the body reads as null, which InsertPlan treats as blank.
            NameValueCollection f = Form(stream);
            return InsertPlan(f["PlanName"], f["PlanTypeID"], f["AreaID"], f["UserID"], f["UserName"], f["EquipLayerName"], f["EquipIDs"], f["EquipCoordinate"],
                f["PlanCycleID"], f["IsOpen"], f["IsTemp"], f["PipeLayerName"], f["PipeIDs"], f["PipeCoordinate"]);
        }

        public PatrolPlanResult GetPatrolPlanByPlanID(string ID)
        {
            PatrolPlanResult result = new PatrolPlanResult();
            if (!IsIdList(ID) || ID.Contains(","))
            {
                result.errMsg = "计划编号不正确";
                return result;
            }
            // Without a task row, Plan leaves every point's arrival state at -1 and adds no patrol
            // man or feedback.
            return Plan(ID, null, result);
        }

        /// <summary>The plan of a task unit, with the unit's patrol man, whether each point was arrived at (its ISARRIVE), and its feedbacks.</summary>
        public PatrolPlanResult GetPatrolPlanByTaskID(string ID)
        {
            PatrolPlanResult result = new PatrolPlanResult();
            if (!IsIdList(ID) || ID.Contains(","))
            {
                result.errMsg = "任务编号不正确";
                return result;
            }
            string err;
            // The task unit is joined to its plan flow to get the plan id, the patrol man's name
            // and the arrival flags.
            DataTable task = DatabaseHelper.Instance.ExecuteDataTable(@"select t1.TASK_ID, t1.ISARRIVE, t1.ISFEEDBACK, t3.PLAN_ID, t3.PATROLMANNAME
                from PATROL_TASKUNIT t1, PATROL_PLANFLOW t3 where t1.PLANFLOWID = t3.ID and t1.TASK_ID = @id", out err, DbParam.New("id", ToInt(ID)));
            if (task == null || task.Rows.Count == 0)
            {
                result.errMsg = "任务不存在";
                return result;
            }
            // Only the first matching row is used.
            return Plan(task.Rows[0]["PLAN_ID"].ToString(), task.Rows[0], result);
        }

        PatrolPlanResult Plan(string planID, DataRow task, PatrolPlanResult result)
        {
            string err;
            // Left joins keep the plan even when its type, parent type, area, path or equipment
            // rows are missing; their columns then read as null.
            DataTable dt = DatabaseHelper.Instance.ExecuteDataTable(@"select t1.ID, t1.PLANNAME, t1.PATHID, t2.PLANTYPE, t3.PLANTYPE as PARENTTYPE,
                    a.ID as AREA_ID, a.AREANAME, a.AREARANGE, p.PATHNAME, p.PATHRANGE,
                    e.EQUIP_TYPE, e.EQUIP_ENTITIES, e.EQUIP_POS, x.EQUIP_TYPE as PIPE_TYPE, x.EQUIP_ENTITIES as PIPE_ENTITIES, x.EQUIP_POS as PIPE_POS
                from PATROL_PLANTBL t1 left join PATROL_PLANTYPE t2 on t1.PLANTYPEID = t2.ID left join PATROL_PLANTYPE t3 on t2.PID = t3.ID
                left join PATROL_PLANAREA a on t1.AREAID = a.ID left join PATROL_PLANPATH p on t1.PATHID = p.ID
                left join PATROL_EQUIPS e on t1.EQUIP_ENTITYIDS = e.ID left join PATROL_EQUIPS x on t1.PIPE_ENTITYIDS = x.ID
                where t1.ID = @id", out err, DbParam.New("id", ToInt(planID)));
            if (dt == null || dt.Rows.Count == 0)
            {
                // A database error is reported as is; an empty result without an error reads "plan
                // does not exist".
                result.errMsg = string.IsNullOrEmpty(err) ? "计划不存在" : err;
                return result;
            }
            DataRow r = dt.Rows[0];
            // The plan is filled in place inside the result passed in, which is then returned.
            PatrolPlanInfo plan = result.plan;
            plan.ID = Convert.ToInt32(r["ID"]);
            plan.name = r["PLANNAME"].ToString();
            plan.fstType = r["PARENTTYPE"].ToString();
            plan.secType = r["PLANTYPE"].ToString();
            if (r["AREA_ID"] != DBNull.Value)
                plan.area = new AreaInfo { ID = Convert.ToInt32(r["AREA_ID"]), name = r["AREANAME"].ToString(), rings = r["AREARANGE"].ToString() };
            if (r["PATHID"] != DBNull.Value && r["PATHNAME"] != DBNull.Value)
                plan.path = new PathInfo { ID = Convert.ToInt32(r["PATHID"]), name = r["PATHNAME"].ToString(), paths = r["PATHRANGE"].ToString() };

            // ISARRIVE holds one flag per equipment point, comma-separated, in the order the
            // points are read here.
            string[] arrived = task == null ? new string[0] : task["ISARRIVE"].ToString().Split(',');
            int taskID = task == null ? -1 : Convert.ToInt32(task["TASK_ID"]);
            string[] layers = r["EQUIP_TYPE"].ToString().Split(',');
            // Empty groups are removed from the entities, but not from the layer names or
            // positions, which are matched to the groups by index.
            string[] groups = r["EQUIP_ENTITIES"].ToString().Split(new[] { '|' }, StringSplitOptions.RemoveEmptyEntries);
            string[] positions = r["EQUIP_POS"].ToString().Split('|');
            // k counts points across all groups, so it indexes the task's arrival flags as one
            // continuous list.
            int k = 0;
            for (int g = 0; g < groups.Length; g++)
            {
                string[] ids = groups[g].Split(',');
                string[] points = g < positions.Length ? positions[g].Split('*') : new string[0];
                for (int i = 0; i < ids.Length; i++, k++)
                {
                    // For example, types "L1,L2", entities "11,12|20" and positions "1,2*3,4|5,6"
                    // give three points: (L1,11,"1,2"), (L1,12,"3,4") and (L2,20,"5,6"). With
                    // ISARRIVE "1,0,1" their states are 1, 0 and 1.
                    Point point = new Point
                    {
                        equipType = g < layers.Length ? layers[g] : "",
                        equipEntity = ids[i],
                        Points = i < points.Length ? points[i] : "",
                        taskID = taskID,
                        PointState = task == null ? -1 : (k < arrived.Length && arrived[k] == "1" ? 1 : 0)
                    };
                    plan.equipPoints.Add(point);
                }
            }
            // Pipes use the same layout but have no arrival state, so they do not touch k.
            string[] pipeLayers = r["PIPE_TYPE"].ToString().Split(',');
            string[] pipeGroups = r["PIPE_ENTITIES"].ToString().Split(new[] { '|' }, StringSplitOptions.RemoveEmptyEntries);
            string[] pipePositions = r["PIPE_POS"].ToString().Split('|');
            for (int g = 0; g < pipeGroups.Length; g++)
            {
                string[] ids = pipeGroups[g].Split(',');
                string[] paths = g < pipePositions.Length ? pipePositions[g].Split('*') : new string[0];
                for (int i = 0; i < ids.Length; i++)
                    plan.pipePaths.Add(new Pipe { pipeType = g < pipeLayers.Length ? pipeLayers[g] : "", pipeEntity = ids[i], path = i < paths.Length ? paths[i] : "" });
            }
            if (task != null)
            {
                plan.patrolManName = task["PATROLMANNAME"].ToString();
                // The path counts as arrived when any single point was arrived at.
                plan.path.isArrive = arrived.Any(a => a == "1") ? "1" : "0";
                // One feedback entry is added per distinct feedback time, in time order, each
                // marked with pointState 1.
                DataTable fb = DatabaseHelper.Instance.ExecuteDataTable("select distinct FB_TIME from PATROL_FBRESULTS where TASKID = @id order by FB_TIME", out err, DbParam.New("id", taskID));
                if (fb != null)
                    foreach (DataRow f in fb.Rows)
                        plan.FBInfo.Add(new FadeBackInfo { taskID = taskID, time = DBTool.ToDateString(f["FB_TIME"]), pointState = 1 });
            }
            result.isSuccess = true;
            return result;
        }

        /// <summary>
        /// A patrol man's trace between two times: the points of his PATROLHISTORY rows (TRACESTR, points by '|', a point's
        /// fields by ',' with its time first, as 260 reads them), in time order (CompareTrace); onlyWorkTime keeps the points
        /// within the working hours of WORKTIMESET (TIMESTART, TIMEEND).
        /// </summary>
        public PatrolerTraceResult GetPerHisPosition(string ID, string startTime, string endTime, bool onlyWorkTime = false)
        {
            PatrolerTraceResult result = new PatrolerTraceResult();
            DateTime start, end;
            // The id must be a single number, and both times must parse as dates.
            if (!IsIdList(ID) || ID.Contains(",") || !DateTime.TryParse(startTime, out start) || !DateTime.TryParse(endTime, out end))
            {
                result.errMsg = "人员编号或时间不正确";
                return result;
            }
            // A bare date as the end is the whole of that day.
            if (end.TimeOfDay == TimeSpan.Zero)
                end = end.AddDays(1).AddSeconds(-1);
            string err;
            // The man must exist in FLOW_USERS; his name goes into the answer.
            object name = DatabaseHelper.Instance.ExecuteScalar("select 名称 from FLOW_USERS where 用户ID = @id", out err, DbParam.New("id", ToInt(ID)));
            if (name == null || name == DBNull.Value)
            {
                result.errMsg = "人员不存在";
                return result;
            }
            result.userID = ID;
            result.userName = name.ToString();
            // The query widens the range to whole days, from the start of start's date to the end
            // of end's date. Exact limits are applied later, point by point, using each point's
            // own time.
            DataTable dt = DatabaseHelper.Instance.ExecuteDataTable("select TRACESTR from PATROLHISTORY where PATROLERID = @id and PATROLTIME >= @start and PATROLTIME <= @end", out err, DbParam.New("id", ToInt(ID)),
                DbParam.New("start", start.Date), DbParam.New("end", end.Date.AddDays(1).AddSeconds(-1)));
            List<TimeSpan[]> workTimes = new List<TimeSpan[]>();
            if (onlyWorkTime)
            {
                // Work-time rows whose start or end does not parse as a TimeSpan are skipped.
                DataTable wt = DatabaseHelper.Instance.ExecuteDataTable("select TIMESTART, TIMEEND from WORKTIMESET", out err);
                if (wt != null)
                    foreach (DataRow w in wt.Rows)
                    {
                        TimeSpan a, b;
                        if (TimeSpan.TryParse(w["TIMESTART"].ToString(), out a) && TimeSpan.TryParse(w["TIMEEND"].ToString(), out b))
                            workTimes.Add(new[] { a, b });
                    }
            }
            List<string> points = new List<string>();
            if (dt != null)
                foreach (DataRow row in dt.Rows)
                    foreach (string point in row["TRACESTR"].ToString().Split(new[] { '|' }, StringSplitOptions.RemoveEmptyEntries))
                    {
                        DateTime at;
                        // Points with an unreadable time, or a time outside the requested range,
                        // are dropped. For example, with a start of 08:30, points from 00:00 to
                        // 08:29 on that day are read from the database but never returned.
                        if (!DateTime.TryParse(point.Split(',')[0], out at) || at < start || at > end)
                            continue;
                        // The check is inclusive at both ends. If no working hours could be read,
                        // the filter is skipped and every point in range is kept.
                        if (onlyWorkTime && workTimes.Count > 0 && !workTimes.Any(w => at.TimeOfDay >= w[0] && at.TimeOfDay <= w[1]))
                            continue;
                        points.Add(point);
                    }
            points.Sort(new CompareTrace());
            // Each point is returned split into its comma-separated fields, with the time first.
            result.traces = points.Select(p => p.Split(',')).ToList();
            result.isSuccess = true;
            return result;
        }

        #endregion

        #region 人员管理

        public Results<PatrolMan> GetPatrolListWithPaging(string station, string pageSize, string pageIndex, string sortFields, string direction, string searchInfo)
        {
            int total;
            string code, msg;
            // A null search text is passed on as "". Page size and page index go through ToInt.
            var list = new PatrolManOper().GetPatrolListWithPaging(station, ToInt(pageSize), ToInt(pageIndex), sortFields, direction, searchInfo ?? "", out total, out code, out msg);
            return Paged(list, total, pageIndex, code, msg);
        }

        public Results<PatrolMan> GetAllPartment(string pageSize, string pageIndex, string sortFields, string direction)
        {
            int total;
            string code, msg;
            // Same paging conversion as the list of patrol men.
            var list = new PatrolManOper().GetAllPartment(ToInt(pageSize), ToInt(pageIndex), sortFields, direction, out total, out code, out msg);
            return Paged(list, total, pageIndex, code, msg);
        }

        public Results<PatrolMan> GetAllPartmentUsers(string Partment_ID, string pageSize, string pageIndex, string sortFields, string direction)
        {
            int total;
            string code, msg;
            // The department id is passed on unchecked.
            var list = new PatrolManOper().GetAllPartmentUsers(Partment_ID, ToInt(pageSize), ToInt(pageIndex), sortFields, direction, out total, out code, out msg);
            return Paged(list, total, pageIndex, code, msg);
        }

        public Results<PatrolMan> GetAllPhoneNumber(string P_NAME, string pageSize, string pageIndex, string sortFields, string direction)
        {
            int total;
            string code, msg;
            // The phone name filter is passed on as given.
            var list = new PatrolManOper().GetAllPhoneNumber(P_NAME, ToInt(pageSize), ToInt(pageIndex), sortFields, direction, out total, out code, out msg);
            return Paged(list, total, pageIndex, code, msg);
        }

        public int deletePatrolMan(string Phone_ID)
        {
            // Only a single numeric phone id reaches the operation; otherwise the answer is 0.
            if (!IsIdList(Phone_ID) || Phone_ID.Contains(","))
                return 0;
            return new PatrolManOper().deletePatrolMan(Phone_ID);
        }

        public int AddPatrolMan(string UserID, PatrolMan patrolMan)
        {
            // Requires a single user id and a non-blank phone number; otherwise 0 is returned
            // without any write.
            if (!IsIdList(UserID) || UserID.Contains(",") || patrolMan == null || string.IsNullOrWhiteSpace(patrolMan.PhoneNumber))
                return 0;
            return new PatrolManOper().AddPatrolMan(UserID, patrolMan);
        }

        public int UpdatePatrolMan(PatrolMan patrolMan)
        {
            // The patrol man must carry a single numeric Phone_ID.
            if (patrolMan == null || !IsIdList(patrolMan.Phone_ID) || patrolMan.Phone_ID.Contains(","))
                return 0;
            return new PatrolManOper().UpdatePatrolMan(patrolMan);
        }

        #endregion

        #region 维修上报类型管理

        public List<MaintenanceReportItem> GetReportTypeList()
        {
            // A null list from the operation becomes an empty one.
            return new PatrolManageOper().GetReportTypeList() ?? new List<MaintenanceReportItem>();
        }

        public List<MaintenanceReportItem> GetReportMainList(string nodeName)
        {
            // The node name is passed on as given, and a null list becomes empty.
            return new PatrolManageOper().GetReportMainList(nodeName) ?? new List<MaintenanceReportItem>();
        }

        public Status AddReportItem(string judgeField, string nodeName, string nodeValue)
        {
            string code, msg;
            // The judge field picks what the operation adds to; the status comes from its code and
            // message.
            int n = new PatrolManageOper().AddReportItem(judgeField, nodeName, nodeValue, out code, out msg);
            return Done(n, code, msg);
        }

        public int DeleteReportItem(string id, string judgeField)
        {
            // Only a single numeric id is passed on; otherwise 0.
            if (!IsIdList(id) || id.Contains(","))
                return 0;
            return new PatrolManageOper().DeleteReportItem(id, judgeField);
        }

        public Status EditReportItem(string id, string nodeName, string nodeValue, string judgeField)
        {
            // An id that is not a single number is refused with "1002" before the operation is
            // called.
            if (!IsIdList(id) || id.Contains(","))
                return new Status("1002", "上报类型不存在");
            string code, msg;
            int n = new PatrolManageOper().EditReportItem(id, nodeName, nodeValue, judgeField, out code, out msg);
            return Done(n, code, msg);
        }

        public Status SortReportItem(string content)
        {
            string code, msg;
            // The sort content is passed on exactly as received.
            int n = new PatrolManageOper().SortReportItem(content, out code, out msg);
            return Done(n, code, msg);
        }

        #endregion
    }
}
