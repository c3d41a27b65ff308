/*
 * Drives workflow cases for one user through a workflow engine: it creates cases, hands steps over
 * to the next activity, and lists new, in-progress and done cases as FlowCase rows. The
 * constructor loads the acting user once, and almost every instance method reads that user as the
 * current undertaker or as the sender of handover messages. Handover methods share one shape: mark
 * the current step finished, choose the target activity and undertakers, fill a HandOverInfoStru
 * with ActivityAndUserPolymer pairs, call HandoverThisStep, and then notify users through
 * dalWorkFlow. They report success as an empty string and failure as a message. The list methods
 * build SQL filter fragments by string concatenation and map each DataTable row into DAL model
 * objects.
 */
using MelveTec.WorkFlowDotNet;
using MelveTec.WorkFlowDotNet.Entity;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Robot;
using MelveTec.EgovInterface;
using MelveTec.EgovInterface.Runtime;
using System.Data;
using MelveTec.WorkFlowModel.Entity;
using MelveTec.WorkFlowDotNet.Utility;
using MelveTec.Security;
using static MelveTec.EgovInterface.SysObjects;

namespace RalveNia.BLL.CityWorkFlowDLL
{
    /// <summary>
    /// 2015-08-14 修改判断案卷的操作函数
    /// </summary>
    public class FlowCaseBaseOpera
    {
        //数据库访问接口
        private static readonly RalveNia.DAL.IDAL.IWorkFlow dalWorkFlow = RalveNia.DAL.DALFactory.DataAccess.CreateWorkFlow();

        //最近办理的人员
        public static string strLastUndertakeUsers = "";

        /// <summary>
        ///构造函数
        /// </summary>
        /// <param name="userId"></param>
        public FlowCaseBaseOpera(string userId)
        {
           // Convert.ToInt32 throws FormatException for a non-numeric id and turns a null string
           // into 0, so the user lookup then runs with id 0.
           _userInfo = MemberQuery.GetUserInfo(Convert.ToInt32(userId));
        }

        /// <summary>
        /// Set only in the constructor. Instance methods dereference it without checking, apart
        /// from getDoingCaseNum, which returns -1 when it is null.
        /// </summary>
        private MemberUser _userInfo;
        public MemberUser userInfo
        {
            // Read-only view of the user loaded at construction. The handover methods use it for
            // the message sender name and id.
            get { return _userInfo; }
        }

        /// <summary>
        /// 转义SQL字符串中的单引号
        /// </summary>
        private static string EscapeSqlText(string value)
        {
            // Doubles each single quote so the value can sit inside a single-quoted SQL literal,
            // for example O'Neil becomes O''Neil. Null is passed through unchanged.
            return value == null ? null : value.Replace("'", "''");
        }

        #region 工作流案卷操作模块
        /// <summary>
        /// 创建一个新的案卷
        /// </summary>
        /// <param name="caseName">案卷名称</param>
        /// <param name="flowCode">流程代码</param>
        /// <returns>案卷编号</returns>
        public string createCase(string caseName, string flowCode)
        {
            // Every failure collapses to an empty string, including an unknown flow code, a null
            // result and any exception. Callers therefore cannot tell the causes apart.
            try
            {
                // The flow code is resolved to its numeric flow id before the case is created.
                int flowId=FlowManage.GetFlowIDByCode(flowCode);
                // The case is created under the constructed user, with a fixed operation text
                // recorded for the creation.
                MwCaseStep case0 = WorkFlowSupport.CreateNewCase(_userInfo.UserID, caseName, flowId, "新增案卷");
                // The engine may return null instead of throwing; that case maps to the same
                // empty-string result as an exception.
                if (case0 == null) return "";
                return case0.CaseNo;

            }
            catch (Exception ex)
            {
                return "";
            }

        }
        /// <summary>
        /// 创建一个新的案卷,并自动移交给指定人员（V2013）
        /// </summary>
        /// <param name="caseName">案卷名称</param>
        /// <param name="flowCode">流程代码</param>
        /// <param name="undertakeman">指定的交办人ID</param>
        /// <returns></returns>
        public string createCaseAndHandOver(string caseName, string flowCode, string undertakeman)
        {
            // The engine creates the case and hands it to undertakeman in one call. This method
            // only adds the flow-code lookup and the catch-all.
            try
            {
                int flowId = FlowManage.GetFlowIDByCode(flowCode);
                // The user id is passed as a string here, together with the user name, because
                // this engine call takes both.
                string caseNum = WorkFlowSupport.CreateNewCaseAndHandOver(_userInfo.UserID.ToString(), _userInfo.UserName, caseName, flowId, undertakeman, "新增案件");

                // A null case number from the engine is not caught by this test and is returned as
                // null.
                if (caseNum == "") return "";
                return caseNum;
                
            }
            catch (Exception ex)
            {
                return "";
            }
        }

        /// <summary>
        /// 创建一个新的案卷，并自动移交给指定人员
        /// </summary>
        /// <param name="flowName">流程名称</param>
        /// <param name="userID">当前用户id</param>
        /// <param name="nextUserID">下一步人员id,可省略，如省略和为空值，则会自动移交给下一步骤新建案件的人员</param>
        /// <param name="option">操作信息</param>
        /// <returns>返回案件编号</returns>
        public string WFCreateNewCase(string flowName, int userID, string nextUserID, string name, string option = "")
        {
            // Both null and empty flow names stop here with an empty string before any engine call
            // is made.
            if (String.IsNullOrEmpty(flowName))
            {
                return "";
            }

            // The flow is looked up by display name here, not by code as in createCase.
            int flowId =WorkFlowSupport.GetFlowIDByName(flowName);

            //如果当前用户ID小于1，选用设置的可以新建的人员
            //否则选用当前用户（这个用户应该是新建过案卷的用户）
            if (userID < 1)
            {
                // For a caller without a user id, the case is created by the first default
                // undertaker of the flow's first activity.
                List<string> neededUsers = WorkFlowSupport.GetDefaultUndertakeman(Convert.ToInt32(WorkFlowSupport.GetFirstActiveIDByFlowID(flowId)));
                //没有需要的人员时，直接返回
                if (neededUsers.Count < 1)
                {
                    // No default undertaker is configured for the first activity, so there is no
                    // one to create the case as.
                    return "";
                }

                // Only the first configured default undertaker is used. For example, with a list
                // of "8" and "11", the case is created as user 8.
                userID = Convert.ToInt32(neededUsers[0]);
            }
            else
            {
                // An explicit user must hold creation rights for this flow. The flow id is
                // compared in its string form against the list of flows that user may create.
                bool canCreateCase = FlowManage.GetUserCanCreateCaseFlow(userID).Contains(flowId.ToString());
                //当前用户没有新建案卷的权限时，直接返回
                if (!canCreateCase)
                {
                    return "";
                }
            }

            // From here on, any exception, such as a non-numeric id in nextUserID, returns an
            // empty string instead of the case number.
            try
            {
                // The case is built through the static WFCaseDrivers.CreateNewCase with the chosen
                // user, the flow id and the given name.
                WFCaseDrivers caseDriver = new WFCaseDrivers();
                //构建出新建案卷对象
                MwCaseStep new_case = WFCaseDrivers.CreateNewCase(userID, flowId, null, name, "正常", "");
                //新建案卷没有案卷编号时，直接返回
                if (string.IsNullOrEmpty(new_case.CaseNo))
                {
                    // A case object without a number counts as a failed creation.
                    return "";
                }

                //获取第一步办理的人员
                MwFlowNode[] nextActives = FlowManage.GetNextActives(new_case.ActiveID);
                // A flow whose first activity has no successor cannot be handed over, so nothing
                // is returned.
                if (nextActives == null || nextActives.Length < 1)
                {
                    return "";
                }
                //直接把案卷移交给当前案卷的第一个办理人
                if (nextUserID == "")
                {
                    // Passing null undertakers makes WFCaseHandOver fill them from the permissions
                    // of the next activity. A non-empty result is an error message, so the case
                    // number is withheld.
                    if (!String.IsNullOrEmpty(WFCaseHandOver(new_case.ID, nextActives[0].ID, null, 1, option)))
                    {
                        return "";
                    }
                }
                //若传入后续承办人，则将后续承办人传入
                if (nextUserID != "")
                {
                    // A comma list such as "12,15" becomes two undertakers. A null nextUserID also
                    // reaches this branch, because null differs from the empty string; Split then
                    // throws and the catch returns an empty string.
                    if (!String.IsNullOrEmpty(WFCaseHandOver(new_case.ID, nextActives[0].ID, nextUserID.Split(','), 1, option)))
                    {
                        return "";
                    }
                }
                // Success returns the engine's case number, not the internal step id used for the
                // handover.
                return new_case.CaseNo;
            }
            catch (Exception ex)
            {
                return "";
            }
        }


