using System;
using System.Collections.Generic;

using MelveTec.EgovInterface;
using MelveTec.WorkFlowDotNet;
using MelveTec.WorkFlowDotNet.Entity;
using MelveTec.EgovInterface.DataProvider;
using MelveTec.Utility;
using Runtime = MelveTec.EgovInterface.Runtime;

namespace Peldavia.MapGISCitySvr.PatrolService
{
    /// <summary>
    /// 案卷移交
    /// </summary>
    public class HandoverProcessor
    {
        /// <summary>
        /// 案卷处理实例
        /// </summary>
        public static HandoverProcessor Instance
        {
            get
            {
                // Each read returns a new, stateless instance.
                return new HandoverProcessor();
            }
        }


        /// <summary>
        /// 通过身份信息查询数据库取得对应案卷步骤的信息
        /// </summary>
        /// <returns>步骤对象</returns>
        private StepInfoPack GetStepInfoByID(long id)
        {
            // IDs of zero or below return null without a database call.
            if (id <= 0)
            {
                return null;
            }
            MwCaseStep step = SysObjects.entityManager.GetCaseStepInfo(id);
            if (step != null)
            {
                StepInfoPack pack = new StepInfoPack()
                {
                    StepID0 = id,
                    FlowID = step.FlowID,
                    ActivityID = step.ActiveID,
                    CaseNo = step.CaseNo,
                    CaseName = step.CaseName,
                    FlowName = FlowManage.GetFlowNameByFlowID(step.FlowID),
                    ActivityName = FlowManage.GetNodeNameByActiveID(step.ActiveID),
                    FunctionsID = FunctionCodeLibCtrl.GetFunctionIDsByActivityID(step.ActiveID),
                };
                return pack;
            }
            else return null;
        }

#if PATROL_DOING_STEPS
        // Nothing calls it, and its filters (Finish, NOPagingFun, PagingFun_*, Equally_Member_ID0) name paging and member options the
        // engine in the build does not have: out of the build (see README).
        /// <summary>
        /// 获取用户当前活动步骤（未结办）
        /// </summary>
        /// <param name="userID"></param>
        /// <returns></returns>
        public string[] GetUserDoingSteps(int userID)
        {
            // A user ID of zero or below returns null rather than an empty array.
            if (userID > 0)
            {
                int pageSize = 300;
                int curentPage = 0;
                QueryFilterCollection queryFilter = new QueryFilterCollection();
                // The filter includes QueryFilterEnum.Finish and the paging entries below, all
                // built from these values.
                queryFilter.Add(new QueryFilter(QueryFilterEnum.Finish));
                queryFilter.Add(new QueryFilter(QueryFilterEnum.NOPagingFun));
                // pageSize goes to the CurrentPage filter and curentPage to PageSizeID; these
                // pairings must stay in step with how QueryStepData reads them.
                queryFilter.Add(new QueryFilter(QueryFilterEnum.PagingFun_CurrentPage, pageSize.ToString()));
                queryFilter.Add(new QueryFilter(QueryFilterEnum.PagingFun_PageSizeID, curentPage.ToString()));
                // Super admins get no member filter, so their query is not limited to their own
                // steps.
                if (!Security.MemberQuery.IsSuperAdmin(Convert.ToInt32(userID)))
                    queryFilter.Add(new QueryFilter(QueryFilterEnum.Equally_Member_ID0, userID.ToString()));
                QueryStepData query = new QueryStepData(queryFilter);
                string[] steps= query.Query();
                return steps;
            }
            else return null;
        }
#endif
        /// <summary>
        /// 获取步骤可以实现的移交（送到）模式
        /// </summary>
        /// <param name="id"></param>
        /// <returns></returns>
        private Dictionary<HandoverDirection, string> GetStepHandoverDirection(long id)
        {
            Dictionary<HandoverDirection, string> dic = new Dictionary<HandoverDirection, string>();
            // 127L is passed through as in CaseHandover.GetStepHandoverDirection.
            HandoverDirection[] directions = Runtime.RuntimeQuery.Instance.GetStepHandoverDirection(id, 127L);
            foreach (HandoverDirection direction in directions)
            {
                string str = "";
                // Directions with no case here map to an empty label.
                switch (direction)
                {
                    case HandoverDirection.Back:
                        str = "回退案件";
                        break;
                    case HandoverDirection.HandoverExceptCurrectUnit:
                        str = "平级移交";
                        break;
                    case HandoverDirection.HandoverToUnit:
                        str = "向下移交";
                        break;
                    case HandoverDirection.HandoverToSW:
                        str = "窗口补正";
                        break;
                    case HandoverDirection.BackToSW:
                        str = "窗口返回";
                        break;
                    case HandoverDirection.IntoSubCourse:
                        str = "入子流程";
                        break;
                    case HandoverDirection.OutofSubCourse:
                        str = "出子流程";
                        break;
                    case HandoverDirection.HandoverBackTo_CL:
                        str = "科长分派";
                        break;
                    case HandoverDirection.HandoverBackTo_KYGLY:
                        str = "科员回派";
                        break;
                    case HandoverDirection.BackToLastActivity:
                        str = "撤回案件";
                        break;
                }
                // Dictionary.Add throws if the runtime returns the same direction twice.
                dic.Add(direction, str);
            }
            return dic;
        }
        /// <summary>
        /// 获取步骤可实现的移交
        /// </summary>
        /// <param name="id"></param>
        /// <returns></returns>
        public StepHandoverInfo GetStepHandoverInfo(long id)
        {
            StepInfoPack info = GetStepInfoByID(id);
            Dictionary<HandoverDirection, string> directions = GetStepHandoverDirection(id);
            //该步骤可以回放的步骤
            System.Collections.Hashtable ht = null;
            // Earlier activities are loaded only when backward handover is allowed.
            if (directions.ContainsKey(HandoverDirection.Back))
                ht = Runtime.RuntimeQuery.Instance.GetStepFrontActivities(id);
            HandoverDirection direction = HandoverDirection.HandoverToUnit;
            int backID = 0;
            // Downward handover is preferred; otherwise the first direction returned by the
            // dictionary's enumerator is used.
            if (!directions.ContainsKey(HandoverDirection.HandoverToUnit) && directions.Count > 0)
            {
                Dictionary<HandoverDirection, string>.KeyCollection.Enumerator keyEnum = directions.Keys.GetEnumerator();
                if (keyEnum.MoveNext())
                    direction = keyEnum.Current;
                // For a backward default, the first earlier activity the Hashtable enumerates is
                // chosen; Hashtable order is not defined.
                if (direction == HandoverDirection.Back && ht != null && ht.Count > 0)
                {
                    System.Collections.IEnumerator valueEnum = ht.Values.GetEnumerator();
                    valueEnum.MoveNext();
                    // The Hashtable maps activity names to activity IDs, so its values must be
                    // boxed ints.
                    backID = (int)valueEnum.Current;
                }
            }

            // The user tree is built for the chosen default direction with the user filter on and
            // no opinion.
            TreeNodeSerializable tree = GetStepHandoverToUsers(id, direction, true, "", backID);
            Dictionary<int, string> IDs = new Dictionary<int, string>();
            if (ht != null)
            {
                foreach (System.Collections.DictionaryEntry de in ht)
                    IDs.Add((int)de.Value, (string)de.Key);
            }
            // Info is null when the step cannot be found; UserTree is null when the tree cannot be
            // built.
            StepHandoverInfo hand = new StepHandoverInfo()
            {
                ID = id,
                Info = info,
                HandoverDirections = directions,
                ActiveIds = IDs,
                UserTree = tree
            };
            return hand;
        }

