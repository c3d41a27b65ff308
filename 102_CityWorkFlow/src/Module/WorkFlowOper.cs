/*
 * Runs case operations for one user, whose MemberUser record is loaded once in the constructor and
 * used as the undertaker in every query. Case creation turns a flow code into a flow ID and asks
 * WorkFlowSupport to open a case. The list and count methods combine the caller's condition text
 * with flow-ID and status conditions, pass it to CaseQuery or DoneBox, and copy the resulting
 * DataTable rows into FlowCase objects. GetStepHandoverToUsers reuses getNewCase to tell a new
 * case from a case already in progress before it builds the tree of people a step can be handed
 * to. GetCaseHistory reduces a case's steps to one entry per activity name.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using MelveTec.WorkFlowModel;
using MelveTec.EgovInterface;
using MelveTec.WorkFlowDotNet.Entity;
using MelveTec.WorkFlowDotNet;
using MelveTec.Security;
using System.Data;
using System.Collections;
using System.Linq.Expressions;
using CityWorkFlow.Entity;
using MelveTec.WorkFlowDotNet.Utility;

namespace CityWorkFlow.Module
{
    /// <summary>
    /// 流程操作类
    /// </summary>
    public class WorkFlowOper
    {
        /// <summary>
        /// Set only in the constructor and read by every method that filters by undertaker.
        /// </summary>
        private MemberUser _userInfo;
        /// <summary>
        /// 构造
        /// </summary>
        /// <param name="userId">承办人帐号</param>
        public WorkFlowOper(string userId)
        {
            // userId must be numeric text: Convert.ToInt32 throws FormatException otherwise, and a
            // null string becomes user 0.
            _userInfo = MemberQuery.GetUserInfo(Convert.ToInt32(userId));
 
        }

        #region 属性
        /// <summary>
        /// 用户信息
        /// </summary>
        public MemberUser userInfo{get{return this._userInfo;}}
        #endregion

        #region 案卷操作
        /// <summary>
        /// 创建案卷
        /// </summary>
        /// <param name="caseName">案卷名称</param>
        /// <param name="flowCode">流程编码</param>
        /// <returns>创建失败返回""</returns>
        public string createCase(string caseName,string flowCode)
        {
            // Any exception, from the flow-code lookup or from case creation, is caught and
            // returned the same way as a null case: as an empty string.
            try
            {
                int flowID = FlowManage.GetFlowIDByCode(flowCode);
                MwCaseStep caseInfo = WorkFlowSupport.CreateNewCase(_userInfo.UserID, caseName, flowID, "新增案卷");
                if (caseInfo == null)
                {
                    return "";
                }
                return caseInfo.CaseNo;
            }
            catch
            {
                return "";
            }
        }
        /// <summary>
        /// 创建案卷
        /// </summary>
        /// <param name="caseNames">案卷名称</param>
        /// <param name="flowCode">流程编码</param>
        /// <returns>创建失败返回null</returns>
        public ArrayList createCases(string[] caseNames, string flowCode)
        {
            // On the first null case the method stops and returns null, discarding the numbers
            // gathered so far; cases created earlier in the loop are not removed here.
            try
            {
                int flowID = FlowManage.GetFlowIDByCode(flowCode);
                ArrayList caseNums = new ArrayList();
                foreach (string caseName in caseNames)
                {
                    MwCaseStep caseInfo = WorkFlowSupport.CreateNewCase(_userInfo.UserID, caseName, flowID, "新增案卷");
                    if (caseInfo == null)
                    {
                        return null;
                    }
                    caseNums.Add(caseInfo.CaseNo);
                }
                return caseNums;
            }
            catch
            {
                return null;
            }
        }
        /// <summary>
        /// 获取新案件
        /// </summary>
        /// <param name="flowCode">流程编码</param>
        /// <param name="where">查询条件</param>
        /// <param name="pageSize">页大小</param>
        /// <param name="pageIndex">页码</param>
        /// <returns>新案件列表</returns>
        public List<FlowCase> getNewCase(string flowCode,string where = "",
            int pageSize=0,
            int pageIndex = 0,string caseNo="")
        {
            int flowID = FlowManage.GetFlowIDByCode(flowCode);
            List<FlowCase> flowCases = new List<FlowCase>();
            // OnlyNewCase and useFlowDoingCase limit the query to new cases waiting on this user.
            // caseNo, when given, narrows the query to a single case, which GetStepHandoverToUsers
            // relies on.
            MelveTec.EgovInterface.CaseQuery query = new CaseQuery();
            if (!String.IsNullOrWhiteSpace(caseNo))
            {
                query.CaseNo = caseNo;
            }
            query.OnlyNewCase = true;
            query.useFlowDoingCase = true;
            if (pageSize <= 0 || pageIndex <= 0)
            {
                query.PageSize = 0;
                query.PageIndex = 0;
            }
            query.PageSize = long.Parse(pageSize.ToString());
            query.PageIndex = long.Parse(pageIndex.ToString());
            query.UnderTakeMan = long.Parse(_userInfo.UserID.ToString());
            query.SortField = "承办时间";
            query.IsSortDesc = true;
            // The flow condition is always appended: where "x=1" with flow 7 becomes "x=1 and 流程ID
            // =7", and an empty where becomes just "流程ID =7".
            if (where != "")
                where = where + " and " + "流程ID =" + flowID;
            else
                where = "流程ID =" + flowID;
            if (!String.IsNullOrWhiteSpace(where))
            {
                query.SearchExpress = where;
            }
            
               // Rows are copied field by field. 承办时间 is parsed and rewritten as yyyy-MM-dd
               // HH:mm:ss, and DateTime.Parse throws if that field is empty or not a date.
               DataTable dt = ((DataTable)(query.GetSteps()));
                for (int i = 0; i < dt.Rows.Count; i++)
                {
                    DataRow dr = dt.Rows[i];
                    FlowCase flowCase = new FlowCase();
                    flowCase.id = Convert.ToInt32(dr["ID0"]);
                    flowCase.caseNum = dr["案件编号"].ToString();
                    flowCase.caseName = dr["案件名称"].ToString();
                    flowCase.activeName = dr["活动名称"].ToString();
                    flowCase.flowId = Convert.ToInt32(dr["流程ID"]);
                    flowCase.flowName = dr["流程名称"].ToString();
                    flowCase.undertakeTime = DateTime.Parse(dr["承办时间"].ToString()).ToString("yyyy-MM-dd HH:mm:ss");
                    
                    flowCases.Add(flowCase);
                }
            return flowCases;
        }
        public List<FlowCase> getDoingCaseList(string[] flowCodes, string where = "",
            int pageSize = 0,
            int pageIndex = 0)
        {
            
            // Flow codes are turned into ID strings, and each one must parse as an int. An empty
            // result simply leaves the flow condition out.
            string[] flowids = FlowManage.GetFlowIDsByCode(flowCodes);
            int[] flowIDs = new int[flowids.Length];
           
            for (int i = 0; i < flowIDs.Length; i++)
            {
                flowIDs[i] = int.Parse(flowids[i]);
            }

            List<FlowCase> flowCases = new List<FlowCase>();
            MelveTec.EgovInterface.CaseQuery query = new CaseQuery();
            query.useFlowDoingCase = true;
            if (pageSize <= 0 || pageIndex <= 0)
            {
                query.PageSize = 0;
                query.PageIndex = 0;
            }
            query.PageSize = long.Parse(pageSize.ToString());
            query.PageIndex = long.Parse(pageIndex.ToString());
            query.UnderTakeMan = long.Parse(_userInfo.UserID.ToString());
            query.SortField = "承办时间";
            query.IsSortDesc = true;
            where += (string.IsNullOrWhiteSpace(where) == true ? "" : " and ");
            where = where + "前活动 is not NULL" + (flowIDs.Length != 0 ? " and 流程ID in (" + string.Join<int>(",", flowIDs) + ")" : "");
            where += " and  移交方向 < 100000 ";
            if (!String.IsNullOrWhiteSpace(where))
            {
                query.SearchExpress = where;
            }

            DataTable dt = ((DataTable)(query.GetSteps()));
            for (int i = 0; i < dt.Rows.Count; i++)
            {
                DataRow dr = dt.Rows[i];
                FlowCase flowCase = new FlowCase();
                flowCase.id = Convert.ToInt32(dr["ID0"]);
                flowCase.caseNum = dr["案件编号"].ToString();
                flowCase.caseName = dr["案件名称"].ToString();
                flowCase.activeName = dr["活动名称"].ToString();
                flowCase.flowId = Convert.ToInt32(dr["流程ID"]);
                flowCase.flowName = dr["流程名称"].ToString();
                flowCase.undertakeTime = DateTime.Parse(dr["承办时间"].ToString()).ToString("yyyy-MM-dd HH:mm:ss");
                // Unlike getNewCase, each doing-case row also carries the previous undertaker.
                flowCase.preTakeMan = dr["前承办人"].ToString();
                flowCases.Add(flowCase);
            }
            return flowCases;
        }

        /// <summary>
        /// 获取待办案件数量
        /// </summary>
        /// <param name="flowCodes">流程编码</param>
        /// <param name="where">查询条件</param>
        /// <returns>待办案件数目</returns>
        public int getDoingCaseNum(string[] flowCodes, string where = "")
        {
            string[] flowids = FlowManage.GetFlowIDsByCode(flowCodes);
            int[] flowIDs = new int[flowids.Length];

            for (int i = 0; i < flowIDs.Length; i++)
            {
                flowIDs[i] = int.Parse(flowids[i]);
            }
            // The null check comes after the flow lookup. A missing user returns -1, which callers
            // must tell apart from a real count of zero.
            if (_userInfo == null)
            {
                return -1;
            }
            string strWhere = "";
            
            strWhere = "前活动 is not NULL" + (flowIDs.Length != 0 ? " and 流程ID in (" + string.Join<int>(",", flowIDs) + ")" : "");
                strWhere += "  and  移交方向 < 100000 ";
            if (!string.IsNullOrEmpty(where))
            {
                // Apart from paging and sorting, the conditions match getDoingCaseList, but the
                // caller's condition goes last here, joined with " AND ".
                strWhere = strWhere + " AND " + where;
            }
            CaseQuery query = new CaseQuery();
            query.UnderTakeMan = Convert.ToInt64(_userInfo.UserID);
            query.SearchExpress = strWhere;
            query.useFlowDoingCase = true;
            return Convert.ToInt32(query.GetStepNum());
        }

        /// <summary>
        /// 数据过滤
        /// </summary>
        /// <param name="flowCodes">流程编码</param>
        /// <param name="where">查询条件</param>
        /// <param name="pageSize">每页数目</param>
        /// <param name="pageIndex">当前页码</param>
        /// <param name="orderField">排序字段</param>
        /// <param name="sortAscending">是否升序</param>
        /// <param name="isShowHistory">是否显示历史文件</param>
        /// <param name="isShowNew">是否显示新文件</param>
        /// <returns>已办案件列表</returns>
        public List<FlowCase> getDoneCaseList(string[] flowCodes, string where = "",
            int pageSize = 0,
            int pageIndex = 0,
            string orderField = "",
            bool sortAscending = true,
            bool isShowHistory = true,
            bool isShowNew = true)
        {

            // Flow IDs are added to the caller's condition only when at least one code resolves,
            // e.g. "a=1" with flows 2 and 4 becomes "a=1 and 流程ID in (2,4)".
            string[] flowids = FlowManage.GetFlowIDsByCode(flowCodes);
            int[] flowIDs = new int[flowids.Length];

            for (int i = 0; i < flowIDs.Length; i++)
            {
                flowIDs[i] = int.Parse(flowids[i]);
            }
            if (flowIDs.Length != 0)
            {
                if (!String.IsNullOrWhiteSpace(where))
                    where += " and ";
                where += string.Format("流程ID in ({0})", string.Join<int>(",", flowIDs));
            }
            
            List<FlowCase> flowCases = new List<FlowCase>();
            DoneBox doneBox = new DoneBox();
            DataTable dt = doneBox.GetUserDoneCaseList(_userInfo.UserID, where, pageSize, pageIndex, orderField,
                sortAscending, isShowHistory, isShowNew);
            // The map from activity ID to activity name is loaded once per call; a row whose 活动ID
            // is not in the map gets an empty activeName.
            Dictionary<string, string> dic = WorkFlowSupport.getActiveIdMapWithName();
            char[] chars = new char[] { ',' };
            for (int i = 0; i < dt.Rows.Count; i++)
            {
                DataRow dr = dt.Rows[i];
                FlowCase flowCase = new FlowCase();
                flowCase.id = Convert.ToInt32(dr["ID0"]);
                flowCase.caseNum = dr["案件编号"].ToString();
                flowCase.caseName = dr["案件名称"].ToString();
                flowCase.flowId = Convert.ToInt32(dr["流程ID"]);
                flowCase.undertakeTime = DateTime.Parse(dr["承办时间"].ToString()).ToString("yyyy-MM-dd HH:mm:ss");
                flowCase.activeName = dic.Keys.Contains(dr["活动ID"].ToString()) ? dic[dr["活动ID"].ToString()] : "";
                string preTakeMan, nextTakeMan;
                string doneNode = "";
                //前 后活动
                flowCase.preActiveName = doneBox.GetPreStepActiveName(Convert.ToInt32(dr["ID0"]), out preTakeMan);
                flowCase.preTakeMan = preTakeMan;
                string nextActiveName = doneBox.GetNextStepActiveName(Convert.ToInt32(dr["ID0"]), out nextTakeMan);
                if (!string.IsNullOrWhiteSpace(nextActiveName))
                {
                    nextActiveName = nextActiveName.TrimEnd(chars);
                }
                if (!string.IsNullOrWhiteSpace(nextTakeMan))
                {
                    nextTakeMan = nextTakeMan.TrimEnd(chars);
                }
                flowCase.nextActiveName = nextActiveName;
                flowCase.nextTakeMan = nextTakeMan;
                // doneNode is built by loading every completed step of the case, keeping each
                // ActiveID the first time it appears, and joining their node names with commas.
                // For example, activities 4, 4, 9 give "name4,name9". This costs one query per
                // step plus one per activity, for every row.
                int[] ids = CaseManage.GetCaseDoneStepID0s(dr["案件编号"].ToString());
                List<MwCaseStep> steps=new List<MwCaseStep>();
                List<int> activeIds=new List<int>();
                for (int j = 0; j < ids.Length;j++ )
                {

                    MwCaseStep step = CaseManage.GetCaseStepInfo(ids[j]);
                    steps.Add(step);
                }
                foreach(MwCaseStep step in steps)
                {
                    if (!activeIds.Contains(step.ActiveID))
                    {
                        activeIds.Add(step.ActiveID);
                    }
                }
                for (int j = 0; j < activeIds.Count; j++)
                {
                    string ss = FlowManage.GetNodeNameByActiveID(activeIds[j]);
                    if (j < activeIds.Count - 1)
                    {
                        doneNode += ss + ",";
                    }
                    else
                    {
                        doneNode += ss;
                    }
                }
                flowCase.doneNode = doneNode;
                flowCases.Add(flowCase);
            }
            return flowCases;
        }

        /// <summary>
        /// 数据查询数量
        /// </summary>
        /// <param name="flowCodes">流程编码</param>
        /// <param name="where">查询条件</param>
        /// <param name="isShowHistory">历史文件</param>
        /// <param name="isShowNew">新文件</param>
        /// <returns>已办案件数目</returns>
        public int getDoneCaseListNum(string[] flowCodes, string where = "",
            bool isShowHistory = true,
            bool isShowNew = true)
        {
            // The flow condition is built the same way as in getDoneCaseList, so the count uses
            // the same filter as the list it goes with.
            string[] flowids = FlowManage.GetFlowIDsByCode(flowCodes);
            int[] flowIDs = new int[flowids.Length];

            for (int i = 0; i < flowIDs.Length; i++)
            {
                flowIDs[i] = int.Parse(flowids[i]);
            }

            if (flowIDs.Length != 0)
            {
                if (!String.IsNullOrWhiteSpace(where))
                    where += " and ";
                where += string.Format("流程ID in ({0})", string.Join<int>(",", flowIDs));
            }

            List<FlowCase> flowCases = new List<FlowCase>();
            DoneBox doneBox = new DoneBox();
            return doneBox.GetUserDoneCaseNum(_userInfo.UserID, where, isShowHistory, isShowNew);
        }
        #endregion

        /// <summary>
        /// 获取当前活动的转办对象
        /// </summary>
        /// <param name="caseNum">案卷编号</param>
        /// <param name="activeName">活动名称</param>
        /// <param name="filter">是否过滤去重转办人</param>
        /// <returns>转办对象树</returns>
        public TreeNodeSerializable GetStepHandoverToUsers(string caseNum, string activeName, bool filter = false)
        {

            // Finds the step this user can hand over, and the direction to hand it in, then asks
            // the workflow engine for the tree of possible recipients. Null means the case, the
            // step, its previous step, or the tree could not be found or built.
            string id0 = "";
            int handOverDiretion;
            string preStep = "";
            bool isNextHandOver = false;
            // The case number is placed inside a quoted literal after escapeSqlValue doubles any
            // single quotes in it.
            string where = string.Format(" 案件编号='{0}' ", escapeSqlValue(caseNum));
            DataTable dt = WorkFlowSupport.getWorkFlowDataTable("FLOW_CASEINFO","流程ID", "", false, where);

            if (dt.Rows.Count == 0)
                return null;
            // The first column of the first FLOW_CASEINFO row is the case's 流程ID. It is turned
            // into a flow code so getNewCase can look for this case among the user's new cases.
            string flowCode = FlowManage.GetFlowCodeByFlowID(long.Parse(dt.Rows[0][0].ToString()));
            List<FlowCase> cases = getNewCase(flowCode,"",0,0,caseNum);
            // A case that is still new for this user is handed forward from that new step, with no
            // previous step; a LANDFLOWGLOB row must exist for the step, or null is returned.
            if (cases.Count > 0)
            {
                isNextHandOver = true;
                id0 = cases[0].id.ToString();
                where = string.Format(" ID0={0} ", id0);
                dt = WorkFlowSupport.getWorkFlowDataTable("LANDFLOWGLOB", "移交方向", "", false, where);
                if (dt.Rows.Count > 0)
                {
                    // A new case goes forward: the engine keeps the case's query code in its first step's 移交方向.
                    handOverDiretion = (int)HandoverDirection.Forward;
                    preStep = null;
                }
                else
                {
                    return null;
                }
            }
            else
            {
                where = string.Format(" 案件编号='{0}' and 承办人ID={1} and 活动名称='{2}' ", escapeSqlValue(caseNum)
                    , _userInfo.UserID, escapeSqlValue(activeName));
                dt = WorkFlowSupport.getWorkFlowDataTable("flowdoingcase","id0,移交方向", "", false, where);
                if (dt.Rows.Count == 1)
                {
                    id0 = dt.Rows[0][0].ToString();
                    handOverDiretion = int.Parse(dt.Rows[0][1].ToString());
                }
                else
                {
                    return null;
                }
                where = string.Format(" ID0={0} ", id0);
                // The previous step's ID is needed later, when handing back, and exactly one
                // LANDFLOWGLOB row must supply it.
                dt = WorkFlowSupport.getWorkFlowDataTable("LANDFLOWGLOB", "PRESTEP", "", false, where);
                if (dt.Rows.Count == 1)
                {
                    preStep = dt.Rows[0][0].ToString();
                }
                else
                {
                    return null;
                }
            }

            where = string.Format("");

            TreeNodeSerializable root = new TreeNodeSerializable();
            MelveTec.WorkFlowDotNet.Entity.MwCaseStep step = CaseManage.GetCaseStepInfo(long.Parse(id0));
            MwCaseStep preMwCaseStep = null;
            // Only in-progress steps have a previous step to load; for new cases preStep stays
            // null and is never parsed.
            if (!isNextHandOver)//转上一步
            {
                preMwCaseStep = CaseManage.GetCaseStepInfo(long.Parse(preStep));//id0,active_id
            }
            if (step == null)
                return null;
            HandOverInfoStru sInfo = new HandOverInfoStru();
            sInfo.ActiveID = step.ActiveID;
            sInfo.CaseNo = step.CaseNo;
            sInfo.CaseOption = "";
            sInfo.FlowID = step.FlowID;
            sInfo.HandDirect = (MelveTec.WorkFlowDotNet.HandoverDirection)handOverDiretion;
            bool IsVirtualUserOnlyUnique;
            // New cases pass -1; otherwise the engine receives the previous step's ActiveID.
            int Pre_Step_SoucePreStep_OFAskBack = isNextHandOver ? -1 : preMwCaseStep.ActiveID;
            // The engine fills root through ref. Any non-empty message it returns is treated as
            // failure, so the partly built tree is dropped and null is returned.
            // IsVirtualUserOnlyUnique is not used.
            string result = SysObjects.workflow.SmartHandOver_FillHandOverTree(sInfo, ref root, filter, out IsVirtualUserOnlyUnique, Pre_Step_SoucePreStep_OFAskBack);
            if (!string.IsNullOrEmpty(result))
            {
                return null;
            }
            return root;
        }

       
        /// <summary>
        /// 获取案卷历史信息
        /// </summary>
        /// <param name="caseNum">案卷编号</param>
        /// <returns></returns>
        public List<CaseHistoryInfo> GetCaseHistory(string caseNum)
        {
            // Steps are processed in the order CaseManage returns them. Every entry starts with
            // state 2, only the first step for each activity name is kept, and the last kept entry
            // is then marked state 1. For example, activities A, B, A give A(2) and B(1), and the
            // A entry comes from the earlier step.
            MelveTec.WorkFlowDotNet.Entity.MwCaseStep[] steps = CaseManage.GetCaseSteps(caseNum);
            List<CaseHistoryInfo> list = new List<CaseHistoryInfo>();
            List<int> flowids = new List<int>();
            int flowId=-1;
            if (steps.Length != 0)
            {
                flowId = steps[0].FlowID;
            }
            foreach (MelveTec.WorkFlowDotNet.Entity.MwCaseStep step in steps)
            {
                CaseHistoryInfo cInfo = new CaseHistoryInfo();
                cInfo.state = 2;
                flowids.Add(step.FlowID);
                cInfo.acceptTime = step.AcceptTime.ToString("yyyy-MM-dd HH:mm:ss");//流程接收时间
                cInfo.activeId = step.ActiveID;
                cInfo.activeName = getActiveNameByActiveId(step.ActiveID); ;//活动名称
                cInfo.caseNum = step.CaseNo;//案件编号
                cInfo.caseName = step.CaseName;//案卷名称
                cInfo.caseState = step.CaseState; //案卷状态
                cInfo.delayTime = step.DelayTime;
                cInfo.doneTime = step.DoneTime;//完成时间
                cInfo.flowId = step.FlowID;//流程ID
                cInfo.spendTime = step.Yibanshijian;//依办时间,按天为单位
                cInfo.elapsedTime = step.GongZuoSuoHuaShiJian;// 工作所花时间,按天为单位
                cInfo.handOverTo = step.HandOverTo;//移交方向,0为直接移交给下一活动活动审核员,
                //1为直接移交给上一活动承办人,10中断案卷,参见HandoverDirection枚举类型
                cInfo.mainUnderTakeManId = step.MainUnderTakeManID;//主办人编号
                // User names are looked up one at a time for each step, for both the main
                // undertaker and the undertaker.
                cInfo.mainUnderTakeMan = MemberQuery.GetUserNameByUserID(step.MainUnderTakeManID);//主办人
                cInfo.preStep = step.PreStep;//前一步骤活动实例ID 
                cInfo.underTakeManId = step.UnderTakeManID;//案卷承办人编号
                cInfo.underTakeMan = MemberQuery.GetUserNameByUserID(step.UnderTakeManID);//案卷承办人
                cInfo.underTakeManOpinion = step.UnderTakeManOpinion;//办理情况
                if (!isContainsHistory(cInfo, list))
                {
                  list.Add(cInfo);
                }
            }
           if (list.Count > 0)
               list[list.Count-1].state = 1;
           return list;
        }
        /// <summary>
        /// 判断该工作历史信息项是否已存在
        /// </summary>
        /// <param name="info">工作历史信息</param>
        /// <param name="list">工作历史信息集</param>
        /// <returns></returns>
        private bool isContainsHistory(CaseHistoryInfo info,List<CaseHistoryInfo> list)
        {
            // Entries are compared by activity name alone. Different activities that share a name,
            // or whose name lookup returned "", are merged into one entry.
            foreach (CaseHistoryInfo infoObj in list)
            {
                if (infoObj.activeName == info.activeName)
                    return true;
            }
            return false;
        }
        /// <summary>
        /// 根据活动ID 获取活动名称
        /// </summary>
        /// <param name="id"></param>
        /// <returns></returns>
        private string getActiveNameByActiveId(int id)
        {
            // A name is returned only when exactly one FLOWNODE row matches; no match or several
            // matches both give "".
            string strWhere = string.Format("活动ID={0}",id);
            DataTable dt = WorkFlowSupport.getWorkFlowDataTable("FLOWNODE", "节点名称", "", false, strWhere);
            if (dt.Rows.Count == 1)
            {
                return dt.Rows[0][0].ToString();
            }
            return "";
        }
        /// <summary>
        /// 转义查询条件中的字符串值
        /// </summary>
        /// <param name="value">字符串值</param>
        /// <returns></returns>
        private static string escapeSqlValue(string value)
        {
            // Each single quote is doubled, so it's becomes it''s. A null value is passed back as
            // null.
            return value == null ? null : value.Replace("'", "''");
        }
    }


}