        /// <summary>
        /// 移交一个步骤
        /// </summary>
        /// <param name="ID0">步骤ID</param>
        /// <param name="nextActiveID">要移交到的活动ID</param>
        /// <param name="underTaskMans">下一办理人</param>
        /// <param name="direction">移交方向</param>
        /// <param name="option">操作内容（保存到数据库中）</param>
        /// <returns></returns>
        public static string WFCaseHandOver(long ID0, long nextActiveID, string[] underTaskMans, int direction, string option = "")
        {
            // Returns an empty string on success and an error text otherwise. Exceptions thrown
            // anywhere in the body are turned into their message.
            try
            {
                // ID0 identifies a single case step, and the rest of the method works from that
                // step's activity, case number and flow.
                MwCaseStep finihStep = CaseManage.GetCaseStepInfo(Convert.ToInt64(ID0));
                if (null == finihStep)
                {
                    // The text means that the current step could not be fetched.
                    return "获取当前步骤失败";
                }

                // The step is marked finished under its activity's first event code before any
                // handover is attempted. A later handover error is returned after this call has
                // already run.
                long eventCode = FlowManage.GetFirstEventCodeByActiveID(finihStep.ActiveID);
                // SetThisStepFinish receives the raw ID0 and the event code looked up from the
                // step's activity.
                MelveTec.EgovInterface.Runtime.WFCaseDrivers.SetThisStepFinish(ID0, eventCode);

                //获取当前步骤的后续步骤
                MwFlowNode[] nextActives = FlowManage.GetNextActives(finihStep.ActiveID);

                //如果后续步骤为null或后续步骤数量小于1，进入办结步骤
                if (nextActives == null || nextActives.Length < 1)
                {
                    // With no successor activity, the case is archived instead of handed over, and
                    // the archive error text, if any, is returned.
                    try
                    {
                        MelveTec.EgovInterface.Runtime.WFCaseDrivers.SetThisCaseArchives(finihStep.CaseNo, ID0);
                        return "";
                    }
                    catch (Exception ex)
                    {
                        return ex.Message;
                    }
                }

                //移交指定步骤
                //如果没有指定下一步骤，则进入下一步骤
                if (nextActiveID < 1)
                {
                    // A nextActiveID below 1 means that the caller did not choose, so the first
                    // successor is used.
                    nextActiveID = nextActives[0].ID;
                }

                //设置办理人
                if (underTaskMans == null || underTaskMans.Length < 1)
                {
                    // Default undertakers are always read from the permissions of nextActives[0],
                    // even when the caller passed a different nextActiveID.
                    List<string> tempMans = new List<string>();
                    // For each permission entry, an explicit DefaultUnderTakeMan list wins.
                    // Otherwise every user of the entry's role group is added. Duplicates across
                    // entries are kept.
                    foreach (MwFlowRolePurview ModelEntityObject in MelveTec.EgovInterface.SysObjects.ModelEntityObject.GetActivityPermissions(nextActives[0].ID))
                    {
                        string mans = ModelEntityObject.DefaultUnderTakeMan;
                        if (string.IsNullOrWhiteSpace(mans))
                        {
                            MemberUserCollection roleUser = MemberQuery.GetAllUsersInRole(MemberQuery.GetRoleCodeByRoleID(ModelEntityObject.GroupID));
                            if (roleUser != null && roleUser.Count >= 1)
                            {
                                foreach (MemberUser user in roleUser)
                                {
                                    tempMans.Add(user.UserID.ToString());
                                }
                            }
                        }
                        else
                        {
                            // Leading and trailing commas are trimmed before splitting. For
                            // example, ",12,15," gives the items "12" and "15".
                            mans = mans.Trim(',');
                            tempMans.AddRange(mans.Split(','));
                        }
                    }

                    // The final undertaker array is the list's ToArray copy. With no permissions
                    // and no role users it is empty, and the engine receives an empty pair array.
                    underTaskMans = new string[tempMans.Count];
                    underTaskMans = tempMans.ToArray();
                }
                // Each undertaker is paired with the target activity. Convert.ToInt32 throws on a
                // non-numeric id, and the catch below turns that into a message.
                MelveTec.WorkFlowDotNet.ActivityAndUserPolymer[] aau = null;
                aau = new MelveTec.WorkFlowDotNet.ActivityAndUserPolymer[underTaskMans.Length];
                for (int m = 0; m < underTaskMans.Length; ++m)
                {
                    aau[m] = new MelveTec.WorkFlowDotNet.ActivityAndUserPolymer(Convert.ToInt32(nextActiveID), Convert.ToInt32(underTaskMans[m]));
                }

                //构建移交的结构标志
                MelveTec.WorkFlowDotNet.HandOverInfoStru HandOverInfo = new MelveTec.WorkFlowDotNet.HandOverInfoStru();
                // ID0 and the target activity are narrowed to int here. Values above int.MaxValue
                // throw OverflowException, which is caught and returned as its message.
                HandOverInfo.ID0 = Convert.ToInt32(ID0);
                HandOverInfo.ActiveID = Convert.ToInt32(nextActiveID);
                HandOverInfo.CaseNo = finihStep.CaseNo;
                HandOverInfo.CurrentManCode = finihStep.UnderTakeManID;
                HandOverInfo.CaseOption = option;
                HandOverInfo.FlowID = finihStep.FlowID;
                // direction maps onto HandoverDirection as follows: 0 gives 前向移交, -1 gives 拒绝返回,
                // and any other value, such as 1 or 5, keeps 通常移交.
                HandOverInfo.HandDirect = MelveTec.WorkFlowDotNet.HandoverDirection.通常移交;
                if (direction == 0)
                {
                    HandOverInfo.HandDirect = MelveTec.WorkFlowDotNet.HandoverDirection.前向移交;
                }
                else if (direction == -1)
                {
                    HandOverInfo.HandDirect = MelveTec.WorkFlowDotNet.HandoverDirection.拒绝返回;
                }

                //移交失败，返回错误信息
                string errorString = MelveTec.EgovInterface.Runtime.WFCaseDrivers.HandoverThisStep(HandOverInfo, aau);
                if (!String.IsNullOrEmpty(errorString))
                {
                    return errorString;
                }
                // Runs only after a successful handover. The field is static, so it is shared by
                // every instance and is overwritten by whichever handover succeeds last.
                strLastUndertakeUsers = "";
                // Builds the comma list with a trailing comma, then trims it. For example, "12"
                // and "15" give "12,15," and then "12,15".
                foreach (string item in underTaskMans)
                {
                    strLastUndertakeUsers += item + ",";
                }
                strLastUndertakeUsers = strLastUndertakeUsers.Trim(',');
            }
            catch (Exception ex)
            {
                // Any exception, including overflow or a bad id, comes back as its message, so a
                // non-empty result always means failure.
                return ex.Message;
            }
            // An empty string is the success signal that WFCreateNewCase checks for.
            return "";
        }
        /// <summary>
        /// 创建一批新的案卷
        /// </summary>
        /// <param name="caseNames">案卷名称</param>
        /// <param name="flowCode">流程代码</param>
        /// <returns>案卷编号</returns>
        public ArrayList createCases(string[] caseNames, string flowCode)
        {
            // The whole batch returns null if any one case fails. Cases created before the failure
            // are not removed by this method.
            try
            {
                // One flow lookup serves the whole batch.
                int flowId=FlowManage.GetFlowIDByCode(flowCode);
                ArrayList arrCaseNum = new ArrayList();
                foreach (string item in caseNames)
                {
                    // Cases are created in the order of caseNames, so the returned numbers line up
                    // with the input names by index.
                    MwCaseStep case0 = WorkFlowSupport.CreateNewCase(_userInfo.UserID, item, flowId, "新增案卷");
                    if (case0 == null) return null;
                    arrCaseNum.Add(case0.CaseNo);
                }

                return arrCaseNum;
            }
            catch (Exception ex)
            {
                // A null caseNames array also ends here, because the foreach throws on it.
                return null;
            }
        }

        #endregion

        #region 流程引擎模块

        #region 获取新案卷

