/*
 * Backs a pending-case box on a page. It counts and pages the session user's pending case steps,
 * builds links to the handling, view and hand-over pages, and passes single-case actions through
 * to CaseManage and the workflow. Every count and list query puts a fixed 移交方向 filter first,
 * limits non-administrators to steps they undertake, and ANDs in any caller expression; the
 * supervise variants only add a subquery and reuse those queries. The constants hold the column
 * names for the pending-case list. The link methods encode the step through
 * FunctionCodeLibCtrl.CreateSendString.
 */
using System;
using System.Data;
using System.Web.UI;
using MelveTec.UI;
using MelveTec.UI.Security;
using MelveTec.UI.Framework;
using MelveTec.WorkFlowDotNet;
using MelveTec.WorkFlowDotNet.Entity;
using System.Web.UI.WebControls;
using MelveTec.EgovInterface.DrawPanel;
namespace MelveTec.EgovInterface
{
    /// <summary>
    /// 待办案卷箱
    /// </summary>
    public class DoingBox
    {
        #region 待办列表字段
        /// <summary>
        /// ID0
        /// </summary>
        public const string DID0 = "ID0";
        /// <summary>
        /// 案件编号
        /// </summary>
        public const string DCaseNo = "案件编号";
        /// <summary>
        /// 案件名称
        /// </summary>
        public const string DCaseName = "案件名称";
        /// <summary>
        /// 流程名称
        /// </summary>
        public const string DFlowName = "流程名称";
        /// <summary>
        /// 流程ID
        /// </summary>
        public const string DFlowID = "流程ID";
        /// <summary>
        /// 活动名
        /// </summary>
        public const string DActiveName = "活动名称";
        /// <summary>
        /// 活动ID
        /// </summary>
        public const string DActiveID = "活动ID";
        /// <summary>
        /// 承办人
        /// </summary>
        public const string DUnderTakenMan = "承办人";
        /// <summary>
        /// 承办人ID
        /// </summary>
        public const string DUnderTakenID = "承办人ID";
        /// <summary>
        /// 主承办人
        /// </summary>
        public const string DMainUnderTakenID = "主承办人ID";
        /// <summary>
        /// 承办意见
        /// </summary>
        public const string DOpinion = "承办意见";
        /// <summary>
        /// 承办时间
        /// </summary>
        public const string DUnderTakenTime = "承办时间";
        /// <summary>
        /// 延迟时间
        /// </summary>
        public const string DDelayTime = "延迟时间";
        /// <summary>
        /// 案件备注
        /// </summary>
        public const string DRemark = "备注";

        /// <summary>
        /// 案件状态
        /// </summary>
        public const string DCaseState = "案件状态";
        /// <summary>
        /// 前活动名
        /// </summary>
        public const string DPreActiveName = "前活动";
        /// <summary>
        /// 前承办人
        /// </summary>
        public const string DPreActiveUnderTakenMan = "前承办人";
        /// <summary>
        /// 移交方向
        /// </summary>
        public const string DHandOverDirect = "移交方向";
        /// <summary>
        /// 活动时限
        /// </summary>
        public const string DActiveLimit = "活动时限";
        /// <summary>
        /// 剩余时限
        /// </summary>
        public const string DActiveLiveTime = "剩余时限";
        /// <summary>
        /// 绑定案件个数
        /// </summary>
        public const string DCaseBindNum = "绑定案件个数";
        #endregion

        #region 获取待办信息
        /// <summary>
        /// 获取用户待办案件个数
        /// </summary>
        /// <param name="page">页面</param>
        /// <param name="SeachExpress">查询条件</param>
        /// <returns>总个数</returns>
        public int GetUserDoingCaseNum(Page page, string SeachExpress)
        {
            // The user comes from the session; with no user in the session the count is -1, which
            // callers can tell apart from a real 0.
            CurrentUserInfo userinfo = new CurrentUserInfo(page.Session);
            if (userinfo.IsNULL)
                return -1;

            // The direction filter is always present and comes first, so a caller expression is
            // joined with AND. Example: SeachExpress "案件编号='A1'" gives "  移交方向 < 100000  AND
            // 案件编号='A1'".
            string SearchExpress = "";
            //增加移交方向的查询过滤
            SearchExpress = "  移交方向 < 100000 ";

            if (!string.IsNullOrEmpty(SeachExpress))
            {
                SearchExpress += " AND " + SeachExpress;
            }
            CaseQuery query = new CaseQuery();
            // Administrators get no undertaker filter and so count every user's pending steps.
            if (!userinfo.IsAdmin)
                query.UnderTakeMan = Convert.ToInt64(userinfo.UserID);
            query.SearchExpress = SearchExpress;
            query.useFlowDoingCase = true;
            int totalnum = Convert.ToInt32(query.GetStepNum());
            return totalnum;  //获取总数量                 
        }

