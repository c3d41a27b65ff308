/*
 * Builds the case and step lists and runs the single-case operations that the interface pages
 * call, over the workflow engine (SysObjects.workflow), the entity manager
 * (SysObjects.entityManager) and CaseQuery. Each list method composes one SQL filter string from
 * the caller's scope, fixed flag conditions and the optional SeachExpress. It hands that string
 * either to a CaseQuery or to a database handler's paged-SQL generator, wraps the resulting
 * DataTable in a DataSet and reports the total row count through an out parameter. Most other
 * methods forward one call and at most reshape the result into strings, arrays or a small
 * DataTable. No state is shared between calls: every method creates its own CaseQuery or handler.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Data;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using MelveTec.UI.Utility;
using MelveTec.WorkFlowDotNet.Entity;
using MelveTec.UI;
using MelveTec.EgovInterface;
using MelveTec.WorkFlowModel.DataBase;
using MelveTec.WorkFlowCensorate;
using MelveTec.WorkFlowDotNet;
using MelveTec.Security;
using MelveTec.Membership;
using ZalraVia.QuickDataBase;

namespace MelveTec.EgovInterface
{
    /// <summary>
    /// CaseManage类是服务接口中实现对案件步骤的查询及案件步骤具体操作的重要文件类。
    /// 包括获取我的案件，获取督办列表，获取办结及其在办列表，获取案件环节列表，对案件步骤的暂存处理，对
    /// 案件环节的具体操作，包括打回、恢复、提醒等操作，对案件环节的撤销、删除以及延期终结进行基本设置，
    /// 对案件进行绑定和解绑定以及对案件的撤销和删除操作等操作。该类基本上是对工作流组件的中间操作环节
    /// 进行补充，方便各个基层界面的操作。
    /// </summary>
    public class CaseManage
    {
        /// <summary>
        /// 获取表格中当前用户的待办环节列表
        /// </summary>
        /// <param name="page">当前页面</param>
        /// <param name="SeachExpress">查询表达式</param>
        /// <param name="PageSize"> 每页显示记录数</param>
        /// <param name="PageIndex">要显示页数</param>
        /// <param name="OrderField">排序字段</param>
        /// <param name="SortAscending">是否升序处理</param>
        /// <param name="CaseTotalNum">案件总数</param>
        public static DataSet GetManagedCaseSteps(Page page, string SeachExpress, int PageSize, int PageIndex, string OrderField, bool SortAscending, out int CaseTotalNum)
        {
            // The count is set before any early return, so a caller that receives null also sees 0
            // as the total.
            CaseTotalNum = 0;
            // The user comes from the page session; when the session holds no logged-in user, the
            // method returns null with a count of 0.
            MelveTec.UI.Security.CurrentUserInfo userInfo = new MelveTec.UI.Security.CurrentUserInfo(page.Session);
            if (userInfo.IsNULL)
                return null;
            string seach = "";
            int[] Userids = null;
            // An admin sees every step, so no 承办人ID filter is built; for a non-admin,
            // GetUserIDsByChargeID returns the users under this director and may set bAdmin to
            // true through ref, which also lifts the filter.
            bool bAdmin = userInfo.IsAdmin;
            if (!bAdmin)
            {
                Userids = MemberQuery.GetUserIDsByChargeID(Convert.ToInt32(userInfo.UserID), GROUPUSER_TYPE.DIRECTOR,
                    ref  bAdmin);
            }
            // A non-admin who directs nobody gets null rather than an empty DataSet.
            if (!bAdmin && Userids == null)
                return null;
            if (!bAdmin)
            {
                // Joins the IDs with commas: for {5, 8, 13} the builder holds "5,8,13," and the
                // trailing comma is removed, giving "承办人ID in (5,8,13) ".
                System.Text.StringBuilder sb = new System.Text.StringBuilder();
                foreach (int uid in Userids)
                {
                    sb.Append(uid);
                    sb.Append(',');
                }
                sb.Remove(sb.Length - 1, 1);
                seach = string.Concat("承办人ID in (", sb.ToString(), ") ");
            }
            // The caller's expression is ANDed after the user filter; for an admin it stands
            // alone, and with no expression at all the search string stays empty.
            if (!string.IsNullOrEmpty(SeachExpress))
            {
                if(!string.IsNullOrEmpty(seach))
                    seach = seach + " AND " + SeachExpress;
                else
                    seach = SeachExpress;
            }
            CaseQuery cq = new CaseQuery();
            cq.SearchExpress = seach;
            cq.PageIndex = PageIndex;
            cq.PageSize = PageSize;
            cq.SortField = OrderField;
            // The sort direction is the inverse of SortAscending because CaseQuery takes a
            // descending flag.
            cq.IsSortDesc = !SortAscending;

            // The count and the page come from the same query settings, so CaseTotalNum matches
            // the filter; Convert.ToInt32 throws OverflowException if the long count exceeds the
            // int range.
            long stepNum = cq.GetStepNum();
            DataTable dt = cq.GetSteps();
            CaseTotalNum = Convert.ToInt32(stepNum);
            DataSet ds = new DataSet();
            ds.Tables.Add(dt);
            return ds;
        }

        /// <summary>
        /// 获取督办列表
        /// </summary>
        /// <param name="page">当前页面</param>
        /// <param name="SeachExpress">查询表达式</param>
        /// <param name="PageSize"> 每页显示记录数</param>
        /// <param name="PageIndex">要显示页数</param>
        /// <param name="OrderField">排序字段</param>
        /// <param name="SortAscending">是否升序处理</param>
        /// <param name="TotalNum">总个数</param>
        /// <param name="Msg">输出消息</param>
        public static DataSet GetSuperviseList(Page page, string SeachExpress, int PageSize, int PageIndex, string OrderField, bool SortAscending, out int TotalNum, out string Msg)
        {
            Msg = null;
            TotalNum = 0;
            bool bAdmin = false;//判断非管理员
            // The login name is parsed as a numeric user ID, so a non-numeric name throws
            // FormatException; the call returns the flow IDs this user may supervise and sets
            // bAdmin.
            string[] FlowIDs = SysObjects.workflow.Supervise_GetSuperviseFlowID(Convert.ToInt64(page.User.Identity.Name), out bAdmin);
            // A user with no supervisable flows gets the resource message in Msg and a null
            // result.
            if (FlowIDs == null || FlowIDs.Length == 0)
            {
                Msg = ResourceIn.NoAuthorizationWithSupervise;
                return null;
            }
            string strSeach = "";
            bool bDirectAdmin = false;
            if (!bAdmin)
            {
                // Here the login name is parsed as an int, and bDirectAdmin reports whether the
                // user counts as an admin at director level.
                int[] Userids = MemberQuery.GetUserIDsByChargeID(Convert.ToInt32(page.User.Identity.Name), GROUPUSER_TYPE.DIRECTOR, ref  bDirectAdmin);
                // Steps are limited to the directed users only when the user is not a director
                // admin and the list is non-empty; otherwise no 承办人ID condition is added.
                if (!bDirectAdmin && Userids != null && Userids.Length > 0)
                {
                    strSeach = string.Concat("承办人ID in (", FunctionKit.ArrayToString(Userids, ','), ")");
                }
            }
            // This flow condition is always applied, limiting rows to the supervisable flows and
            // to 移交方向 below 100000.
            string strFlowIDs = string.Concat(" 移交方向 < 100000 and 流程ID in (" , FunctionKit.ArrayToString(FlowIDs, ',') , ")  ");
            // Example: Userids {3,4} and FlowIDs {"7","9"} give "承办人ID in (3,4) AND  移交方向 < 100000
            // and 流程ID in (7,9)  "; a director admin gets only the flow part.
            if (bDirectAdmin || string.IsNullOrEmpty(strSeach))
                strSeach = strFlowIDs;
            else
                strSeach = string.Concat(strSeach, " AND ", strFlowIDs);

            // Unlike the other list methods, the caller's expression is always appended with AND,
            // because strSeach is never empty at this point.
            if (!string.IsNullOrEmpty(SeachExpress))
                strSeach = string.Concat(strSeach, " AND ", SeachExpress);

            CaseQuery cq = new CaseQuery();
            cq.SearchExpress = strSeach;
            cq.PageSize = PageSize;
            cq.PageIndex = PageIndex;
            cq.SortField = OrderField;
            cq.IsSortDesc = !SortAscending;
            cq.useFlowDoingCase = true;

            // Rows are fetched before the count; both use the same expression, so the page and
            // TotalNum agree.
            DataTable dt = cq.GetSteps();
            DataSet ds = new DataSet();
            ds.Tables.Add(dt);
            TotalNum = Convert.ToInt32(cq.GetStepNum());
            return ds;
        }

        /// <summary>
        /// 获取督办历史列表
        /// </summary>
        /// <param name="page">当前页面</param>
        /// <param name="UserID">用户ID</param>
        /// <param name="SeachExpress">查询表达式</param>
        /// <param name="PageSize"> 每页显示记录数</param>
        /// <param name="PageIndex">要显示页数</param>
        /// <param name="OrderField">排序字段</param>
        /// <param name="SortAscending">是否升序处理</param>
        /// <param name="TotalNum">总个数</param>
        /// <returns>查询结果(DataSet)</returns>
        public static DataSet GetSuperviseHistory(Page page, int UserID, string SeachExpress, int PageSize, int PageIndex, string OrderField, bool SortAscending, out int TotalNum)
        {
            TotalNum = 0;
            // Innermost subquery: step IDs that carry a 督办ID, limited to UserID's own steps unless
            // UserID is a super admin.
            string strSQL = " SELECT ID0 FROM LANDFLOWGLOB WHERE 督办ID>0 ";
            if (!MemberQuery.IsSuperAdmin(UserID))
                strSQL += " AND 承办人ID=" + UserID;
            // Of those steps, keeps only the rows with 历史标志=1.
            string strSQL2 = "SELECT ID0 FROM LANDFLOWGLOB WHERE 历史标志=1 AND ID0 in(" + strSQL + ")";
            // Despite its name, OrderBy holds a subquery that keeps one row per case, the one with
            // the highest ID0 in each 案件编号 group.
            string OrderBy = "SELECT Max(ID0) FROM LANDFLOWGLOB WHERE ID0 in( " + strSQL2 + " ) group by 案件编号";
            // The nested subqueries become a single ID0 filter that the caller's expression is
            // ANDed onto.
            string strWhere = " ID0 in(" + OrderBy + " )";
            if (!string.IsNullOrEmpty(SeachExpress))
                strWhere = strWhere + " AND " + SeachExpress;
            CaseQuery cq = new CaseQuery();
            cq.SearchExpress = strWhere;
            cq.PageIndex = PageIndex;
            cq.PageSize = PageSize;
            cq.OnlyCurrentFlag = false;
            cq.SortField = OrderField;
            cq.IsSortDesc = !SortAscending;
            DataTable dt = cq.GetSteps();
            long lngTotalCount = cq.GetStepNum();


            DataSet ds = new DataSet();
            ds.Tables.Add(dt);
            TotalNum = Convert.ToInt32(lngTotalCount);
            return ds;
        }

        /// <summary>
        /// 获取办结列表
        /// </summary>
        /// <param name="TotalNum">总数</param>
        /// <param name="SeachExpress">查询表达式</param>
        /// <param name="PageSize"> 每页显示记录数</param>
        /// <param name="PageIndex">要显示页数</param>
        /// <param name="OrderField">排序字段</param>
        /// <param name="SortAscending">是否升序处理</param>
        public static DataSet GetCaseDonelist(out int TotalNum, string SeachExpress, int PageSize, int PageIndex, string OrderField, bool SortAscending)
        {
            // Case lists query FLOW_CASEINFO directly through a database handler instead of going
            // through CaseQuery.
            IDataBaseHandler dbh = SysObjects.CreateDbHandler();
            // Finished cases are the rows with 历史标志=1; GetDoingCase uses the opposite condition.
            string strSeach = " 历史标志=1 ";
            if (!string.IsNullOrEmpty(SeachExpress))
            {
                strSeach = strSeach + " AND " + SeachExpress;
            }
            // The count query uses the same WHERE text as the page query, so TotalNum counts every
            // matching case, not just one page.
            string strSQL = " SELECT Count(*) FROM FLOW_CASEINFO WHERE " + strSeach;
            object ObjCount = dbh.ExecuteScalar(strSQL);
            TotalNum = Convert.ToInt32(ObjCount);

            if (string.IsNullOrEmpty(OrderField))
                OrderField = "案件编号";
            string FieldSQL = " * ";
            string CaseSQL = "select " + FieldSQL + " from FLOW_CASEINFO where " + strSeach;

            // CreatePagedSQL wraps the plain select in a query that returns only page PageIndex of
            // PageSize rows keyed on 案件编号; its SQL text and parameters must be executed together.
            ParameterizedSQL _PSQL = dbh.DbAdapter.GetSQLGenerator().CreatePagedSQL(
                CaseSQL,
                PageIndex,
                PageSize,
                "案件编号",
                "",
                true
            );

            DataSet ds = dbh.ExecuteQuery(_PSQL.SQL, _PSQL.Parameters);
            return ds;
        }

        /// <summary>
        /// 获取在办列表
        /// </summary>
        /// <param name="TotalNum">总数</param>
        /// <param name="SeachExpress">查询表达式</param>
        /// <param name="PageSize"> 每页显示记录数</param>
        /// <param name="PageIndex">要显示页数</param>
        /// <param name="OrderField">排序字段</param>
        /// <param name="SortAscending">是否升序处理</param>
        public static DataSet GetDoingCase(out int TotalNum, string SeachExpress, int PageSize, int PageIndex, string OrderField, bool SortAscending)
        {
            IDataBaseHandler dbh = SysObjects.CreateDbHandler();
            // In-progress cases are every row whose 历史标志 is not 1.
            string strSeach = " 历史标志<>1 ";
            if (!string.IsNullOrEmpty(SeachExpress))
            {
                strSeach = strSeach + " AND " + SeachExpress;
            }
            string strSQL = " SELECT Count(*) FROM FLOW_CASEINFO WHERE " + strSeach;
            object ObjCount = dbh.ExecuteScalar(strSQL);
            TotalNum = Convert.ToInt32(ObjCount);

            if (string.IsNullOrEmpty(OrderField))
                OrderField = "案件编号";
            string FieldSQL = " * ";
            string CaseSQL = "select " + FieldSQL + " from FLOW_CASEINFO where " + strSeach;

            // Here the caller's sort field (defaulting to 案件编号) and the inverted SortAscending
            // flag are passed through to the paged query.
            ParameterizedSQL _PSQL = dbh.DbAdapter.GetSQLGenerator().CreatePagedSQL(
                CaseSQL,
                PageIndex,
                PageSize,
                "案件编号",
                OrderField,
                !SortAscending
            );


            DataSet ds = dbh.ExecuteQuery(_PSQL.SQL, _PSQL.Parameters);
            return ds;
        }
        /// <summary>
        /// 获取所有案件
        /// </summary>
        /// <param name="TotalNum">总数</param>
        /// <param name="SeachExpress">查询表达式</param>
        /// <param name="PageSize"> 每页显示记录数</param>
        /// <param name="PageIndex">要显示页数</param>
        /// <param name="OrderField">排序字段</param>
        /// <param name="SortAscending">是否升序处理</param>
        public static DataSet GetAllCase(out int TotalNum, string SeachExpress, int PageSize, int PageIndex, string OrderField, bool SortAscending)
        {
            IDataBaseHandler dbh = SysObjects.CreateDbHandler();

            string SeachSel = null;
            if (!string.IsNullOrEmpty(SeachExpress))
            {
                SeachSel = SeachSel + " AND " + SeachExpress;
            }

            // The caller's expression is the entire WHERE clause, so SeachExpress must be a
            // complete condition for both the count and the page query.
            string strSQL = " SELECT Count(*) FROM FLOW_CASEINFO WHERE " + SeachExpress;
            object ObjCount = dbh.ExecuteScalar(strSQL);
            TotalNum = Convert.ToInt32(ObjCount);

            if (string.IsNullOrEmpty(OrderField))
                OrderField = "案件编号";
            string FieldSQL = " * ";
            string CaseSQL = "select " + FieldSQL + " from FLOW_CASEINFO where " + SeachExpress;

            ParameterizedSQL _PSQL = dbh.DbAdapter.GetSQLGenerator().CreatePagedSQL(
                CaseSQL,
                PageIndex,
                PageSize,
                "案件编号",
                OrderField,
                !SortAscending
            );


            DataSet ds = dbh.ExecuteQuery(_PSQL.SQL, _PSQL.Parameters);
            return ds;
        }

        /// <summary>
        /// 获取在办步骤
        /// </summary>
        /// <param name="TotalNum">总数</param>
        /// <param name="SeachExpress">查询表达式</param>
        /// <param name="PageSize"> 每页显示记录数</param>
        /// <param name="PageIndex">要显示页数</param>
        /// <param name="OrderField">排序字段</param>
        /// <param name="SortAscending">是否升序处理</param>
        public static DataSet GetDoingSteps(out int TotalNum, string SeachExpress, int PageSize, int PageIndex, string OrderField, bool SortAscending)
        {
            TotalNum = 0;

            // Current, unfinished steps: 现状标志=1 and 历史标志 not 1.
            string strSeach = " 现状标志=1 AND 历史标志<>1 ";
            if (!string.IsNullOrEmpty(SeachExpress))
            {
                strSeach = strSeach + " AND " + SeachExpress;
            }
            CaseQuery cq = new CaseQuery();
            cq.SearchExpress = strSeach;
            cq.OnlyCurrentFlag = false;

            // The count is taken before the paging and sort settings are applied, so it covers
            // every matching step.
            TotalNum = Convert.ToInt32(cq.GetStepNum());

            cq.PageSize = PageSize;
            cq.PageIndex = PageIndex;
            cq.SortField = OrderField;
            cq.IsSortDesc = !SortAscending;

            DataTable dt = cq.GetSteps();
            // An empty page returns null rather than an empty DataSet, while TotalNum still holds
            // the count.
            if (dt != null && dt.Rows.Count > 0)
            {
                DataSet ds = new DataSet();
                ds.Tables.Add(dt);
                return ds;
            }
            return null;
        }

        /// <summary>
        /// 获取案件的环节列表
        /// </summary>
        /// <param name="CaseNo">案件编号</param>
        /// <returns>案件列表</returns>
        public DataSet GetCaseStepsDs(string CaseNo)
        {
            if (string.IsNullOrEmpty(CaseNo))
                return null;
            // Loads every step ID0 recorded for the case, then fetches those rows in one call.
            int[] IDs = SysObjects.entityManager.GetCaseStepID0s(CaseNo);
            CaseQuery cq = new CaseQuery();
            DataTable dt = cq.GetDataTableByID0s(IDs, false);
            if (dt != null)
            {
                DataSet ds = new DataSet();
                // A copy is added because a DataTable can belong to only one DataSet, and
                // Tables.Add throws if the table is already in another.
                ds.Tables.Add(dt.Copy());
                return ds;
            }
            return null;
        }

        /// <summary>
        /// 检查案件步骤是否办结
        /// </summary>
        /// <param name="StepID0">步骤ID</param>
        /// <returns>真假</returns>
        public static bool CheckCaseStepFinish(long StepID0)
        {
            return SysObjects.workflow.CheckThisCaseFinish(StepID0);
        }

        /// <summary>
        /// 案件绑定界面(只可用绑定案件优化第一个界面)
        /// </summary>
        /// <param name="CaseArray">案件集合</param>
        /// <param name="MainRecID">案件</param>
        /// <param name="ID0s">案件ID标识</param>
        /// <returns>绑定的案件信息集合</returns>
        public static string GetCaseArrayForBind(out DataTable CaseArray, out int MainRecID, string[] ID0s)
        {
            // A null or empty ID list throws before the workflow is called.
            if (ID0s == null || ID0s.Length == 0)
                throw new System.ArgumentException("Argument 'ID0s' is null !");
            return SysObjects.workflow.GetCaseArrayForBind(out CaseArray, out MainRecID, ID0s);
        }

        /// <summary>
        /// 对案件进行绑定 2010.2.21在用
        /// </summary>
        /// <param name="MainId0">案件绑定的主案件id</param>
        /// <param name="BindID0s">绑定的其他案件集合</param>
        public static int CaseArrayBind(int MainId0, int[] BindID0s)
        {
            // Returns the workflow's integer result unchanged; the bind, unbind and remove methods
            // below all pass their IDs straight through.
            return SysObjects.workflow.CaseArrayBind(MainId0, BindID0s);
        }

        /// <summary>
        /// 对案件进行解绑定
        /// </summary>
        /// <param name="MainId0">案件编号</param>
        public static int CaseArrayDisBatch(int MainId0)
        {
            return SysObjects.workflow.CaseArrayDisBatch(MainId0);
        }

        /// <summary>
        /// 案件解绑定
        /// </summary>
        /// <param name="MainID0">主案件编号</param>
        /// <param name="RemoveID0s">案件编号集合</param>
        public static int CaseArrayRemove(int MainID0, int[] RemoveID0s)
        {
            return SysObjects.workflow.CaseArrayRemove(MainID0, RemoveID0s);
        }

        /// <summary>
        /// 获取暂存案件信息
        /// </summary>
        /// <param name="StepID0">步骤ID</param>
        /// <param name="DepositState">暂存状态</param>
        /// <returns>案件暂存对象</returns>
        public static MwCaseDeposit GetDepositCaseInfo(long StepID0, long DepositState)
        {
            // Negative step IDs return null without a lookup; zero is still passed to the
            // workflow.
            if (StepID0 < 0)
                return null;
            return SysObjects.workflow.GetSuspendInfo(StepID0, DepositState); ;
        }

        /// <summary>
        /// 暂存案件
        /// </summary>
        /// <param name="StepID0">当前步骤ID</param>
        /// <param name="DepositManID">用户ID</param>
        /// <param name="IsForever">是否永远暂存</param>
        /// <param name="DepositDays">暂存天数</param>
        /// <param name="Opinion">暂存意见</param>
        /// <returns>有无暂存成功</returns>
        public static bool DepositCase(long StepID0, int DepositManID, bool IsForever, int DepositDays, string Opinion)
        {
            // The whole suspension (forever flag, day count, opinion) is handed to
            // SuspendCaseStep, and its boolean result is returned as is.
            return SysObjects.workflow.SuspendCaseStep(StepID0, DepositManID, IsForever, DepositDays, Opinion);
        }

        /// <summary>
        /// 取消暂存
        /// </summary>
        /// <param name="StepID0">步骤ID</param>
        /// <returns>是否取消成功</returns>
        public static bool UnDepositCase(long StepID0)
        {
            return SysObjects.workflow.ResumeSuspendedStep(StepID0);
        }

        /// <summary>
        /// 取出暂存中的案件
        /// </summary>
        /// <param name="ContainDepositForever">是否包含永久暂存</param>
        /// <returns>案件集合</returns>
        public static int[] GetCaseDepositStepID0s(bool ContainDepositForever)
        {
            return SysObjects.entityManager.GetCaseDepositStepID0s(ContainDepositForever);
        }

        /// <summary>
        /// 获取案件督办ID
        /// </summary>
        /// <param name="StepID0">步骤ID</param>
        /// <returns>督办ID</returns>
        public static int GetSuperviseIDByStepID0(long StepID0)
        {
            return SysObjects.workflow.Supervise_GetCaseSuperviseID(StepID0);
        }

        /// <summary>
        /// 获取案件督办信息
        /// </summary>
        /// <param name="SuperviseID">督办ID</param>
        /// <param name="SuperviseManID">督办人ID</param>
        /// <param name="SuperviseManName">督办人姓名</param>
        /// <param name="SuperviseOpinion">督办意见</param>
        /// <returns>督办时间</returns>
        public static string GetSuperviseInfoByID(long SuperviseID, out string SuperviseManID, out string SuperviseManName, out string SuperviseOpinion)
        {
            // The outputs are cleared first, so they stay null when no supervise record exists;
            // the return value is the supervise time, or null.
            SuperviseManID = null;
            SuperviseManName = null;
            SuperviseOpinion = null;
            MwCaseSupervise spInfo = SysObjects.entityManager.GetSuperviseInfo(SuperviseID);
            if (spInfo != null)
            {
                // The supervisor ID is returned as text.
                SuperviseManID = spInfo.SupManID.ToString();
                SuperviseManName = spInfo.SupManName;
                SuperviseOpinion = spInfo.SupOpinion;
                return spInfo.SupTime;
            }
            return null;

        }

        /// <summary>
        /// 获取案件督办信息
        /// </summary>
        /// <param name="StepID0">当前步骤ID实体</param>
        /// <returns>督办信息实体</returns>
        public static DataTable GetSuperviseInfoByID(long StepID0)
        {
            // This takes two lookups: the step's supervise ID first, where any value of 0 or below
            // means the step has no supervision and null is returned.
            int SuperviseID = SysObjects.workflow.Supervise_GetCaseSuperviseID(StepID0);
            if (SuperviseID > 0)
            {
                MwCaseSupervise spInfo = SysObjects.entityManager.GetSuperviseInfo(SuperviseID);
                if (spInfo != null)
                {
                    // Builds a one-row table whose columns MingCheng, ShiJian and YiJian hold the
                    // supervisor name, the time and the opinion, in that order.
                    DataTable dt = new DataTable("SuperviseInfo");
                    dt.Columns.Add("MingCheng");
                    dt.Columns.Add("ShiJian");
                    dt.Columns.Add("YiJian");
                    dt.Rows.Add(spInfo.SupManName, spInfo.SupTime, spInfo.SupOpinion);
                    return dt;
                }
            }

            return null;
        }

        /// <summary>
        /// 获取案件办理时间
        /// </summary>
        /// <param name="CaseNo">性质name</param>
        /// <returns>办理时间</returns>
        public static string GetCaseDoneDate(string CaseNo)
        {
            MwCaseInfo objCase = SysObjects.entityManager.GetCaseInfo(CaseNo);
            // Returns an empty string both when the case is not found and when it is not done yet.
            if (objCase != null && objCase.isDone())
                return objCase.FinishTime.ToString();
            else
                return "";
        }

        /// <summary>
        /// 获取案件名通过案件编号
        /// </summary>
        /// <param name="CaseNo">案件编号</param>
        /// <returns>案件名称</returns>
        public static string GetCaseNameByCaseNo(string CaseNo)
        {
            MwCaseInfo objCase = SysObjects.entityManager.GetCaseInfo(CaseNo);
            if (objCase != null)
            {
                return objCase.Name;
            }
            // An unknown case number yields an empty string, not null.
            return "";
        }

        /// <summary>
        /// 通过案件编号查询一个案件信息（MwCaseInfo）
        /// </summary>
        /// <param name="CaseNo">案件编号</param>
        /// <returns>案件信息</returns>
        public static MwCaseInfo GetCaseInfoByCaseNo(string CaseNo)
        {
            return SysObjects.entityManager.GetCaseInfo(CaseNo);
        }

        /// <summary>
        /// 获取流程ID
        /// </summary>
        /// <param name="CaseNo">案件编号</param>
        /// <returns>案件所在流程的id</returns>
        public static int GetFlowIDByCaseNo(string CaseNo)
        {
            MwCaseInfo objCase = GetCaseInfoByCaseNo(CaseNo);
            if (objCase != null)
            {
                return objCase.Flowid;
            }
            // An unknown case number yields flow ID 0.
            return 0;
        }

        /// <summary>
        /// 删除已经创建的案件
        /// </summary>
        /// <param name="FlowID">流程ID</param>
        /// <param name="CaseNo">案件编号</param>
        public static bool DeleteNewCase(long FlowID, string CaseNo)
        {
            // A flow ID below 1, or a null or empty case number, throws before anything is
            // deleted.
            if (FlowID < 1 || CaseNo == null || CaseNo.Length == 0)
                throw new ArgumentException("FlowID OR CaseNo is invalid");
            MelveTec.WebComponents.SysTblRelasCtrl srtable = new MelveTec.WebComponents.SysTblRelasCtrl();
            // The deletion goes through SysTblRelasCtrl against LANDFLOWGLOB for this case number,
            // matched on 流程ID with the flow ID passed as text; its boolean result is returned.
            return srtable.DeleteRelastionTbl("LANDFLOWGLOB", CaseNo, "流程ID", FlowID.ToString());
        }
        /// <summary>
        /// 根据节点权限组查询能办理节点
        /// </summary>
        /// <param name="UserID">人员ID</param>
        /// <param name="PreGroupCode">节点权限组代码</param>
        /// <param name="PrecisionMatch">精准匹配，权限代码组相同的能办理，若为false，只匹配名称，包含关系的的都能办理</param>
        /// <returns>返回能办理节点集合</returns>
        public static string[] SearchDoingStepByPreGroup(long UserID, string PreGroupCode, bool PrecisionMatch)
        {
            return SysObjects.workflow.SearchDoingCaseByPreGroup(UserID, PreGroupCode, PrecisionMatch);
        }

        /// <summary>
        /// 取消此案件ID的待办状态
        /// </summary>
        /// <param name="StepID0">要取消办理的案件ID</param>
        /// <returns>刷新成功记录数</returns>
        public static int HiddenCanNotDoingCase(long StepID0)
        {
            // Returns the number of records that HiddenDoingCase reports as updated.
            return SysObjects.workflow.HiddenDoingCase(StepID0);
        }

        /// <summary>
        /// 改变案件ID的状态
        /// </summary>
        /// <param name="StepID0">案件ID</param>
        /// <param name="State">要改变的状态</param>
        public static void ChangeCaseState(long StepID0, string State)
        {
            SysObjects.workflow.ChangeCaseState(StepID0, State);
        }

        /// <summary>
        /// 接受并锁定待办件
        /// </summary>
        /// <param name="ActiveID">环节ID</param>
        /// <param name="CaseNo">案件编号</param>
        /// <param name="UserID">用户ID</param>
        /// <returns>对应的添加任务</returns>
        public static string AcceptAndLockCase(long ActiveID, string CaseNo, long UserID)
        {
            // Returns the string that the workflow's AcceptCase produces for this step, case and
            // user.
            return SysObjects.workflow.AcceptCase(ActiveID, CaseNo, UserID);
        }

        /// <summary>
        /// 此案件回退到上一流程 20090811
        /// </summary>
        /// <param name="StepID0">环节ID</param>
        /// <returns>退回是否成功</returns>
        public static string CaseDrawBack(long StepID0)
        {
            return SysObjects.workflow.CaseDrawBack(StepID0);
        }

        /// <summary>
        /// 此案件回退到上一流程,退回第三方用户 20090811
        /// </summary>
        /// <param name="StepID0">环节ID</param>
        /// <param name="TargetStepId">目标环节ID</param>
        /// <returns>退回是否成功</returns>
        public static string CaseDrawBack(long StepID0,long TargetStepId)
        {
            // This overload passes a target step, so the step is returned to that step instead of
            // the default previous one.
            return SysObjects.workflow.CaseDrawBack(StepID0, TargetStepId);
        }

        /// <summary>
        /// 获取案件指定环节信息  (2010.2.21在用)
        /// </summary>
        /// <param name="StepID0">步骤ID</param>
        /// <returns>当前步骤信息</returns>
        public static MwCaseStep GetCaseStepInfo(long StepID0)
        {
            // IDs of 0 or below return null without a lookup.
            if (StepID0 > 0)
            {
                MwCaseStep info = SysObjects.entityManager.GetCaseStepInfo(StepID0);
                return info;
            }
            return null;
        }

        /// <summary>
        /// 后一步骤信息查询
        /// </summary>
        /// <param name="CaseNo">案件编号</param>
        /// <returns>查询后当前步骤信息</returns>
        public static MwCaseStep[] GetDoingSteps(string CaseNo)
        {
            return SysObjects.workflow.GetCaseDoingSteps(CaseNo);
        }

        /// <summary>
        /// 下一步骤信息
        /// </summary>
        /// <param name="StepID0">步骤ID</param>
        /// <param name="NextUnderTakenMan">下一步骤承办人信息</param>
        /// <returns>下一步骤环节名称</returns>
        public static string GetNextStepActiveName(long StepID0,out string NextUnderTakenMan)
        {
            // NextUnderTakenMan is set to an empty string before the check, so it is never null
            // even when the method returns null.
            MwCaseStep[] nextSteps = SysObjects.workflow.GetNextCaseStep(StepID0);
            NextUnderTakenMan = "";
            if (nextSteps != null && nextSteps.Length > 0)
            {
                string strStepName = "";                
                // Both lists keep a trailing comma: two next steps give node names "A,B," and
                // undertaker names "X,Y,", in the same order.
                foreach (MwCaseStep item in nextSteps)
                {
                    NextUnderTakenMan += MemberQuery.GetUserNameByUserID(item.UnderTakeManID) + ",";
                    strStepName += FlowManage.GetNodeNameByActiveID(item.ActiveID) + ",";

                }
                return strStepName;
            }
            return null;
        }
        
        /// <summary>
        /// 查询前一环节信息
        /// </summary>
        /// <param name="StepID0">环节ID</param>
        /// <param name="PreUnderTakenMan">前一环节承办人名称</param>
        /// <returns>前一环节名称</returns>
        public static string GetPreStepActiveName(long StepID0, out string PreUnderTakenMan)
        {
            // With no previous step, the method returns null and PreUnderTakenMan stays an empty
            // string.
            MwCaseStep preStep = SysObjects.workflow.GetPreCaseStep(StepID0);
            PreUnderTakenMan = "";
            if (preStep != null)
            {
                string strStepInfo = "";
                PreUnderTakenMan = MemberQuery.GetUserNameByUserID(preStep.UnderTakeManID);
                strStepInfo = FlowManage.GetNodeNameByActiveID(preStep.ActiveID);

                return strStepInfo;
            }
            return null;
        }

        /// <summary>
        /// 获取在办的案件步骤
        /// </summary>
        /// <param name="CaseNo">案件编号</param>
        /// <param name="ActiveIDs">环节ID集合</param>
        /// <param name="ActiveNames">环节名称集合</param>
        /// <returns>在办的案件ID集合</returns>
        public static string[] GetDoingSteps(string CaseNo, out string[] ActiveIDs, out string[] ActiveNames)
        {
            MwCaseStep[] doSteps = SysObjects.workflow.GetCaseDoingSteps(CaseNo);
            ActiveIDs = null;
            ActiveNames = null;
            // Fills three parallel arrays of equal length: index i holds a doing step's ID, its
            // activity ID and its node name; with no doing steps all three are null.
            if (doSteps != null && doSteps.Length > 0)
            {
                string[] strIds = new string[doSteps.Length];
                ActiveIDs = new string[doSteps.Length];
                ActiveNames = new string[doSteps.Length];
                int i = 0;
                foreach (MwCaseStep item in doSteps)
                {
                    strIds[i] = item.ID.ToString();
                    ActiveIDs[i] = item.ActiveID.ToString();
                    ActiveNames[i] = FlowManage.GetNodeNameByActiveID(item.ActiveID);
                    i++;
                }
                return strIds;
            }
            return null;
        }

        /// <summary>
        /// 获取案件的第一个环节信息
        /// </summary>
        /// <param name="CaseNo">案件编号</param>
        /// <returns>第一个环节</returns>
        public static MwCaseStep GetFirstStepByCaseNo(string CaseNo)
        {
            return SysObjects.workflow.GetCaseFirstStep(CaseNo);
        }

        /// <summary>
        /// 获取案件的办理流程
        /// </summary>
        /// <param name="CaseNo">案件编号</param>
        /// <returns>办理流程</returns>
        public static MwCaseStep[] GetCaseDoneStepInfo(string CaseNo)
        {
            return SysObjects.workflow.GetCaseDoneSteps(CaseNo);
        }

        /// <summary>
        /// 获取案件办理的步骤ID
        /// </summary>
        /// <param name="CaseNo">案件编号</param>
        /// <returns>案件办理的步骤ID</returns>
        public static int[] GetCaseDoneStepID0s(string CaseNo)
        {
            // Only the step IDs of the done steps are kept; a case with no done steps returns null
            // rather than an empty array.
            MwCaseStep[] doneSteps = SysObjects.workflow.GetCaseDoneSteps(CaseNo);
            if (doneSteps != null && doneSteps.Length > 0)
            {
                int[] ids = new int[doneSteps.Length];
                int i = 0;
                foreach (MwCaseStep item in doneSteps)
                {
                    ids[i] = item.ID;
                    i++;
                }
                return ids;
            }
            return null;
        }

        /// <summary>
        /// 获取案件的步骤信息
        /// </summary>
        /// <param name="CaseNo">案件编号</param>
        /// <returns>案件的步骤信息</returns>
        public static MwCaseStep[] GetCaseSteps(string CaseNo)
        {
            return SysObjects.workflow.GetCaseSteps(CaseNo);
        }

        /// <summary>
        /// 获取所有未经办理阅知的案件ID
        /// </summary>
        /// <returns>未经办理阅知的案件ID</returns>
        public static int[] GetCaseAgentStepID0s()
        {
            return SysObjects.entityManager.GetCaseAgentStepID0s();
        }

        /// <summary>
        /// 获取催办的案件
        /// </summary>
        /// <returns>获取催办的案件</returns>
        public static int[] GetCaseSuperviseStepIDs()
        {
            return SysObjects.entityManager.GetCaseSuperviseStepID0s();
        }

        /// <summary>
        /// 生成跳转到其他流程的URL字符串
        /// </summary>
        /// <param name="paras">跳转后页面参数对象</param>
        /// <returns>URl</returns>
        public static string CreateQueryString(SendWorkFlowPageParams paras)
        {
            // Building the URL is left entirely to FunctionCodeLibCtrl.CreateSendString.
            return FunctionCodeLibCtrl.CreateSendString(paras);
        }

        /// <summary>
        /// Obsolete with error set to true makes any call to this method a compile-time error.
        /// </summary>
        [Obsolete("该方法已过时", true)]
        public DataSet GetDoneNodeDetail(string CaseNo)
        {
            if (string.IsNullOrEmpty(CaseNo))
                return null;

            // Loads only the done step IDs for the case and fetches their rows, copied into a new
            // DataSet.
            int[] IDs = SysObjects.entityManager.GetCaseStepDoneID0s(CaseNo);
            CaseQuery cq = new CaseQuery();
            DataTable dt = cq.GetDataTableByID0s(IDs, false);
            DataSet ds = new DataSet();
            ds.Tables.Add(dt.Copy());
            return ds;
        }

        // 方法"GetDoneNodeDetailEx"已过时，请不要使用！
        [Obsolete("该方法已过时", true)]
        public DataSet GetDoneNodeDetailEx(string CaseNo)
        {
            if (string.IsNullOrEmpty(CaseNo))
                return null;
            MwCaseStep[] steps = GetCaseDoneStepInfo(CaseNo);
            // Done steps are indexed by step ID so that each step's previous step can be found
            // without another query; Hashtable.Add throws if two steps share an ID.
            System.Collections.Hashtable ht = new System.Collections.Hashtable();
            if (steps != null && steps.Length > 0)
            {
                foreach (MwCaseStep step in steps)
                {
                    ht.Add(step.ID, step);
                }
                // The flow name is taken from the first step and written on every row.
                int flowID = steps[0].FlowID;
                string flowName = FlowManage.GetFlowNameByFlowID(flowID);
                int num = steps.Length;
                string[] actNames = new string[num];
                string[] utNames = new string[num];
                string[] mainUtNames = new string[num];
                string[] spNames = new string[num];
                string[] preTakenNames = new string[num];
                // Builds display names into arrays parallel to steps, so index i describes
                // steps[i].
                for (int i = 0; i < num; i++)
                {
                    actNames[i] = FlowManage.GetNodeNameByActiveID(steps[i].ActiveID);
                    utNames[i] = MemberQuery.GetUserNameByUserID(steps[i].UnderTakeManID);
                    // The main undertaker is named only when its ID is positive, and the name
                    // already looked up is reused when it is the same person as the undertaker.
                    if (steps[i].MainUnderTakeManID > 0)
                    {
                        if (steps[i].MainUnderTakeManID == steps[i].UnderTakeManID)
                            mainUtNames[i] = utNames[i];
                        else
                            mainUtNames[i] = MemberQuery.GetUserNameByUserID(steps[i].MainUnderTakeManID);

                    }
                    if (steps[i].SuperviseID > 0)
                    {
                        spNames[i] = MemberQuery.GetUserNameByUserID(steps[i].SuperviseID);
                    }
                    // The previous undertaker is found only when the previous step is itself among
                    // the done steps; otherwise the entry stays null.
                    if (steps[i].PreStep > 0)
                    {
                        MwCaseStep preStep = ht[steps[i].PreStep] as MwCaseStep;
                        if (preStep != null)
                        {
                            preTakenNames[i] = MemberQuery.GetUserNameByUserID(preStep.UnderTakeManID);
                        }
                    }

                }
                CaseQuery cq = new CaseQuery();
                cq.CaseNo = CaseNo;
                cq.SearchExpress = " AND (历史标志=1 OR 现状标志=0) ";
                DataTable dt = cq.GetSteps();
                // The table is copied before columns are added, so the rows returned by CaseQuery
                // are not altered.
                dt = dt.Copy();
                dt.Columns.Add("FlowName");
                dt.Columns.Add("ActiveName");
                dt.Columns.Add("UTakenName");
                dt.Columns.Add("MainTakenName");
                dt.Columns.Add("SupManName");
                dt.Columns.Add("PreTakenManName");
                // Row i receives the names computed for steps[i], so rows and steps are paired by
                // position.
                for (int i = 0; i < dt.Rows.Count; i++)
                {
                    dt.Rows[i]["FlowName"] = flowName;
                    dt.Rows[i]["ActiveName"] = actNames[i];
                    dt.Rows[i]["UTakenName"] = utNames[i];
                    dt.Rows[i]["MainTakenName"] = mainUtNames[i];
                    dt.Rows[i]["SupManName"] = spNames[i];
                    dt.Rows[i]["PreTakenManName"] = preTakenNames[i];

                }
                DataSet ds = new DataSet();
                ds.Tables.Add(dt);
                return ds;
            }
            return null;
        }


    }
}