        /// <summary>
        /// Lists the constructed user's new cases in one flow, newest undertaking first. With
        /// caseNo set it becomes a membership test for one case, which the tree builders below use
        /// to decide whether a case is new.
        /// </summary>
        public List<RalveNia.DAL.Model.FlowCase> getNewCase(string flowCode, string where = "", int pageSize = 0, int pageIndex = 0, string caseNo = "")
        {
            // The flow id is appended to the SQL filter below as a bare number.
            int flowId = FlowManage.GetFlowIDByCode(flowCode);
            List<RalveNia.DAL.Model.FlowCase> list = new List<RalveNia.DAL.Model.FlowCase>();

            // CaseQuery runs against the engine's in-progress case set (useFlowDoingCase) and is
            // restricted to new cases only.
            CaseQuery dockingEnterpriseQuery = new CaseQuery();//案件查询类  

            // A blank caseNo leaves the case-number filter unset, so all new cases of the flow are
            // listed.
            if (!string.IsNullOrWhiteSpace(caseNo))
            {
                dockingEnterpriseQuery.CaseNo = caseNo;
            }
            dockingEnterpriseQuery.OnlyNewCase = true;//是否只查询新案件 
            dockingEnterpriseQuery.useFlowDoingCase = true;

            if (pageSize <= 0 || pageIndex <= 0)
            {
                dockingEnterpriseQuery.PageSize = 0;
                dockingEnterpriseQuery.PageIndex = 0;//分页设置
            }
            // Whatever the branch above set, PageSize and PageIndex end up equal to the arguments.
            // The defaults therefore reach the query as 0 and 0.
            dockingEnterpriseQuery.PageSize = long.Parse(pageSize.ToString());
            dockingEnterpriseQuery.PageIndex = long.Parse(pageIndex.ToString());

            // Only steps whose current undertaker is the constructed user are returned.
            dockingEnterpriseQuery.UnderTakeMan = long.Parse(_userInfo.UserID.ToString()); //设置当前办理人
            dockingEnterpriseQuery.SortField = "承办时间";//设置排序字段  
            dockingEnterpriseQuery.IsSortDesc = true;//设置排序方式

            //设置SQL查询条件 
            if (where != "")
            {
                where += " and 流程ID =" + flowId;
            }
            else
            {
                where = "流程ID =" + flowId;
            }

            // The flow condition was just appended, so the filter is always non-empty here. For
            // example, "" becomes "流程ID =7", and "x=1" becomes "x=1 and 流程ID =7".
            if (!string.IsNullOrWhiteSpace(where))
            {
                dockingEnterpriseQuery.SearchExpress = where;
            }

            // The method has no try block, so query errors and row-conversion errors propagate to
            // the caller.
            DataTable result = dockingEnterpriseQuery.GetSteps();
            for (int i = 0; i < result.Rows.Count; i++)
            {
                DataRow dr = result.Rows[i];
                RalveNia.DAL.Model.FlowCase dr1 = new RalveNia.DAL.Model.FlowCase();
                // ID0 is the step id that handover methods take as their first argument.
                dr1.id = Convert.ToInt32(dr["ID0"]);
                dr1.caseNum = dr["案件编号"].ToString();
                dr1.caseName = dr["案件名称"].ToString();
                dr1.activeName = dr["活动名称"].ToString();
                dr1.flowId = Convert.ToInt32(dr["流程ID"]);
                dr1.flowName = dr["流程名称"].ToString();
                // Normalises the time to yyyy-MM-dd HH:mm:ss. A null or unparseable 承办时间 throws
                // FormatException.
                dr1.undertakeTime = DateTime.Parse(dr["承办时间"].ToString()).ToString("yyyy-MM-dd HH:mm:ss");
                dr1.undertakeMan = dr["承办人ID"].ToString();
                list.Add(dr1);
            }

            return list;
        }
        //获取多流程的进行中案件列表
        public List<RalveNia.DAL.Model.FlowCase> getDoingCaseList(string[] flowCodes, string where = "", int pageSize = 0, int pageIndex = 0)
        {
            // Several flow codes are resolved at once. An unknown code yields nothing or a
            // non-numeric string, and the latter makes int.Parse throw.
            string[] flowIds = FlowManage.GetFlowIDsByCode(flowCodes);
            int[] FlowIDs = new int[flowIds.Length];
            for (int i = 0; i < FlowIDs.Length; i++)
            {
                FlowIDs[i] = int.Parse(flowIds[i]);
            }

            List<RalveNia.DAL.Model.FlowCase> list = new List<RalveNia.DAL.Model.FlowCase>();

            // Unlike getNewCase, OnlyNewCase is not set, so the listing is not restricted to new
            // cases.
            CaseQuery dockingEnterpriseQuery = new CaseQuery();//案件查询类   
            dockingEnterpriseQuery.useFlowDoingCase = true;
            if (pageSize <= 0 || pageIndex <= 0)
            {
                dockingEnterpriseQuery.PageSize = 0;
                dockingEnterpriseQuery.PageIndex = 0;//分页设置
            }
            dockingEnterpriseQuery.PageSize = long.Parse(pageSize.ToString());
            dockingEnterpriseQuery.PageIndex = long.Parse(pageIndex.ToString());
            // _userInfo is dereferenced here, before the null check in the filter below.
            dockingEnterpriseQuery.UnderTakeMan = long.Parse(_userInfo.UserID.ToString()); //设置当前办理人
            dockingEnterpriseQuery.SortField = "承办时间";//设置排序字段  
            dockingEnterpriseQuery.IsSortDesc = true;//设置排序方式

            //设置SQL查询条件 
            if (_userInfo != null && !string.IsNullOrWhiteSpace(where))//当前用户存在，查询条件不为空
            {
                where += " and ";
            }

            where += "前活动 is not NULL" + (FlowIDs.Length != 0 ? " and 流程ID in (" + string.Join<int>(",", FlowIDs) + ")" : "");
            where += " and  移交方向 < 100000 ";

            // The filter always carries at least the 前活动 and 移交方向 conditions. For example, with an
            // empty where and flows 3 and 5 it reads "前活动 is not NULL and 流程ID in (3,5) and  移交方向
            // < 100000 ".
            if (!string.IsNullOrWhiteSpace(where))//查询条件不为空 
            {
                dockingEnterpriseQuery.SearchExpress = where;
            }

            DataTable result = dockingEnterpriseQuery.GetSteps();
            for (int i = 0; i < result.Rows.Count; i++)
            {
                DataRow dr = result.Rows[i];
                RalveNia.DAL.Model.FlowCase dr1 = new RalveNia.DAL.Model.FlowCase();
                dr1.id = Convert.ToInt32(dr["ID0"]);
                dr1.caseNum = dr["案件编号"].ToString();
                dr1.caseName = dr["案件名称"].ToString();
                dr1.activeName = dr["活动名称"].ToString();
                dr1.flowId = Convert.ToInt32(dr["流程ID"]);
                dr1.flowName = dr["流程名称"].ToString();
                dr1.undertakeTime = DateTime.Parse(dr["承办时间"].ToString()).ToString("yyyy-MM-dd HH:mm:ss");
                // 前承办人 is copied as stored, without resolving it to a user name.
                dr1.preTakeMan = dr["前承办人"].ToString();
                dr1.undertakeMan = dr["承办人ID"].ToString();
                list.Add(dr1);
            }
            // Rows keep the query's order, which is newest undertaking time first.
            return list;
        }

        //获取多流程的进行中案件总数
        public int getDoingCaseNum(string[] flowCodes, string where = "")
        {
            // The count uses the same flow, 前活动 and 移交方向 conditions as getDoingCaseList, so the
            // two stay consistent only if both are edited together.
            string[] flowids = FlowManage.GetFlowIDsByCode(flowCodes);
            int[] FlowIDs = new int[flowids.Length];
            for (int i = 0; i < FlowIDs.Length; i++)
            {
                FlowIDs[i] = int.Parse(flowids[i]);
            }

            // A missing user is reported as -1 instead of a count, after the flow ids have already
            // been resolved.
            if (_userInfo == null)
            {
                return -1;
            }

            string condition = "";
            // An empty flow id array drops the 流程ID condition, so the count then covers every
            // flow.
            condition = "前活动 is not NULL" + (FlowIDs.Length != 0 ? " and 流程ID in (" + string.Join<int>(",", FlowIDs) + ")" : "");
            condition += "  and  移交方向 < 100000 ";

            // The caller's filter goes at the end with AND, whereas the list method puts it at the
            // front.
            if (!string.IsNullOrEmpty(where))
            {
                condition = condition + " AND " + where;
            }

            // No paging is set; GetStepNum returns the total matching step count for the user.
            CaseQuery dockingEnterpriseQuery = new CaseQuery();//案件查询类  
            dockingEnterpriseQuery.UnderTakeMan = Convert.ToInt64(_userInfo.UserID);
            dockingEnterpriseQuery.SearchExpress = condition;//设置SQL查询条件  
            dockingEnterpriseQuery.useFlowDoingCase = true;
            // The engine's count is narrowed to int.
            return Convert.ToInt32(dockingEnterpriseQuery.GetStepNum());
        }

