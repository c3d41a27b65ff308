/*
 * Static helpers create, update, cancel and read entrust records between a principal and an agent.
 * Most of them pass the call on to SysObjects.workflow or SysObjects.entityManager; the rest run
 * SQL on FLOW_ENTRUST, FLOW_ENTRUST_TASK and FLOWNODE. Task trees are filled into a TreeView the
 * caller supplies. The case-list methods read the logged-in user from the page's session and hand
 * a built filter to CaseQuery. For an agent's current list, BuildentrustSql turns each started
 * entrust that names the user into OR-joined conditions on 承办人ID, 活动ID and 承办时间.
 */
namespace MelveTec.EgovInterface
{
using MelveTec.WorkFlowDotNet.Entity;
using MelveTec.WorkFlowDotNet.Utility;
using System;
using System.Data;
using System.Text;
using System.Web.UI;
using System.Web.UI.WebControls;

public class EntrustManage
{
    /// <summary>
    /// Only negative codes are rejected; zero passes, and the string the workflow returns is handed
    /// back unchanged.
    /// </summary>
    public static string CreateNewEntrust(int EntruFromCode, int EntrustToCode, int ManageManID, bool IsFullTask, int[] task, DateTime StartDate, bool IsAutoCancel, string EntrustType, string remark)
    {
        if ((EntruFromCode < 0) || (EntrustToCode < 0))
        {
            throw new ArgumentException("Argument Error! EnstrustFromCode<0 OR EntrustToCode<0");
        }
        return SysObjects.workflow.Entrust_CreateNewEntrust(EntruFromCode, EntrustToCode, ManageManID, IsFullTask, task, StartDate, IsAutoCancel, EntrustType, remark);
    }

    public static void DestroyEntrust(long EntrustID)
    {
        if (EntrustID < 0L)
        {
            throw new ArgumentException("Argument Error! EntrustID < 0");
        }
        SysObjects.workflow.Entrust_DestroyThisEntrust(EntrustID);
    }

    /// <summary>
    /// A positive EntrustID updates that record directly and skips the negative-code check. Zero or
    /// a negative ID creates a new entrust through CreateNewEntrust, so that check applies only in
    /// this case.
    /// </summary>
    public static string SaveEntrustInfo(int EntrustID, int EntruFromCode, int EntrustToCode, int ManageManID, bool IsFullTask, int[] task, DateTime StartDate, bool IsAutoCancel, string EntrustType, string remark)
    {
        if (EntrustID > 0)
        {
            return SysObjects.workflow.Entrust_UpdateEntrust(EntrustID, EntruFromCode, EntrustToCode, ManageManID, IsFullTask, task, StartDate, IsAutoCancel, EntrustType, remark);
        }
        return CreateNewEntrust(EntruFromCode, EntrustToCode, ManageManID, IsFullTask, task, StartDate, IsAutoCancel, EntrustType, remark);
    }

    /// <summary>
    /// Shorthand for the three-argument overload with IsHistory false.
    /// </summary>
    public static MwFlowEntrust[] GetEntrustInfo(int EnstrustFromCode, int EntrustToCode)
    {
        return GetEntrustInfo(EnstrustFromCode, EntrustToCode, false);
    }

    public static MwFlowEntrust[] GetEntrustInfo(int EnstrustFromCode, int EntrustToCode, bool IsHistory)
    {
        return SysObjects.workflow.Entrust_GetExistEntrust((long) EnstrustFromCode, (long) EntrustToCode, IsHistory);
    }

    public static MwFlowEntrust GetEntrustInfo(int EntrustID, bool IsHistory)
    {
        if (EntrustID < 0)
        {
            throw new ArgumentException("Argument Error! EntrustID<0");
        }
        return SysObjects.workflow.Entrust_GetExistEntrust((long) EntrustID, IsHistory);
    }

    /// <summary>
    /// Passes -1 in place of the agent code, with IsHistory false; BuildentrustSql passes -1 in
    /// place of the principal code in the same way.
    /// </summary>
    public static MwFlowEntrust[] GetUserEffectiveEntrustInfo(int EntrustFromCode)
    {
        return SysObjects.workflow.Entrust_GetExistEntrust((long) EntrustFromCode, -1L, false);
    }