        /// <summary>
        /// 获取用户待办案件列表
        /// </summary>
        /// <param name="page">页面</param>
        /// <param name="SeachExpress">查询条件</param>
        /// <param name="PageSize">每页行数</param>
        /// <param name="PageIndex">当前页码</param>
        /// <param name="OrderField">排序字段</param>
        /// <param name="SortAscending">排序方式</param>
        /// <returns></returns>
        public DataSet GetUserDoingCaseList(Page page, string SeachExpress, int PageSize, int PageIndex, string OrderField, bool SortAscending)
        {
            CurrentUserInfo userinfo = new CurrentUserInfo(page.Session);
            // Returns null both when no user is in the session and when the requested page has no
            // rows; callers cannot tell these apart from the result alone.
            if (userinfo.IsNULL)
                return null;
            string SearchExpress = "";
            //增加移交方向的查询过滤
            SearchExpress = "  移交方向 < 100000 ";

            if (!string.IsNullOrEmpty(SeachExpress))
            {
                SearchExpress += " AND " + SeachExpress;
            }
            CaseQuery query = new CaseQuery();
            if (!userinfo.IsAdmin)
                query.UnderTakeMan = Convert.ToInt64(userinfo.UserID);
            query.SearchExpress = SearchExpress;
            query.useFlowDoingCase = true;
            // Paging and the sort field are passed through as given, and SortAscending is inverted
            // into IsSortDesc.
            query.PageSize = PageSize;
            query.PageIndex = PageIndex;
            query.SortField = OrderField;
            query.IsSortDesc = !SortAscending;
            DataTable dt = query.GetSteps();
            if (dt != null && dt.Rows.Count > 0)
            {
                // The result table is wrapped in a new DataSet as its only table.
                DataSet list = new DataSet();
                list.Tables.Add(dt);
                return list;
            }
            else
                return null;
        }

        /// <summary>
        /// 获取主管的待办案件数量
        /// </summary>
        /// <returns></returns>
        public int GetSuperviseDoingCaseNum(Page page, string SearchExpress)
        {
            // Limits results to step IDs listed in LANDFLOWGLOB with 督办ID above 0 and 现状标志 equal
            // to 1. The subquery is ANDed after any caller expression, and GetUserDoingCaseNum
            // then puts the direction filter in front.
            string superviseexp = "ID0 in (SELECT ID0 FROM LANDFLOWGLOB WHERE 督办ID>0 AND 现状标志=1)";
            if (!string.IsNullOrEmpty(SearchExpress))
                SearchExpress += " AND " + superviseexp;
            else
                SearchExpress = superviseexp;
            return GetUserDoingCaseNum(page, SearchExpress);
        }