        //获取多流程的已办件列表
        /// <summary>
        /// 
        /// </summary> 
        /// <param name="where">查询语句</param>
        /// <param name="pageSize">分页时每页的大小</param>
        /// <param name="pageIndex">分页时每页的索引</param>
        /// <param name="orderField">排序字段</param>
        /// <param name="sortAscending">是否表升序</param>
        /// <param name="isShowHistory">是否显示历史案件</param>
        /// <param name="isShowNew">是否显示当前案件</param>
        /// <returns></returns>
        public List<RalveNia.DAL.Model.FlowCase> getDoneCaseList(string[] flowCodes, string where = "", int pageSize = 0, int pageIndex = 0, string orderField = "", bool sortAscending = true, bool isShowHistory = true, bool isShowNew = true)
        {
            //获取该用户的已办理的案卷列表 
            string[] flowIds = FlowManage.GetFlowIDsByCode(flowCodes);
            // The flow filter is prepended with " and " only when the caller gave a filter. For
            // example, "a=1" and flows 3 and 5 give "a=1 and 流程ID in (3,5)".
            int[] FlowIDs = new int[flowIds.Length];
            for (int i = 0; i < FlowIDs.Length; i++)
            {
                FlowIDs[i] = int.Parse(flowIds[i]);
            }

            if (FlowIDs.Length != 0)
            {
                if (!string.IsNullOrWhiteSpace(where))
                {
                    where += " and ";
                }

                where += string.Format("流程ID in ({0})", string.Join(",", FlowIDs));
            }

            // Each done case below costs several engine calls: previous step, next step, done step
            // ids, and one step load per done step plus one name lookup per distinct activity.
            List<RalveNia.DAL.Model.FlowCase> list = new List<RalveNia.DAL.Model.FlowCase>();

            // DoneBox reads the user's done box. Paging, ordering and the history and current
            // switches are passed straight through to it.
            DoneBox doneBox = new DoneBox();//用户已办箱对象，用于获取，存取已办箱

            DataTable result = doneBox.GetUserDoneCaseList(_userInfo.UserID, where, pageSize, pageIndex, orderField, sortAscending, isShowHistory, isShowNew);
            //获取活动名称和活动ID的映射Dictionary
            Dictionary<string, string> activeIdMapWithName = dalWorkFlow.getActiveIdMapWithName();

            // Comma separator used to trim trailing commas from step names and user lists.
            char[] splitChar = { ',' };
            for (int i = 0; i < result.Rows.Count; i++)
            {
                DataRow dr = result.Rows[i];
                RalveNia.DAL.Model.FlowCase FlowCase = new RalveNia.DAL.Model.FlowCase();
                FlowCase.id = Convert.ToInt32(dr["ID0"]);
                FlowCase.caseNum = dr["案件编号"].ToString();
                FlowCase.caseName = dr["案件名称"].ToString();
                FlowCase.flowId = Convert.ToInt32(dr["流程ID"]);
                FlowCase.undertakeTime = DateTime.Parse(dr["承办时间"].ToString()).ToString("yyyy-MM-dd HH:mm:ss");
                // The map from activity id to name is loaded once, before the loop. Ids missing
                // from it give an empty activity name.
                FlowCase.activeName = FlowCase.activeName = activeIdMapWithName.Keys.Contains(dr["活动ID"].ToString()) ? activeIdMapWithName[dr["活动ID"].ToString()] : "";
                FlowCase.undertakeMan = dr["承办人ID"].ToString();
                //前一步骤活动名称
                string preActiveUsers;
                // The out parameter carries the previous step's users. It is reused below to
                // receive the next step's users.
                FlowCase.preActiveName = doneBox.GetPreStepActiveName(Convert.ToInt32(dr["ID0"]), out preActiveUsers);
                FlowCase.preTakeMan = preActiveUsers;
                //下一步骤活动名称
                string nextStepActiveName = doneBox.GetNextStepActiveName(Convert.ToInt32(dr["ID0"]), out preActiveUsers);
                // Several next steps come back comma-joined, and only the first name is kept. For
                // example, "审核,复核" becomes "审核".
                if (nextStepActiveName != null && nextStepActiveName.Contains(','))
                {
                    nextStepActiveName = nextStepActiveName.Split(',')[0];
                }

                if (!string.IsNullOrWhiteSpace(nextStepActiveName))
                {
                    nextStepActiveName = nextStepActiveName.TrimEnd(splitChar);
                }

                // At this point preActiveUsers holds the next step's users. A trailing comma is
                // trimmed, so "12,15," becomes "12,15".
                if (!string.IsNullOrWhiteSpace(preActiveUsers))
                {
                    preActiveUsers = preActiveUsers.TrimEnd(splitChar);
                }

                FlowCase.nextActiveName = nextStepActiveName;
                FlowCase.nextTakeMan = preActiveUsers;
                //已办步骤
                Int32[] doneStepId0s = CaseManage.GetCaseDoneStepID0s(dr["案件编号"].ToString());
                List<MwCaseStep> steps = new List<MwCaseStep>();
                List<Int32> activeIds = new List<Int32>();

                // Each done step is loaded individually to read its activity id.
                for (int j = 0; j < doneStepId0s.Length; j++)
                {
                    MwCaseStep stepInfo = CaseManage.GetCaseStepInfo(doneStepId0s[j]);
                    steps.Add(stepInfo);
                }

                // Activity ids are de-duplicated in first-seen order. For example, 4, 6, 4, 9
                // becomes 4, 6, 9.
                foreach (MwCaseStep item in steps)
                {
                    if (!activeIds.Contains(item.ActiveID))
                    {
                        activeIds.Add(item.ActiveID);
                    }
                }

                string doneSteps = string.Empty;
                for (int j = 0; j < activeIds.Count; j++)
                {
                    string nodeName = FlowManage.GetNodeNameByActiveID(activeIds[j]);
                    // Names are joined with commas and no trailing comma, giving for example
                    // "A,B,C" for three activities.
                    if (j < activeIds.Count - 1)
                    {
                        doneSteps += nodeName + ",";
                    }
                    else
                    {
                        doneSteps += nodeName;
                    }
                }

                FlowCase.doneNode = doneSteps;

                list.Add(FlowCase);
            }

            return list;
        }

        //获取多流程的已办件总数
        public int getDoneCaseListNum(string[] flowCodes, string where = "", bool isShowHistory = true, bool isShowNew = true)
        {
            //获取该用户的已办理的案卷列表 
            string[] flowids = FlowManage.GetFlowIDsByCode(flowCodes);
            // Same flow filter as getDoneCaseList, so the count matches that list for equal
            // arguments.
            int[] FlowIDs = new int[flowids.Length];
            for (int i = 0; i < FlowIDs.Length; i++)
            {
                FlowIDs[i] = int.Parse(flowids[i]);
            }
            if (FlowIDs.Length != 0)
            {
                if (!string.IsNullOrWhiteSpace(where))
                {
                    where += " and ";
                }

                where += string.Format("流程ID in ({0})", string.Join(",", FlowIDs));
            }

            DoneBox doneBox = new DoneBox();//用户已办箱对象，用于获取，存取已办箱
            // Paging is not applied; DoneBox returns the total for the user under the same history
            // and current switches.
            return doneBox.GetUserDoneCaseNum(_userInfo.UserID, where, isShowHistory, isShowNew);
        }

        #endregion

        #region 变更业主
        /// <summary>
        /// 变更业主
        /// </summary>
        /// <param name="userId"></param>
        /// <param name="projectNum">工程编号(peojectcode)</param>
        /// <param name="underTakenMans">部长ID</param>
        /// <returns></returns>
        public string ChangeDesignChartOwner(string userId, string projectNum,string underTakenMans="")
        {
            // Reassigns the design-chart owner of a project and then moves the matching
            // in-progress case to the new owner under the user given by userId.
            string caseNum = "";
            string sqlStr = string.Format("select CASENUM from dbo.DESIGNDCHARTINFO where PROJECTNUM = '{0}'", EscapeSqlText(projectNum));
            // Convert.ToString returns an empty string for both a missing row (null) and DBNull,
            // so both lead to the not-found message.
            caseNum = Convert.ToString(DatabaseHelper.Instance.ExecuteScalar(sqlStr));
            // The message says that no design-chart flow was found for the project number.
            if (caseNum == "")
            {
                return "未查询到对应工程编号的设计图流程";
            }
            else {
                // The whole underTakenMans string, which may be a comma list, is stored as OWNER.
                // The update is written before the handover below and is not reverted if that
                // handover fails.
                sqlStr = string.Format("update dbo.DESIGNDCHARTINFO set OWNER = '{0}' where PROJECTNUM = '{1}'", EscapeSqlText(underTakenMans), EscapeSqlText(projectNum));
                DatabaseHelper.Instance.ExecuteNonQuery(sqlStr);
            }

            //查出流程相关信息
            MelveTec.EgovInterface.CaseQuery dockingEnterpriseQuery = new MelveTec.EgovInterface.CaseQuery();
            // The case lookup uses the userId argument as undertaker, not the constructed user.
            dockingEnterpriseQuery.useFlowDoingCase = true;
            dockingEnterpriseQuery.PageSize = 0;
            dockingEnterpriseQuery.PageIndex = 0;
            // long.Parse throws on a non-numeric userId, and this method does not catch it.
            dockingEnterpriseQuery.UnderTakeMan = long.Parse(userId);//设置当前办理人
            // Matches the case number read from DESIGNDCHARTINFO among the in-progress steps.
            dockingEnterpriseQuery.SearchExpress = string.Format("案件编号='{0}'", EscapeSqlText(caseNum));

            DataTable dt = dockingEnterpriseQuery.GetSteps();

            // Only the first matching step is handed over; its flow, activity and step id feed
            // caseHandOverLocal.
            if (dt.Rows.Count > 0)
            {
                int flowId = Convert.ToInt32(dt.Rows[0]["流程ID"]);
                long activeId = long.Parse(dt.Rows[0]["活动ID"].ToString());
                long caseId = long.Parse(dt.Rows[0]["ID0"].ToString());
                // Hands over within the current activity, with a fixed operation text recorded for
                // the handover.
                return caseHandOverLocal(caseId, caseNum, flowId, activeId, underTakenMans, "变更业主代表");
            }

            // An empty string is returned both when no in-progress step was found and after a
            // successful owner update.
            return "";
        }
        #endregion