    /// <summary>
    /// Returns every FLOW_ENTRUST column of the rows whose 委托人ID is this user; the method below
    /// does the same on 代理人ID.
    /// </summary>
    public static DataSet GetUserAllEntrustToInfo(int EntrustFromManID)
    {
        return SysObjects.CreateDbHandler().ExecuteQuery("select * from FLOW_ENTRUST where 委托人ID=" + EntrustFromManID.ToString());
    }

    public static DataSet GetUserAllEntrustFromInfo(int EntrustToManID)
    {
        return SysObjects.CreateDbHandler().ExecuteQuery("select * from FLOW_ENTRUST where 代理人ID=" + EntrustToManID.ToString());
    }

    public static MwFlowEntrustTask[] GetEntrustTaskInfo(int EntrustID)
    {
        if (EntrustID < 0)
        {
            throw new ArgumentException("Argument Error! EntrustID<0");
        }
        return SysObjects.entityManager.GetCaseEntrustTaskInfo(EntrustID);
    }

    /// <summary>
    /// Gives the 委托ID of a 状态 1 entrust from this principal whose task list holds the activity. It
    /// returns 0 when either ID is not positive or when nothing matches; if several rows match, the
    /// first row ExecuteScalar reads decides.
    /// </summary>
    public static int GetEntrustInfoByActive(int EntrustFromManID, int ActiveID)
    {
        if ((EntrustFromManID <= 0) || (ActiveID <= 0))
        {
            return 0;
        }
        string sql = "SELECT 委托ID FROM FLOW_ENTRUST WHERE 状态=1 AND 委托人ID=" + EntrustFromManID + " AND 委托ID IN (SELECT 委托ID FROM FLOW_ENTRUST_TASK WHERE 活动ID=" + ActiveID + ")";
        object obj2 = SysObjects.CreateDbHandler().ExecuteScalar(sql);
        if ((obj2 == null) || (obj2 == DBNull.Value))
        {
            return 0;
        }
        return Convert.ToInt32(obj2);
    }

    /// <summary>
    /// The root node 任务列表 is wrapped in a TreeNodeSerializable so the workflow object can fill it
    /// by ref. ToTreeNode then writes the result back into the node, and only after that is the
    /// node added to the tree.
    /// </summary>
    public static void GetUserAllTaskTree(int EnstruFromCode, bool ShowCheckBox, ref TreeView tree)
    {
        if (EnstruFromCode < 0)
        {
            throw new ArgumentException("Argument Error!  EnstruFromCode < 0");
        }
        TreeNode node = new TreeNode("任务列表");
        TreeNodeSerializable sNode = new TreeNodeSerializable(node);
        SysObjects.workflow.Entrust_GetAllTaskof(EnstruFromCode, ShowCheckBox, ref sNode);
        sNode.ToTreeNode(node);
        tree.Nodes.Add(node);
    }

    /// <summary>
    /// Builds one parent per flow, titled by FlowManage.GetFlowNameByFlowID, with one child per
    /// node name of the entrust's activities. An empty result leaves the tree unchanged.
    /// </summary>
    public static void GetEntrustTaskTree(int EnstruID, bool ShowCheckBox, ref TreeView tree)
    {
        if (EnstruID < 0)
        {
            throw new ArgumentException("Argument Error!  EnstruID < 0");
        }
        string str = "select 流程ID,节点名称 from FLOWNODE where 活动ID in (select 活动ID from FLOW_ENTRUST_TASK where  委托ID = " + EnstruID.ToString() + ")";
        DataSet set = SysObjects.CreateDbHandler().ExecuteQuery(str);
        if ((set != null) && (set.Tables.Count > 0))
        {
            if (set.Tables[0].Rows.Count > 0)
            {
                int num = -1;
                TreeNode item = null;
                foreach (DataRow row in set.Tables[0].Rows)
                {
                    int flowID = Convert.ToInt32(row["流程ID"]);
                    // A new parent starts whenever 流程ID differs from the previous row's; num
                    // starts at -1, so the first row always opens one. Rows come in the order the
                    // query returns them, so flows 5, 5, 7 give two parents while 5, 7, 5 give
                    // three.
                    if (num != flowID)
                    {
                        item = new TreeNode();
                        item.Text = FlowManage.GetFlowNameByFlowID(flowID);
                        tree.Nodes.Add(item);
                        num = flowID;
                    }
                    TreeNode child = new TreeNode();
                    child.Text = row["节点名称"].ToString();
                    item.ChildNodes.Add(child);
                }
            }
        }
    }