        /// <summary>
        ///  获取主管的待办案件列表
        /// </summary>
        /// <returns>DataSet</returns>
        public DataSet GetSuperviseDoingCaseList(Page page, string SeachExpress, int PageSize, int PageIndex, string OrderField, bool SortAscending)
        {
            // Same restriction as GetSuperviseDoingCaseNum, applied to the paged list.
            string superviseexp = "ID0 in (SELECT ID0 FROM LANDFLOWGLOB WHERE 督办ID>0 AND 现状标志=1)";
            if (!string.IsNullOrEmpty(SeachExpress))
                SeachExpress += " AND " + superviseexp;
            else
                SeachExpress = superviseexp;
            return GetUserDoingCaseList(page, SeachExpress, PageSize, PageIndex, OrderField, SortAscending);
        }
        #endregion
        #region 跳转相关
        /// <summary>
        /// 设置案件处理（案件放到案件处理框）
        /// </summary>
        /// <param name="page">对应页面</param>
        /// <param name="LinkBtn">链接按钮</param>
        /// <param name="paras">发送到处理页面的参数</param>
        ///<param name="BindNum">绑定案件个数</param>
        public void SetLinkToCaseNodePage(CommonPage page, ref LinkButton LinkBtn, SendWorkFlowPageParams paras, int BindNum)
        {
            string fullpath = "";
            // Steps with bound cases open the binding page. Its URL comes from the CasesBindDoing
            // key, falling back to MyCaseBoxBinding when that key is empty, and it receives only
            // the URL-encoded IndexID0 as BindingIDs.
            if (BindNum > 0)
            {
                string CaseProcessURL = PageFileConfig.Instance["CasesBindDoing"];
                if (string.IsNullOrEmpty(CaseProcessURL))
                    CaseProcessURL = PageFileConfig.Instance.MyCaseBoxBinding;
                fullpath = page.ResolveUrl(CaseProcessURL + "?MainBoxid=1&BindingIDs=" + page.Server.UrlEncode(paras.IndexID0.ToString()));
            }
            else
            {
                // Without bound cases the full parameter set goes to the workbench, with
                // MainBoxID=1 appended after the query string.
                string querystring = CreateQueryString(paras);

                fullpath = PageFileConfig.Instance.MyCaseWorkbenchURL + "?" + querystring;
                fullpath += "&MainBoxID=1"; //待办
            }
            // The button loads the URL into the main frame, whereas SetLinkToCaseViewPage opens a
            // blank window.
            page.ScriptSetMainframeTo(LinkBtn, fullpath);
        }
        /// <summary>
        /// 设置连接到案件处理页面
        /// </summary>
        /// <param name="page">对应页面</param>
        /// <param name="LinkBtn">链接按钮</param>
        /// <param name="paras">发送到处理页面的参数</param>
        public void SetLinkToCaseViewPage(CommonPage page, ref LinkButton LinkBtn, SendWorkFlowPageParams paras)
        {
            string querystring = FunctionCodeLibCtrl.CreateSendString(paras);

            string fullpath = "";
            PageFileConfig config = PageFileConfig.Instance;

            fullpath = config.My_ViewCaseDoneDetialURL + "?" + querystring;
            page.ScriptOpenBlankWindow(LinkBtn, fullpath);

        }


        /// <summary>
        /// 设置连接到移交页面
        /// </summary>
        /// <param name="page">对应页面</param>
        /// <param name="Btn">按钮</param>
        /// <param name="paras">发送到处理页面的参数</param>
        public void SetLinkToHandOverPage(CommonPage page, ref WebControl Btn, SendWorkFlowPageParams paras)
        {
            string querystring = FunctionCodeLibCtrl.CreateSendString(paras);

            string fullpath = "";
            PageFileConfig config = PageFileConfig.Instance;

            // MainBoxID=1 is appended so the hand-over page receives the same box marker as the
            // workbench link.
            fullpath = config.My_HandOverPageURL + "?" + querystring + "&MainBoxID=1";
            page.ScriptSetMainframeTo(Btn, fullpath);
        }
        #endregion