        #region 共用模块
        /// <summary>
        /// 根据案卷编号移交当前案卷   
        /// </summary>
        public string caseHandOverWithCaseNum(string caseNum, string operaMsg = "", string underTakenMans = "")
        {
            // The case must be an in-progress step of the constructed user, and paging is disabled
            // so every matching step is returned.
            MelveTec.EgovInterface.CaseQuery q1 = new MelveTec.EgovInterface.CaseQuery();
            q1.useFlowDoingCase = true;
            q1.PageSize = 0;
            q1.PageIndex = 0;
            q1.UnderTakeMan = long.Parse(_userInfo.UserID.ToString()); //设置当前办理人
            q1.SearchExpress = string.Format("案件编号='{0}'", EscapeSqlText(caseNum));
            DataTable tmpTable = q1.GetSteps();
            // Only the first returned step is used when the case has several in-progress steps for
            // this user.
            if (tmpTable.Rows.Count > 0)
            {
                int flowId = Convert.ToInt32(tmpTable.Rows[0]["流程ID"]);
                long activeId = long.Parse(tmpTable.Rows[0]["活动ID"].ToString());
                long caseId = long.Parse(tmpTable.Rows[0]["ID0"].ToString());

                // With no undertakers given, the five-argument overload picks them from the next
                // activity's permissions.
                if (string.IsNullOrWhiteSpace(underTakenMans))
                {
                    return caseHandOver(caseId, caseNum, flowId, activeId, operaMsg);
                }

                // With undertakers given, the six-argument overload hands over to exactly that
                // comma list.
                return caseHandOver(caseId, caseNum, flowId, activeId, underTakenMans, operaMsg);

            }
            // No matching step also returns an empty string, which callers cannot tell apart from
            // a successful handover.
            return "";
        }

        /// <summary>
        /// 根据案卷编号移交当前多个案卷   
        /// </summary>
        public int caseHandOverMul(ArrayList caseNumList, string operaMsg = "", string underTakenMans = "")
        {
            // Returns 1 when the loop finishes and 0 only when it throws. Error strings returned
            // by individual handovers are not inspected.
            try
            {
                // Each item is cast to string. A non-string item throws InvalidCastException, and
                // the method returns 0 after handing over the earlier items.
                foreach (string item in caseNumList)
                {
                    // Each call uses caseHandOverWithCaseNum's default arguments.
                    caseHandOverWithCaseNum(item);
                }
            }
            catch
            {
                return 0;
            }

            return 1;
        }

        /// <summary>
        /// 本函数负责将案卷移交给指定的承办人 只限内部调用
        /// </summary>
        /// <param name="nID0">流程实例ID</param>
        /// <param name="strCaseNo">案卷编号</param>
        /// <param name="nFlowID">流程ID</param>
        /// <param name="nActiveID">当前活动ID</param>
        /// <param name="underTakeMan">承办人ID，以逗号分隔</param>
        /// <param name="strOption">操作信息</param>
        /// <returns></returns>
        private string caseHandOverLocal(long nID0, string strCaseNo, int nFlowID, long nActiveID, string underTakeMan, string strOption)
        {
            // Hands over inside the current activity to the named undertakers. Validation failures
            // are thrown as exceptions only so that the catch returns their text.
            try
            {
                // All four identifiers must be set. For example, an ID0 of 0 returns "ID0 没有值".
                if (string.IsNullOrEmpty(strCaseNo)) throw new Exception("CaseNo 没有值");
                if (nID0 < 1) throw new Exception("ID0 没有值");
                if (nActiveID < 1) throw new Exception("ActiveID 没有值");
                if (nFlowID < 1) throw new Exception("FlowID 没有值");

                long eventCode = FlowManage.GetFirstEventCodeByActiveID(nActiveID);
                // The current step is finished before the new undertakers are assigned.
                MelveTec.EgovInterface.Runtime.WFCaseDrivers.SetThisStepFinish(Convert.ToInt64(nID0), eventCode);

                //根据当前活动,搜索本活动中具有权限的人员ID
                List<string> tempMans = new List<string>();
                // These permission users of the current activity receive the notification only;
                // the handover itself goes to underTakeMan.
                foreach (MwFlowRolePurview ModelEntityObject in MelveTec.EgovInterface.SysObjects.ModelEntityObject.GetActivityPermissions((int)nActiveID))
                {
                    string mans = ModelEntityObject.DefaultUnderTakeMan;
                    if (string.IsNullOrWhiteSpace(mans))
                    {
                        MemberUserCollection roleUser = MemberQuery.GetAllUsersInRole(MemberQuery.GetRoleCodeByRoleID(ModelEntityObject.GroupID));//获取角色下的所有人员列表
                        if (roleUser != null && roleUser.Count >= 1)
                        {
                            foreach (MemberUser user in roleUser)
                            {
                                tempMans.Add(user.UserID.ToString());//添加到下一步骤办理人员数组中  
                            }
                        }
                    }
                    else
                    {
                        // Same expansion as in WFCaseHandOver: an explicit default list is split,
                        // otherwise the whole role group is used.
                        mans = mans.Trim(',');
                        tempMans.AddRange(mans.Split(','));
                    }
                }
                //这里选用要办理的人员来进行相关的操作
                string[] arrUnderTakemans = underTakeMan.Split(',');
                MelveTec.WorkFlowDotNet.ActivityAndUserPolymer[] aau = null;
                // An empty underTakeMan splits into one empty item, which fails Convert.ToInt32
                // below and comes back as that exception's message. A null underTakeMan throws on
                // Split and also ends in the catch.
                if (arrUnderTakemans == null || arrUnderTakemans.Length < 1)
                {
                    throw new Exception("没有设置承办人");
                }
                else
                {
                    // Every pair points at the current activity, matching the 前向移交 direction set
                    // below.
                    aau = new MelveTec.WorkFlowDotNet.ActivityAndUserPolymer[arrUnderTakemans.Length];
                    for (int m = 0; m < arrUnderTakemans.Length; ++m)
                    {
                        aau[m] = new MelveTec.WorkFlowDotNet.ActivityAndUserPolymer(Convert.ToInt32(nActiveID), Convert.ToInt32(arrUnderTakemans[m]));
                    }
                }
                // 构建移交的结构标志
                MelveTec.WorkFlowDotNet.HandOverInfoStru HandOverInfo = new MelveTec.WorkFlowDotNet.HandOverInfoStru();
                // Casting ActiveID and ID0 to int truncates values beyond int range, unlike
                // Convert.ToInt32, which would throw.
                HandOverInfo.ActiveID = (int)nActiveID;
                HandOverInfo.CaseNo = strCaseNo;
                HandOverInfo.CurrentManCode = Convert.ToInt32(_userInfo.UserID);
                HandOverInfo.CurrentnManName = _userInfo.UserName;
                HandOverInfo.CaseOption = strOption;
                HandOverInfo.FlowID = nFlowID;
                // Direction is always 前向移交 here, regardless of the caller.
                HandOverInfo.HandDirect = MelveTec.WorkFlowDotNet.HandoverDirection.前向移交;
                HandOverInfo.ID0 = Convert.ToInt32(nID0);
                // An empty return means success; any other text is rethrown below so that it
                // reaches the caller through the catch.
                string errorString = MelveTec.EgovInterface.Runtime.WFCaseDrivers.HandoverThisStep(HandOverInfo, aau);

                //发送提示消息
                if (string.IsNullOrEmpty(errorString))
                {
                    // Case and flow names are looked up only after a successful handover, for use
                    // in the message text.
                    string caseName = CaseManage.GetCaseNameByCaseNo(strCaseNo);
                    string flowName = FlowManage.GetFlowNameByFlowID((long.Parse(nFlowID.ToString())));

                    var msg = string.Format("{0}移交来新案件[{1}@{2}]，请予以办理", userInfo.UserName, caseName, flowName);
                    // The message is built from the sender name, the case name and the flow name
                    // as "{sender}移交来新案件[{case}@{flow}]，请予以办理" and goes to every permission user
                    // collected above.
                    foreach (var itm in tempMans)
                    {
                        dalWorkFlow.sendNewCaseMessage(userInfo.UserID.ToString(), itm, msg);
                    }
                }


                // Reached after the notifications are sent; only a failed handover throws here.
                if (!string.IsNullOrEmpty(errorString))
                {
                    throw new Exception(errorString);
                }
            }
            catch (Exception ex)
            {
                // Validation errors, engine errors and conversion errors all return as plain text.
                return ex.Message;
            }
            // An empty string means that the step was finished and handed over.
            return "";
        }