    /// <summary>
    /// Returns null when nobody is logged in or the user has no started entrust. Otherwise the
    /// agent's current steps come from CaseQuery with useFlowDoingCase, as the only table of a new
    /// DataSet.
    /// </summary>
    public static DataSet GetUserDelegateCaseList(Page page, string SeachExpress, int PageSize, int PageIndex, string OrderField, bool SortAscending)
    {
        MelveTec.UI.Security.CurrentUserInfo userInfo = new MelveTec.UI.Security.CurrentUserInfo(page.Session);

        if (userInfo.IsNULL)
            return null;

        string filter = BuildentrustSql(userInfo.UserID);
        if (string.IsNullOrEmpty(filter))
        {
            return null;
        }

        if (!string.IsNullOrEmpty(SeachExpress))
        {
            filter = filter + " AND " + SeachExpress;
        }
        CaseQuery query = new CaseQuery();
        query.useFlowDoingCase = true;
        query.SearchExpress = filter;
        query.PageIndex = PageIndex;
        query.PageSize = PageSize;
        query.SortField = OrderField;
        query.IsSortDesc = !SortAscending;
        DataSet set = new DataSet();
        set.Tables.Add(query.GetSteps());
        return set;
    }

    /// <summary>
    /// 获得指定用户所有已经委托出去的历史信息。实际是获得现状标志=0(表示历史)、办理人ID=指定用户ID的步骤(这些步骤都是被委托出去的)。
    /// </summary>
    /// <param name="page">当页面权限检查用的Page对象。为了获得登录用户,</param>
    /// <param name="SeachExpress">自定义查询条件表达式。必须是有效的SQL,</param>
    /// <param name="PageSize">每页显示记录条数。</param>
    /// <param name="PageIndex">页索引。</param>
    /// <param name="OrderField">排序用字段名。</param>
    /// <param name="SortAscending">排序增/减方式。</param>
    /// <returns>返回http://[host]/UI/Workflow/*.*页面上的GridView.DataSource.</returns>
    public static DataTable GetUserDelegateCaseHistoryList(Page page, string SeachExpress, int PageSize, int PageIndex, string OrderField, bool SortAscending)
    {
        MelveTec.UI.Security.CurrentUserInfo userInfo = new MelveTec.UI.Security.CurrentUserInfo(page.Session);
        if (userInfo.IsNULL)
            return null;

        // Starting with 1=1 lets each further condition be added with a leading AND.
        string filter = " 1=1 ";

        CaseQuery query = new CaseQuery();
        query.OnlyCurrentFlag = true;
        // A non-admin sees only history rows (现状标志 0) whose 保留字段1 holds their own user ID; an
        // admin sees every history row in which 保留字段1 is filled.
        if (!userInfo.IsAdmin)
            filter = filter + " AND 现状标志=0 AND 保留字段1='" + userInfo.UserID + "'";
        else
            filter += " AND 现状标志=0 AND 保留字段1 IS NOT NULL AND 保留字段1 <> ''";
        if (!string.IsNullOrEmpty(SeachExpress))
        {
            filter = filter + " AND " + SeachExpress;
        }
        query.SearchExpress = filter;
        query.PageIndex = PageIndex;
        query.PageSize = PageSize;
        query.OnlyCurrentFlag = false;
        query.SortField = OrderField;
        query.IsSortDesc = !SortAscending;
        
        DataTable table = query.GetSteps();        
        return table;
    }