        #region 其他操作相关
        /// <summary>
        /// 获取单项服务的根功能码ID
        /// </summary>
        /// <param name="ActiveID">活动ID</param>
        /// <returns>根功能码ID</returns>
        [Obsolete("本方法已经过时，请使用FunctionCodeLibCtrl.GetFirstEventCodeByActiveID()方法", false)]
        public int GetFirstEventCodeByActiveID(int ActiveID)
        {
            // Activity IDs of 0 or less return 0 without a lookup.
            if (ActiveID > 0)
            {
                return FunctionCodeLibCtrl.GetFirstEventCodeByActiveID(ActiveID);
            }
            return 0;
        }
        /// <summary>
        /// 获取案件步骤状态是否为已完成
        /// </summary>
        /// <param name="ID0">步骤ID</param>
        /// <returns>True:已完成，False:未完成</returns>
        public bool CheckCaseNodeFinish(int ID0)
        {
            // Step IDs below 1 are reported as not finished without a lookup.
            if (ID0 < 1)
                return false;
            return CaseManage.CheckCaseStepFinish(ID0);
        }
        /// <summary>
        /// 改变案件状态描述
        /// </summary>
        /// <param name="ID0">案件ID</param>
        /// <param name="State">状态描述</param>
        public void ChangeCaseState(int ID0, string State)
        {
            CaseManage.ChangeCaseState(ID0, State);

        }
        /// <summary>
        /// 获取多人待办状态
        /// </summary>
        /// <param name="FlowID">FlowID</param>
        /// <param name="CaseNo">案件编号</param>
        /// <param name="ActiveID">活动ID</param>
        /// <returns>多人待办状态</returns>
        public string GetMultiDoingInfo(int FlowID, string CaseNo, int ActiveID)
        {
            string resMsg=null;
            // The workflow check runs only when FlowID and ActiveID are positive and CaseNo is
            // non-empty; otherwise null is returned.
            if(FlowID>0&&ActiveID>0&&!string.IsNullOrEmpty(CaseNo))
            {
                resMsg=SysObjects.workflow.checkMulHandOver(CaseNo,ActiveID);
            }
            return resMsg;
        }
        /// <summary>
        /// 签收并锁定案卷
        /// </summary>
        /// <param name="ActiveID">活动ID</param>
        /// <param name="CaseNo">案卷编号</param>
        /// <param name="UserID">用户ID</param>
        /// <returns>锁定信息,正常返回““，警告信息</returns>
        public string AcceptAndLockCase(int ActiveID, string CaseNo, int UserID)
        {
            return CaseManage.AcceptAndLockCase(ActiveID, CaseNo, UserID);
        }
        /// <summary>
        /// 签收并锁定案卷
        /// </summary>
        /// <param name="StepID0">步骤ID0</param>
        /// <param name="UserID">用户ID</param>
        /// <returns>返回锁定信息</returns>
        public string AcceptAndLockCase(long StepID0, int UserID)
        {
            // Resolves the step's activity and case number and then locks through the same
            // CaseManage call as the other overload; IDs of 0 or less return an empty string
            // without locking.
            if (StepID0 > 0 && UserID > 0)
            {
                MwCaseStep cs = CaseManage.GetCaseStepInfo(StepID0);
                return CaseManage.AcceptAndLockCase(cs.ActiveID, cs.CaseNo, UserID);
            }
            return "";
        }
        /// <summary>
        /// 隐藏不能办的案件
        /// </summary>
        /// <param name="ID0">一个案件的ID值</param>
        /// <returns>是否成功</returns>
        public int HiddenCanNotDoingCase(int ID0)
        {
            return CaseManage.HiddenCanNotDoingCase(ID0);
        }

        /// <summary>
        /// 获取案件督办信息
        /// </summary>
        /// <param name="ID0">ID0</param>
        /// <returns>DataTable</returns>
        public DataTable GetCaseSuperviseInfo(int ID0)
        {
            return CaseManage.GetSuperviseInfoByID(ID0);
        }
        #endregion

        /// <summary>
        /// 创建发送到下一个页面的查询字符串
        /// </summary> 
        /// <param name="paras">参数</param>
        /// <returns>返回查询字符串</returns>
        public static string CreateQueryString(SendWorkFlowPageParams paras)
        {
            // Static wrapper over FunctionCodeLibCtrl.CreateSendString, the same encoding the link
            // methods use.
            return FunctionCodeLibCtrl.CreateSendString(paras);
        }
        /// <summary>
        /// 解释方向
        /// </summary>
        /// <param name="Direct">方向</param>
        /// <returns>方向的中文</returns>
        public static string ParseDirectName(int Direct)
        {
            return FlowManage.ParseDirectName(Direct);
        }
        /// <summary>
        /// 查询在某个人待办箱里的某一类型的待办
        /// </summary>
        /// <param name="UserID">用户ID</param>
        /// <param name="PreGroupCode">前置环节组代码</param>
        /// <param name="PrecisionMatch">精确匹配</param>
        /// <returns></returns>
        public static string[] SearchDoingCaseByPreGroup(int UserID, string PreGroupCode, bool PrecisionMatch)
        {
            return CaseManage.SearchDoingStepByPreGroup(UserID, PreGroupCode, PrecisionMatch);
        }

        /// <summary>
        /// 获取待办箱警示案件列表
        /// </summary>
        /// <returns></returns>
        public string[] GetDoingBoxWarningSteps()
        {
            // Each call builds a new CaseMonitor, so no monitor state is kept between calls.
            CaseMonitor monitor = new CaseMonitor();
            return monitor.GetDoingBoxWarningSteps();
        }
     }
}