        /// <summary>
        /// 流程移交模块
        /// </summary>
        /// <param name="nID0"></param>
        /// <param name="strCaseNo"></param>
        /// <param name="nFlowID"></param>
        /// <param name="nActiveID"></param>
        /// <param name="strOption"></param>
        /// <returns></returns>
        private string caseHandOver(long nID0, string strCaseNo, int nFlowID, long nActiveID, string strOption)
        {
            // Advances the case to its next activity, with undertakers taken from that activity's
            // permissions, or ends the case when no successor exists.
            try
            {
                if (string.IsNullOrEmpty(strCaseNo)) throw new Exception("CaseNo 没有值");
                if (nID0 < 1) throw new Exception("ID0 没有值");
                if (nActiveID < 1) throw new Exception("ActiveID 没有值");
                if (nFlowID < 1) throw new Exception("FlowID 没有值");

                //获取当前活动的后续步骤
                MwFlowNode[] nextActives = FlowManage.GetNextActives(nActiveID);
                //如果后续步骤为null或后续步骤数量小于1，进入办结步骤
                if (nextActives == null || nextActives.Length < 1)
                {
                    // For the last activity the case is finished through CaseFinish, and no
                    // separate SetThisStepFinish call is made on this path.
                    WorkFlowSupport.CaseFinish(nID0, nActiveID, strCaseNo);
                }
                else
                {
                    // The current step is finished before the next undertakers are resolved, so a
                    // later error still leaves it finished.
                    long eventCode = FlowManage.GetFirstEventCodeByActiveID(nActiveID);
                    MelveTec.EgovInterface.Runtime.WFCaseDrivers.SetThisStepFinish(Convert.ToInt64(nID0), eventCode);

                    //根据后续活动,搜索该活动中具有权限的人员ID
                    List<string> tempMans = new List<string>();
                    // Undertakers come from the permissions of the first successor only, even when
                    // several successors exist.
                    foreach (MwFlowRolePurview ModelEntityObject in MelveTec.EgovInterface.SysObjects.ModelEntityObject.GetActivityPermissions(nextActives[0].ID))
                    {
                        string mans = ModelEntityObject.DefaultUnderTakeMan;
                        if (string.IsNullOrWhiteSpace(mans))
                        {
                            MemberUserCollection roleUser = MemberQuery.GetAllUsersInRole(MemberQuery.GetRoleCodeByRoleID(ModelEntityObject.GroupID));//获取角色下的所有人员列表
                            if (roleUser != null && roleUser.Count >= 1)
                            {
                                foreach (MemberUser user in roleUser)
                                {
                                    tempMans.Add(user.UserID.ToString());//添加到下一步骤办理人员数组中  
                                }
                            }
                        }
                        else
                        {
                            mans = mans.Trim(',');
                            tempMans.AddRange(mans.Split(','));
                        }
                    }
                    //根据当前步骤获取后续步骤的办理人人员列表ＩＤ
                    MelveTec.WorkFlowDotNet.ActivityAndUserPolymer[] aau = null;
                    // The list is never null; the test catches the case where neither default
                    // lists nor role groups yield any user.
                    if (tempMans == null || tempMans.Count < 1)
                    {
                        throw new Exception("没有设置承办人");
                    }
                    else
                    {
                        // Each pair links the first successor with one candidate user. A
                        // non-numeric id throws and returns that exception's message.
                        aau = new MelveTec.WorkFlowDotNet.ActivityAndUserPolymer[tempMans.Count];
                        for (int m = 0; m < tempMans.Count; ++m)
                        {
                            aau[m] = new MelveTec.WorkFlowDotNet.ActivityAndUserPolymer(Convert.ToInt32(nextActives[0].ID), Convert.ToInt32(tempMans[m]));
                        }
                    }
                    //====================到这的时候，已经设置了下一步骤的办理的各个办理人该怎么办理就行了===============================
                    //操作的情况仅仅是设置当前步骤的完成状态，并且向下传递步骤移交 

                    // 构建移交的结构标志
                    MelveTec.WorkFlowDotNet.HandOverInfoStru HandOverInfo = new MelveTec.WorkFlowDotNet.HandOverInfoStru();
                    HandOverInfo.ActiveID = nextActives[0].ID;
                    HandOverInfo.CaseNo = strCaseNo;
                    HandOverInfo.CurrentManCode = Convert.ToInt32(_userInfo.UserID);
                    HandOverInfo.CurrentnManName = _userInfo.UserName;
                    HandOverInfo.CaseOption = strOption;
                    HandOverInfo.FlowID = nFlowID;
                    HandOverInfo.HandDirect = MelveTec.WorkFlowDotNet.HandoverDirection.通常移交;
                    HandOverInfo.ID0 = Convert.ToInt32(nID0);
                    // The first candidate becomes the main undertaker. For example, with
                    // candidates "12" and "15", user 12 is set as main undertaker and both are
                    // paired.
                    HandOverInfo.UnderTakeMan = int.Parse(tempMans[0]);//应该是选择其中的一个人来办理，其他的人是可以查看许可的。

                    // An empty return means success, which triggers the notification loop below.
                    string errorString = MelveTec.EgovInterface.Runtime.WFCaseDrivers.HandoverThisStep(HandOverInfo, aau);
                    //发送提示消息
                    if (string.IsNullOrEmpty(errorString))
                    {
                        string caseName = CaseManage.GetCaseNameByCaseNo(strCaseNo);
                        string flowName = FlowManage.GetFlowNameByFlowID((long.Parse(nFlowID.ToString())));

                        var msg = string.Format("{0}移交来新案件[{1}@{2}]，请予以办理", userInfo.UserName, caseName, flowName);
                        // Every candidate user is notified, not just the main undertaker.
                        foreach (var itm in tempMans)
                        {
                            dalWorkFlow.sendNewCaseMessage(userInfo.UserID.ToString(), itm, msg);
                        }
                    }


                    // Only an engine error is rethrown here, so that the catch returns its text.
                    if (!string.IsNullOrEmpty(errorString))
                    {
                        throw new Exception(errorString);
                    }
                }
            }
            catch (Exception ex)
            {
                // All failures come back as text, and an empty result means the case moved on or
                // was finished.
                return ex.Message;
            }
            return "";
        }

        /// <summary>
        /// 流程移交模块
        /// </summary>
        /// <param name="nID0"></param>
        /// <param name="strCaseNo"></param>
        /// <param name="nFlowID"></param>
        /// <param name="nActiveID"></param>
        /// <param name="strOption"></param>
        /// <returns></returns>
        private string caseHandOver(long nID0, string strCaseNo, int nFlowID, long nActiveID, string Undertakeman, string strOption)
        {
            // Hands the case to the first successor activity with caller-chosen undertakers. This
            // overload has no end-of-flow branch: with no successor, indexing nextActives[0]
            // throws and the exception's message is returned.
            try
            {
                if (string.IsNullOrEmpty(strCaseNo)) throw new Exception("CaseNo 没有值");
                if (nID0 < 1) throw new Exception("ID0 没有值");
                if (nActiveID < 1) throw new Exception("ActiveID 没有值");
                if (nFlowID < 1) throw new Exception("FlowID 没有值");

                long eventCode = MelveTec.EgovInterface.FlowManage.GetFirstEventCodeByActiveID(nActiveID);
                // Marks the current step finished before any undertaker checks run.
                MelveTec.EgovInterface.Runtime.WFCaseDrivers.SetThisStepFinish(nID0, eventCode);//将当前的步骤设置成完成状态

                //获取当前活动的后续步骤
                MwFlowNode[] nextActives = MelveTec.EgovInterface.FlowManage.GetNextActives(nActiveID);

                //根据当前步骤获取后续步骤的办理人人员列表ＩＤ 
                string[] arrUnderTaskman = Undertakeman.Split(',');
                // Undertaker is split on commas. An empty string gives one empty item, which fails
                // Convert.ToInt32 and returns that exception's message.
                MelveTec.WorkFlowDotNet.ActivityAndUserPolymer[] aau = null;
                if (arrUnderTaskman == null || arrUnderTaskman.Length < 1)
                {
                    throw new Exception("没有设置承办人");
                }
                else
                {
                    // One pair is created per listed user, all pointing at the first successor
                    // activity.
                    aau = new MelveTec.WorkFlowDotNet.ActivityAndUserPolymer[arrUnderTaskman.Length];
                    for (int m = 0; m < arrUnderTaskman.Length; ++m)
                    {
                        aau[m] = new MelveTec.WorkFlowDotNet.ActivityAndUserPolymer(Convert.ToInt32(nextActives[0].ID), Convert.ToInt32(arrUnderTaskman[m]));
                    }
                }

                //把案件移交给下一步骤                        
                MelveTec.WorkFlowDotNet.HandOverInfoStru HandOverInfo = new MelveTec.WorkFlowDotNet.HandOverInfoStru();
                // The target activity is the first successor, direction 通常移交. No main undertaker
                // is set, unlike the five-argument overload.
                HandOverInfo.ActiveID = nextActives[0].ID;
                HandOverInfo.CaseNo = strCaseNo;
                HandOverInfo.CurrentManCode = Convert.ToInt32(_userInfo.UserID);
                HandOverInfo.CurrentnManName = _userInfo.UserName;
                HandOverInfo.CaseOption = strOption;
                HandOverInfo.FlowID = nFlowID;
                HandOverInfo.HandDirect = MelveTec.WorkFlowDotNet.HandoverDirection.通常移交;
                HandOverInfo.ID0 = Convert.ToInt32(nID0);

                // An empty result means success; anything else is rethrown below.
                string errorString = MelveTec.EgovInterface.Runtime.WFCaseDrivers.HandoverThisStep(HandOverInfo, aau);
                //发送提示消息
                if (string.IsNullOrEmpty(errorString))
                {
                    string caseName = MelveTec.EgovInterface.CaseManage.GetCaseNameByCaseNo(strCaseNo);
                    string flowName = MelveTec.EgovInterface.FlowManage.GetFlowNameByFlowID((long.Parse(nFlowID.ToString())));

                    var msg = string.Format("{0}移交来新案件[{1}@{2}]，请予以办理", userInfo.UserName, caseName, flowName);
                    // Only the named undertakers are notified in this overload.
                    foreach (var itm in arrUnderTaskman)
                    {
                        dalWorkFlow.sendNewCaseMessage(userInfo.UserID.ToString(), itm, msg);
                    }
                }


                // The engine's error text travels through the exception to the catch and is
                // returned unchanged.
                if (!string.IsNullOrEmpty(errorString))
                {
                    throw new Exception(errorString);
                }
            }
            catch (Exception ex)
            {
                return ex.Message;
            }
            return "";
        }