    /// <summary>
    /// 获得指定用户所有已经委托出去的历史信息符合先决条件的数量。实际是获得现状标志=0(表示历史)、办理人ID=指定用户ID的步骤(这些步骤都是被委托出去的)。
    /// </summary>
    /// <param name="page">当前调用本方法的Page实例，好获得所有当前网页的权限等信息(如：当前登陆人的信息)。</param>
    /// <param name="SeachExpress">自定义查询条件表达式。必须是有效的SQL,</param>
    /// <returns>返回符合条件的记录条数。</returns>
    public static int GetUserDelegateCaseHistoryNum(Page page, string SeachExpress)
    {
        // Returns -1 when no user is logged in, so callers can tell this apart from a count of 0.
        // The filter is built the same way as in the list method, and GetStepNum's result is cast
        // to int.
        MelveTec.UI.Security.CurrentUserInfo userInfo = new MelveTec.UI.Security.CurrentUserInfo(page.Session);
        if (userInfo.IsNULL)
            return -1;

        string filter = " 1=1 ";
        if (!userInfo.IsAdmin)
            filter = filter + " AND 现状标志=0 AND  保留字段1 = " + userInfo.UserID;
        else
            filter += " AND 现状标志=0 AND 保留字段1 IS NOT NULL and 保留字段1 <> ''";
        if (!string.IsNullOrEmpty(SeachExpress))
        {
            filter = filter + " AND " + SeachExpress;
        }
        CaseQuery query = new CaseQuery();
        query.OnlyCurrentFlag = false;
        query.SearchExpress = filter;
        return (int) query.GetStepNum();
    }

    /// <summary>
    /// 根据委托表修饰当前用户的任务信息的sql表达式
    /// </summary>
    /// <param name="DailiID">当前代理人Id（登录用户或Agency User）</param>
    /// <returns>修饰任务认领的sql表达式</returns>
    private static string BuildentrustSql(string DailiID)
    {
        // Throws if DailiID is not numeric. A null or empty entrust list yields null, which
        // GetUserDelegateCaseList treats as having no entrust.
        MwFlowEntrust[] info = GetEntrustInfo(-1, Convert.ToInt32(DailiID));
        if (info == null || info.Length == 0)
        {
            return null;
        }
        StringBuilder builder = new StringBuilder();
        ZalraVia.QuickDataBase.IDataBaseHandler handler = SysObjects.CreateDbHandler();
        ZalraVia.QuickDataBase.ISQLGenerator sQLGenerator = handler.DbAdapter.GetSQLGenerator();
        foreach (MwFlowEntrust entrust in info)
        {
            //如果委托时间大于当前时间，则跳过(委托尚未开始)
            if (Convert.ToDateTime(entrust.EffectiveDate) > DateTime.Now)
                continue;
            // An entrust of all tasks adds a term of the form ( 承办人ID = principal AND a 承办时间
            // segment built with Greater against EffectiveDate )or.
            if (entrust.EntrustAll)
            {
                builder.Append("( 承办人ID = ");
                builder.Append(entrust.EntrustManID.ToString());
                string sql = sQLGenerator.CreateDateTimeSQLSegment("承办时间", ZalraVia.QuickDataBase.QueryOperatorEnum.Greater, Convert.ToDateTime(entrust.EffectiveDate), true);
                builder.Append(" AND " + sql + " )or ");
            }
            else
            {
                // Otherwise the entrust's own activities narrow the term. An entrust with no task
                // rows adds nothing, so none of its steps pass the filter.
                MwFlowEntrustTask[] entrustTaskInfo = GetEntrustTaskInfo(entrust.EntrustID);
                if ((entrustTaskInfo != null) && (entrustTaskInfo.Length > 0))
                {
                    builder.Append("( 承办人ID = ");
                    builder.Append(entrust.EntrustManID.ToString());
                    builder.Append(" and 活动ID in(");
                    foreach (MwFlowEntrustTask task in entrustTaskInfo)
                    {
                        builder.Append(task.ActiveID);
                        builder.Append(",");
                    }
                    // The length is always positive at this point, so this drops the comma after
                    // the last activity ID and closes the list: tasks 3 and 4 give 活动ID in(3,4).
                    if (builder.Length > 0)
                    {
                        builder.Remove(builder.Length - 1, 1);
                        builder.Append(")");
                    }
                    string str2 = sQLGenerator.CreateDateTimeSQLSegment("承办时间", ZalraVia.QuickDataBase.QueryOperatorEnum.Greater, Convert.ToDateTime(entrust.EffectiveDate), true);
                    builder.Append(" AND " + str2 + " )or ");
                }
            }
        }
        string str3 = builder.ToString();
        // Each term ends in )or, so cutting at the last "or" drops the trailing one: principal 12
        // with all tasks gives ( 承办人ID = 12 AND segment ). If every entrust was skipped, the
        // string is empty and is returned as it is, which the caller rejects just as it rejects
        // null.
        if (str3.Length > 3)
        {
            str3 = str3.Substring(0, str3.LastIndexOf("or"));
        }
        return str3;
    }
}
}