        /// <summary>
        /// 获取步骤可实现的移交
        /// </summary>
        /// <param name="id"></param>
        /// <returns></returns>
        public TreeNodeSerializable GetStepHandoverToUsers(long id, HandoverDirection direction, bool filter, string option, int backID)
        {
            MelveTec.WorkFlowDotNet.Utility.TreeNodeSerializable tree = new MelveTec.WorkFlowDotNet.Utility.TreeNodeSerializable();
            MwCaseStep stepInfo = MelveTec.EgovInterface.CaseManage.GetCaseStepInfo(id);
            if (stepInfo == null)
                return null;//不存在的StepID

            HandOverInfoStru info = new HandOverInfoStru();
            info.ActiveID = stepInfo.ActiveID;
            info.CaseNo = stepInfo.CaseNo;
            info.CaseOption = option;
            info.FlowID = stepInfo.FlowID;
            info.HandDirect = direction;
            info.StepID = id;

            bool allImpersonal = false;
            // The tree is passed by ref, so the instance returned can differ from the one created
            // above.
            string retMessage = SysObjects.workflow.SmartHandOver_FillHandOverTree(info, ref tree, filter, out allImpersonal,backID);

            if (!string.IsNullOrEmpty(retMessage))
            {
                // Any error text from the workflow gives null, dropping the message.
                return null;
            }
            System.Web.UI.WebControls.TreeNode node = new System.Web.UI.WebControls.TreeNode();
            tree.ToTreeNode(node);
            return new TreeNodeSerializable(node);
        }
        /// <summary>
        /// 案件移交
        /// </summary>
        /// <param name="id"></param>
        /// <returns></returns>
        public string HandoverCase(int id, int userID, HandoverDirection direction, string option, ActivityAndUserPolymer[] polymers)
        {
            // Handover details are built from the step ID, user, direction and opinion, then sent
            // with the chosen activities and users.
            HandOverInfoStru hoInfo = CaseHandOverCtrl.FillHandOverInfo(id, userID, direction, option);
            return Runtime.WFCaseDrivers.HandoverThisStep(hoInfo,polymers);
        }
        /// <summary>
        /// 案件归档
        /// </summary>
        /// <param name="caseNo"></param>
        public void ArchiveCase(string caseNo)
        {
            // Archives the case by number through the shared workflow object; nothing is returned.
            SysObjects.workflow.SetThisCaseArchives(caseNo);
        }

    }
}