        #endregion

        #region 变更页面更改流程
        /// <param name="SearchExpress">查询表达式</param>
        /// <param name="PageSize">分页页面大小，若为0，则不分页</param>
        /// <param name="PageIndex">分页页码</param>
        /// <param name="OrderField">排序字段</param>
        /// <param name="SortAscending">是否为升序</param>
        public List<RalveNia.DAL.Model.FlowCase> getAllDoneCaseList(string[] flowCodes, string SearchExpress = "", int PageSize = 10, int PageIndex = 0, string OrderField = "", bool SortAscending = true)
        {
            //获取该用户的已办理的案卷列表 
            string[] flowIds = MelveTec.EgovInterface.FlowManage.GetFlowIDsByCode(flowCodes);
            // Flow ids restrict the engine's done-case listing. No user filter is added, so the
            // list covers done cases of all users in these flows.
            int[] FlowIDs = new int[flowIds.Length];
            for (int i = 0; i < FlowIDs.Length; i++)
            {
                FlowIDs[i] = int.Parse(flowIds[i]);
            }

            // Same prefixing rule as the other done-case filters: " and " is added only after a
            // non-blank caller expression.
            if (FlowIDs.Length != 0)
            {
                if (!string.IsNullOrWhiteSpace(SearchExpress))
                {
                    SearchExpress += " and ";
                }

                SearchExpress += string.Format("流程ID in ({0})", string.Join(",", FlowIDs));
            }

            List<RalveNia.DAL.Model.FlowCase> list = new List<RalveNia.DAL.Model.FlowCase>();

            // The first call is made only to obtain RecordCount; its DataSet is discarded.
            int RecordCount = 0;
            MelveTec.EgovInterface.CaseManage.GetCaseDonelist(out RecordCount, SearchExpress,
                PageSize, PageIndex, OrderField, SortAscending); //用于获取记录数

            // Setting PageSize to the total turns the second call into a single full page. For
            // example, 37 records give a page size of 37.
            PageSize = RecordCount;//以记录总数作为页面大小，返回所有

            // PageIndex is passed unchanged to the second call.
            DataSet ds = MelveTec.EgovInterface.CaseManage.GetCaseDonelist(out RecordCount, SearchExpress,
                PageSize, PageIndex, OrderField, SortAscending); //真正的函数
            // An empty DataSet or an empty table yields an empty list, not null.
            if (ds.Tables.Count > 0)
            {
                DataTable result = ds.Tables[0];
                if (result.Rows.Count > 0)
                {
                    for (int i = 0; i < result.Rows.Count; i++)
                    {
                        RalveNia.DAL.Model.FlowCase dr1 = new RalveNia.DAL.Model.FlowCase();
                        DataRow dr = result.Rows[i];
                        dr1.caseName = dr["案件名称"].ToString();
                        dr1.caseNum = dr["案件编号"].ToString();
                        dr1.flowId = Convert.ToInt32(dr["流程ID"]);
                        // 办结时间 is copied as its raw string form, without the date reformatting
                        // used in the other lists.
                        dr1.undertakeTime = dr["办结时间"].ToString();

                        list.Add(dr1);

                    }
                }
            }
            // Only the name, number, flow id and finish time are filled on each FlowCase.
            return list;
        }

        #endregion

        #region 扩展模块
        /// <summary>
        /// 2015-08-14 获取选择步骤可移交到的人员树
        /// </summary>
        /// <param name="caseNum"></param>
        /// <param name="activeName"></param>
        /// <param name="filter"></param>
        /// <returns></returns>
        public TreeNodeSerializable GetStepHandoverToUsers(string caseNum, string activeName, bool filter = false)
        {
            //1、获取相关案件及子流程案件
            string id0 = "";
            // Assigned on every path that reaches the tree build, because each branch either sets
            // it or returns null.
            int direction;
            // Stays null for a new case, in which case the previous step is not loaded.
            string preStep = "";

            //判断选择的案件是：新件或其他
            bool isNewCase = false;

            //查询案件所在流程ID
            string strSql = string.Format(" 案件编号='{0}' ", EscapeSqlText(caseNum));
            // Existence check and flow lookup: the first column of the first row holds the case's
            // flow id.
            DataTable dtCase = dalWorkFlow.getWorkFlowDataTable("FLOW_CASEINFO", "流程ID", "", false, strSql);

            // An unknown case number gives null instead of an empty tree.
            if (dtCase.Rows.Count == 0)  //案件是否存在
            {
                return null;
            }
            //查询流程编号
            string flowCode = FlowManage.GetFlowCodeByFlowID(long.Parse(dtCase.Rows[0][0].ToString()));

            //判断案件是否为新案件
            List<DAL.Model.FlowCase> lstNewCase = this.getNewCase(flowCode, "", 0, 0, caseNum);
            // A new case is one that getNewCase finds for the constructed user, and it supplies
            // the step id directly.
            if (lstNewCase.Count > 0)
            {
                isNewCase = true;
                id0 = lstNewCase[0].id.ToString();

                strSql = string.Format(" ID0={0} ", id0);
                // For a new case only the handover direction is read from LANDFLOWGLOB; there is
                // no previous step.
                dtCase = dalWorkFlow.getWorkFlowDataTable("LANDFLOWGLOB", "移交方向", "", false, strSql);
                if (dtCase.Rows.Count > 0)
                {
                    // The stored handover direction is parsed as an integer and later cast to
                    // HandoverDirection.
                    direction = int.Parse(dtCase.Rows[0][0].ToString());
                    preStep = null;

                }
                else
                {
                    return null;
                }
            }
            else
            {
                // For other cases, the step must be the user's in-progress step at the named
                // activity, and exactly one match is required.
                strSql = string.Format(" 案件编号='{0}' and 承办人ID={1} and 活动名称='{2}' ", EscapeSqlText(caseNum), _userInfo.UserID, EscapeSqlText(activeName));
                dtCase = dalWorkFlow.getWorkFlowDataTable("flowdoingcase", "id0,移交方向", "", false, strSql);
                // Zero or several matching steps both return null.
                if (dtCase.Rows.Count == 1)
                {
                    id0 = dtCase.Rows[0][0].ToString();
                    direction = int.Parse(dtCase.Rows[0][1].ToString());
                }
                else
                {
                    return null;
                }

                strSql = string.Format(" ID0={0} ", id0);
                // The previous step id is read from this step's PRESTEP column, again requiring
                // exactly one row.
                dtCase = dalWorkFlow.getWorkFlowDataTable("LANDFLOWGLOB", "PRESTEP", "", false, strSql);
                if (dtCase.Rows.Count == 1)
                {
                    preStep = dtCase.Rows[0][0].ToString();
                }
                else
                {
                    return null;
                }
            }

            //2、构建移交到的人树
            TreeNodeSerializable tree = new TreeNodeSerializable();

            //2.1、准备数据
            MwCaseStep stepThis = CaseManage.GetCaseStepInfo(long.Parse(id0)); //获取当前步骤
            // Stays null for new cases; beforeActiveId below uses -1 for them instead.
            MwCaseStep stepPre = null;
            if (!isNewCase)
            {
                stepPre = CaseManage.GetCaseStepInfo(long.Parse(preStep)); //获取之前步骤,非新案件才执行
            }

            // A step id that no longer resolves yields null.
            if (stepThis == null)
            {
                return null;
            }

            // Describes the current step's activity, case and flow, from which the candidate
            // undertakers are computed.
            HandOverInfoStru hdis = new HandOverInfoStru();
            hdis.ActiveID = stepThis.ActiveID;
            hdis.CaseNo = stepThis.CaseNo;
            hdis.CaseOption = "";
            hdis.FlowID = stepThis.FlowID;
            // Any stored direction above 1 is treated as 1. For example, a stored 5 becomes 1,
            // while 0 and -1 pass through.
            if (direction > 1)  //兼容办结与直接移交一致
            {
                direction = 1;
            }
            // Casting assumes the stored value is a valid HandoverDirection member after clamping.
            hdis.HandDirect = (HandoverDirection)direction;

            //2.2、移交到的人
            bool allUnknow;

            //是否为新案件
            int beforeActiveId = isNewCase ? -1 : stepPre.ActiveID;

            //主方法
            if (!string.IsNullOrEmpty(workflow.SmartHandOver_FillHandOverTree(hdis, ref tree, filter, out allUnknow, beforeActiveId)))
            {
                // A non-empty return from the tree fill is an error text; callers only see null.
                return null;
            }

            // The tree was filled through the ref parameter by the call above.
            return tree;
        }

        /// <summary>
        /// 2015-08-18 根据案卷编号与活动名称，获取代办人员树
        /// </summary>
        /// <param name="caseNum"></param>
        /// <param name="activeName"></param>
        /// <param name="filter"></param>
        /// <returns></returns>
        public TreeNodeSerializable GetEditUndertakeToUsers(string caseNum, string activeName, bool filter = false)
        {
            //1、获取相关案件及子流程案件
            string id0 = "";
            // Assigned on every path that reaches the tree build, because each branch either sets
            // it or returns null.
            int direction;
            string preStep = "";

            //判断选择的案件是：新件或其他
            string strSql = string.Format(" 案件编号='{0}' ", EscapeSqlText(caseNum));
            // The flow id comes from the first column of FLOW_CASEINFO for this case number, as in
            // GetStepHandoverToUsers.
            DataTable dtCase = dalWorkFlow.getWorkFlowDataTable("FLOW_CASEINFO", "流程ID", "", false, strSql);

            if (dtCase.Rows.Count == 0)  //案件是否存在
            {
                return null;
            }
            //查询流程编号
            string flowCode = FlowManage.GetFlowCodeByFlowID(long.Parse(dtCase.Rows[0][0].ToString()));

            //判断案件是否为新案件
            List<DAL.Model.FlowCase> lstNewCase = this.getNewCase(flowCode, "", 0, 0, caseNum);
            // The new-case test uses getNewCase, so it still depends on the constructed user.
            if (lstNewCase.Count > 0)
            {
                id0 = lstNewCase[0].id.ToString();

                strSql = string.Format(" ID0={0} ", id0);
                dtCase = dalWorkFlow.getWorkFlowDataTable("LANDFLOWGLOB", "移交方向", "", false, strSql);
                if (dtCase.Rows.Count > 0)
                {
                    direction = int.Parse(dtCase.Rows[0][0].ToString());
                    preStep = null;

                }
                else
                {
                    return null;
                }
            }
            else
            {
                // Unlike GetStepHandoverToUsers, no undertaker filter is applied, so the step at
                // this activity can belong to any user, but exactly one must exist.
                strSql = string.Format(" 案件编号='{0}' and 活动名称='{1}' ", EscapeSqlText(caseNum), EscapeSqlText(activeName));
                dtCase = dalWorkFlow.getWorkFlowDataTable("flowdoingcase", "id0,移交方向", "", false, strSql);
                if (dtCase.Rows.Count == 1)
                {
                    id0 = dtCase.Rows[0][0].ToString();
                    direction = int.Parse(dtCase.Rows[0][1].ToString());
                }
                else
                {
                    return null;
                }

                strSql = string.Format(" ID0={0} ", id0);
                dtCase = dalWorkFlow.getWorkFlowDataTable("LANDFLOWGLOB", "PRESTEP", "", false, strSql);
                if (dtCase.Rows.Count == 1)
                {
                    preStep = dtCase.Rows[0][0].ToString();
                }
                else
                {
                    return null;
                }

                // Only the row count of this lookup is used: the previous step must itself have
                // exactly one LANDFLOWGLOB row, otherwise the method returns null.
                strSql = string.Format(" ID0={0} ", preStep);
                dtCase = dalWorkFlow.getWorkFlowDataTable("LANDFLOWGLOB", "PRESTEP", "", false, strSql);
                if (dtCase.Rows.Count != 1)
                {
                    return null;
                }
            }

            //2、构建移交到的人树
            TreeNodeSerializable tree = new TreeNodeSerializable();

            //2.1、准备数据
            MwCaseStep stepThis = CaseManage.GetCaseStepInfo(long.Parse(preStep)); //获取之前步骤

            // A previous step that cannot be loaded returns null.
            if (stepThis == null)
            {
                return null;
            }

            // The handover info describes the previous step, so the tree lists the users that step
            // could have handed to.
            HandOverInfoStru hdis = new HandOverInfoStru();
            hdis.ActiveID = stepThis.ActiveID;
            hdis.CaseNo = stepThis.CaseNo;
            hdis.CaseOption = "";
            hdis.FlowID = stepThis.FlowID;
            if (direction > 1)  //兼容办结与直接移交一致
            {
                direction = 1;
            }
            // The same clamp as above: values above 1 become 1 before the cast.
            hdis.HandDirect = (HandoverDirection)direction;

            //2.2、移交到的人
            bool allUnknow;

            //主方法
            if (!string.IsNullOrEmpty(workflow.SmartHandOver_FillHandOverTree(hdis, ref tree, filter, out allUnknow, -1)))
            {
                // Passing -1 as the before-activity means that no earlier activity is supplied to
                // the tree fill, as for new cases above.
                return null;
            }

            return tree;
        }

        /// <summary>
        /// 2015-11-16 获取案件的办理历史流程信息（openjs）
        /// </summary>
        /// <param name="caseNum"></param>
        public List<RalveNia.DAL.Model.CaseHistoryInfo> GetCaseHistory(string caseNum)
        {
            // Steps are processed in the order GetCaseSteps returns them; the last kept entry is
            // treated as the current one below.
            MwCaseStep[] steps = CaseManage.GetCaseSteps(caseNum);

            List<RalveNia.DAL.Model.CaseHistoryInfo> caseHistoryInfoList = new List<RalveNia.DAL.Model.CaseHistoryInfo>();
            for (int i = 0; i < steps.Length; i++)
            {
                RalveNia.DAL.Model.CaseHistoryInfo stepInfo = new RalveNia.DAL.Model.CaseHistoryInfo();
                // Every entry starts as 已办理; only the last kept entry is changed afterwards.
                stepInfo.state = (int)MelveTec.WorkFlowDotNet.StepState.已办理;
                //时间
                stepInfo.acceptTime = steps[i].AcceptTime.ToString("yyyy-MM-dd HH:mm:ss");
                stepInfo.activeId = steps[i].ActiveID;
                // One FLOWNODE query runs per step to resolve the activity name, with an empty
                // string when the lookup does not give exactly one row.
                stepInfo.activeName = getActiveNameByActiveId(steps[i].ActiveID);
                stepInfo.caseNum = steps[i].CaseNo;
                stepInfo.caseName = steps[i].CaseName;
                stepInfo.caseState = steps[i].CaseState;
                stepInfo.delayTime = steps[i].DelayTime;
                stepInfo.doneTime = steps[i].DoneTime;
                stepInfo.flowId = steps[i].FlowID;
                stepInfo.spendTime = steps[i].Yibanshijian;
                stepInfo.elapsedTime = steps[i].GongZuoSuoHuaShiJian;
                stepInfo.handOverTo = steps[i].HandOverTo;
                stepInfo.mainUnderTakeManId = steps[i].MainUnderTakeManID;
                // User ids for both the main and the current undertaker are resolved to names
                // through MemberQuery.
                stepInfo.mainUnderTakeMan = MemberQuery.GetUserNameByUserID(steps[i].MainUnderTakeManID);
                stepInfo.preStep = steps[i].PreStep;
                stepInfo.underTakeManId = steps[i].UnderTakeManID;
                stepInfo.underTakeMan = MemberQuery.GetUserNameByUserID(steps[i].UnderTakeManID);
                stepInfo.underTakeManOpinion = steps[i].UnderTakeManOpinion;//获取意见
                // Only the first step of each activity name is kept. For example, activities A, B,
                // A, C give A, B, C, and the second A's time and opinion are dropped.
                if (!isContainsHistory(stepInfo, caseHistoryInfoList))
                {
                    caseHistoryInfoList.Add(stepInfo);
                }
            }
            //将最后一个设置为正在办理
            if (caseHistoryInfoList.Count > 0)
            {
                // The last kept entry is marked 正在办理. With A, B, C, entry C is shown as in
                // progress.
                caseHistoryInfoList[caseHistoryInfoList.Count - 1].state = (int)MelveTec.WorkFlowDotNet.StepState.正在办理;
            }
            return caseHistoryInfoList;
        }
        /// <summary>
        /// 判断集合是否包含info
        /// </summary>
        /// <param name="info"></param>
        /// <param name="list"></param>
        /// <returns></returns>
        private bool isContainsHistory(RalveNia.DAL.Model.CaseHistoryInfo info, List<RalveNia.DAL.Model.CaseHistoryInfo> list)
        {
            // Linear scan by activity name, so the de-duplication costs one pass per added step.
            foreach (RalveNia.DAL.Model.CaseHistoryInfo i in list)
            {
                // Steps whose name lookup failed all have an empty name and therefore collapse
                // into one entry.
                if (i.activeName == info.activeName)
                {
                    return true;
                }
            }
            return false;
        }
        /// <summary>
        /// 根据活动ID获取相关活动名称
        /// </summary>
        /// <param name="id"></param>
        /// <returns></returns>
        private string getActiveNameByActiveId(int id)
        {
            // The id is formatted as a number into the filter, so no quoting is needed.
            string strSql = string.Format("活动ID={0}", id);
            DataTable dtCase = dalWorkFlow.getWorkFlowDataTable("FLOWNODE", "节点名称", "", false, strSql);
            // Zero or several matching nodes both give an empty name.
            if (dtCase.Rows.Count == 1)
            {
                return dtCase.Rows[0][0].ToString();
            }
            return "";
        }
        #endregion

        #endregion
    }
}
