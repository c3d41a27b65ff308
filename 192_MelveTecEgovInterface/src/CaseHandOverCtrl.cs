/*
 * Drives the hand-over of a case step from a Web Forms page. It builds the hand-over record from
 * the stored step, fills the direction radio list and the recipient tree, and reads the ticked
 * recipients back to pass them to Runtime.WFCaseDrivers. A page calls FillDirectionRadioBtnList
 * first, then FillHandOverTree for the chosen direction, and on submit HandOverCaseCom, which
 * rebuilds the record through FillHandOverInfo. The bound TreeView is the only state those calls
 * share: its checkbox nodes carry the values from which ActivityAndUserPolymer recipients are
 * built. The string-returning methods report failure as message text and success as null or empty.
 */
using System;
using System.Web.UI;
using MelveTec.WorkFlowDotNet;
using MelveTec.WorkFlowDotNet.Entity;
using MelveTec.WorkFlowDotNet.Utility;
using MelveTec.Security;
using System.Collections;
using System.Web.UI.WebControls;
using MelveTec.UI.Security;
using ZalraVia.Commons.Lang;
using MelveTec.WorkFlowDotNet.Query;
namespace MelveTec.EgovInterface
{
    /// <summary>
    /// CaseHandOverCtrl界面控件
    /// </summary>
    public class CaseHandOverCtrl
    {   
        #region 移交
        
        /// <summary>
        ///快捷移交，移交到办结
        /// </summary>
        /// <param name="handinfo">移交信息</param>
        /// <returns>错误信息</returns>
        [Obsolete("本方法已经过时，请使用MelveTec.EgovInterface.Runtime.WFCaseDrivers.HandoverThisStepAuto方法", false)]
        public static string QuickHandOver(HandOverInfoStru handinfo)
        {
            // Forwards unchanged to HandoverThisStepAuto, so no tree or recipient selection is
            // involved.
            return Runtime.WFCaseDrivers.HandoverThisStepAuto(handinfo);
        }
        
        /// <summary>
        /// 移交一个案件
        /// </summary>
        /// <param name="CurrentStepID0">案件步骤号</param>
        /// <param name="CurrentManID">当前执行人员，一般是从CurrentUserInfo中获得；管理员在督办、批办中在非当前相关人员办理案卷时，直接将案卷承办人ID赋值。</param>
        /// <param name="Direction">移交方向</param>
        /// <param name="CaseOption">办事意见</param>
        /// <param name="Tree">选择人树</param>
        /// <returns>错误信息([USERERRMSG])</returns>
        public static string HandOverCaseCom(int CurrentStepID0, int CurrentManID, HandoverDirection Direction, string CaseOption, ref TreeView Tree)
        {
            //填写移交信息
            HandOverInfoStru handinfo = FillHandOverInfo(CurrentStepID0, CurrentManID, Direction, CaseOption);

            // The record is built before any tree check, so an unknown step ID throws
            // ArgumentException from FillHandOverInfo even when the tree is empty.
            string errMsg = "";
            // Nodes is empty when FillHandOverTree never reached its binding step; a successful
            // fill always binds exactly one root.
            if (Tree.Nodes.Count <= 0)
            {
                errMsg = "移交列表为空!"; ;
                return errMsg;
            }

            #region 找选择的人员信息
            // Only the first root is searched, which is the single root FillHandOverTree binds.
            // FindSelectedUser returns null when that root has no children and an empty list when
            // nothing is ticked; both cases end in the 未选择任何人员 message below.
            ArrayList list = FindSelectedUser(Tree.Nodes[0]);
            string array = ArrayHelper.ArrayToString(list, ',');
            
            if (list != null && list.Count>0)
            {
                // ToArray(Type) builds an array of that element type, so every element must be an
                // ActivityAndUserPolymer; GetAllSelectedNodes adds nothing else.
                ActivityAndUserPolymer[] AcceptManCode = (ActivityAndUserPolymer[])list.ToArray(typeof(ActivityAndUserPolymer)) as ActivityAndUserPolymer[];
                
                // HandoverThisStep returns null on success; any other value is passed straight
                // back to the page as the error text.
                string backmsg = Runtime.WFCaseDrivers.HandoverThisStep(handinfo, AcceptManCode);
                if (backmsg != null)
                {
                    return backmsg;
                }
            }
            else
            {
                return ("未选择任何人员");
            }
            #endregion

            return null;//返回null表示移交成功
        }
        
        /// <summary>
        /// 移交操作
        /// </summary>
        /// <param name="handinfo">移交信息</param>
        /// <param name="AcceptManCode">接受者IDs</param>
        /// <returns>错误信息</returns>
        [Obsolete("本方法已经过时，请使用MelveTec.EgovInterface.Runtime.WFCaseDrivers.HandoverThisStep方法", false)]
        public static string HandOverCase(HandOverInfoStru handinfo, ActivityAndUserPolymer[] AcceptManCode)
        {
            return Runtime.WFCaseDrivers.HandoverThisStep(handinfo, AcceptManCode);
        }

        /// <summary>
        /// 填充移交Tree
        /// </summary>
        /// <param name="handinfo">移交信息</param>
        /// <param name="IsStepFinished">当前步骤是否已完成</param>
        /// <param name="TreeViewMovetoUsers">接受者树的引用</param>
        /// <param name="chbFilTrate">是否过滤选择框的引用</param>
        /// <param name="ddlstpreNodes">向后移交下拉框的引用</param>
        /// <returns>错误信息([USERERRMSG])</returns>
        public static string FillHandOverTree(HandOverInfoStru handinfo, bool IsStepFinished, ref TreeView TreeViewMovetoUsers, ref CheckBox chbFilTrate, ref DropDownList ddlstpreNodes)
        {
            // The checkbox is read as the filter flag before the tree is rebuilt, and its
            // visibility is reset afterwards from what the workflow reports through
            // ckboxFilVisible.
            bool limitAUser = chbFilTrate.Checked;//是否过滤人员
            bool ckboxFilVisible = false;//是否有自动选人环节
            TreeNode Root = new TreeNode("人员列表");
            
            //处理移交文书如果为向后移交，需要根据选择的节点拼成不同的移交文书
            int preActiveID = 0;
            // preActiveID stays 0 when there is no dropdown or nothing is selected;
            // Convert.ToInt32 throws FormatException if the selected value is not numeric.
            if (ddlstpreNodes != null && !string.IsNullOrEmpty(ddlstpreNodes.SelectedValue))
                preActiveID = Convert.ToInt32(ddlstpreNodes.SelectedValue);//选择的前续节点ID

            //获取有移交步骤并开始将之填加到Root树节点集合中
            string errMsg = null;
            // Only a forward hand-over needs the current step finished; back, local and the other
            // directions fill the tree whatever IsStepFinished says.
            if (handinfo.HandDirect == HandoverDirection.FORWARD)
            {
                if (!IsStepFinished)//前移，没有完成
                {
                    errMsg = ResourceIn.CaseNotDone;
                    return errMsg;
                }
            }
            // The workflow fills nodes, which is built from Root. The TreeView itself is changed
            // only after a successful call, so on failure the page keeps the tree it already
            // showed.
            TreeNodeSerializable nodes = new TreeNodeSerializable(Root);
            errMsg = SysObjects.workflow.SmartHandOver_FillHandOverTree(handinfo, ref nodes, limitAUser, out ckboxFilVisible, preActiveID);
            if (!string.IsNullOrEmpty(errMsg))
            {
                return "填充移交信息失败,详细信息：" + errMsg;
            }
            else
            {
                nodes.ToTreeNode(Root);
                chbFilTrate.Visible = ckboxFilVisible;
                Root.Expand();
                ArrayList list = new ArrayList();
                // When exactly one selectable leaf is found, it is pre-ticked. Example: root, then
                // one activity, then one user gives a list of one node, which gets Checked. An
                // activity with two users makes ChooseUnderTakenMan add two placeholders, Count is
                // 2, and nothing is ticked.
                ChooseUnderTakenMan(Root, ref list);//找承办人
                if (list.Count == 1)
                {
                    TreeNode seletedOne = list[0] as TreeNode;
                    seletedOne.Checked = true;
                }
                
                //Root绑定
                TreeViewMovetoUsers.Nodes.Clear();//清楚上次的树
                TreeViewMovetoUsers.Nodes.Add(Root);
                return errMsg;
            }
        }
        
        /// <summary>
        /// 移交填充方向单选列表
        /// </summary>
        /// <param name="RadioList">方向单选列表</param>
        /// <param name="StepID0">步骤ID0</param>
        /// <param name="Flag">方向类型</param>
        /// <returns>错误信息([USERERRMSG])</returns>
        public static string FillDirectionRadioBtnList(ref RadioButtonList RadioList, long StepID0, long Flag)
        {
            // The three base items are always added in the fixed order BACK, LOCAL, FORWARD at
            // indexes 0 to 2, and the switch below reaches them by position.
            HandoverDirection[] direction=Runtime.RuntimeQuery.Instance.GetStepHandoverDirection(StepID0, Flag);
            try
            {                    
                if (direction == null || direction.Length == 0)
                    throw new Exception("未获取任何方向");                 
                RadioList.Items.Clear();
                RadioList.Items.Add(new ListItem(ResourceIn.HandOverBack,HandoverDirection.BACK.ToString()));
                RadioList.Items.Add(new ListItem(ResourceIn.HandOverLocal,HandoverDirection.LOCAL.ToString()));
                RadioList.Items.Add(new ListItem(ResourceIn.HandOverForward,HandoverDirection.FORWARD.ToString()));
                // All three base items start disabled, and only the directions returned for the
                // step are enabled; FORWARD is pre-selected whether or not it ends up enabled.
                RadioList.Items[0].Enabled = false;
                RadioList.Items[1].Enabled = false;
                RadioList.Items[2].Enabled = false;
                RadioList.Items[2].Selected = true;
                // Directions outside the base three are appended after index 2 in the order
                // returned. Item values are enum names from ToString, which GetDirect parses back.
                foreach (HandoverDirection dirstru in direction)
                {
                    switch (dirstru)
                    {
                        case HandoverDirection.BACK://-1  返回
                            RadioList.Items[0].Enabled = true;
                            break;
                        case HandoverDirection.LOCAL://0 分派
                            RadioList.Items[1].Enabled = true;
                            break;
                        case HandoverDirection.FORWARD://1   前移
                            RadioList.Items[2].Enabled = true;
                            break;
                        case HandoverDirection.PA_REPORT://-4  向办件综合窗口返回
                            RadioList.Items.Add(new ListItem(ResourceIn.HandOverReturnToWin,HandoverDirection.PA_REPORT.ToString()));
                            break;
                        case HandoverDirection.PA_ENDANDNEXT://4  移交并决定下一步去向（填充方向意思是指发起和结束时使用的方向）
                            RadioList.Items.Add(new ListItem(ResourceIn.HandOverEndWindow,HandoverDirection.PA_ENDANDNEXT.ToString()));
                            break;
                        case HandoverDirection.PA_STARTFLOW://5  发起子流程
                            RadioList.Items.Add(new ListItem(ResourceIn.HandOverStartSubFlow,HandoverDirection.PA_STARTFLOW.ToString()));
                            break;
                        case HandoverDirection.PA_RETURNFLOW://-5  返回主流程
                            RadioList.Items.Add(new ListItem(ResourceIn.HandOverReturnMotherFlow,HandoverDirection.PA_RETURNFLOW.ToString()));
                            break;
                        case HandoverDirection.SGNT://2  分配
                            RadioList.Items.Add(new ListItem(ResourceIn.HandOverAllocate, HandoverDirection.SGNT.ToString()));
                            break;   
                        case HandoverDirection.RETURN_SGNT://-2  返回分配
                            RadioList.Items.Add(new ListItem(ResourceIn.HandOverRetrunAllcate, HandoverDirection.RETURN_SGNT.ToString()));
                            break;
                        default:
                            break;
                    }
                }
            }
            catch (Exception e)
            {
                // Any exception, including the one for an empty direction list, is returned as its
                // full text rather than thrown. In the empty case the list keeps its previous
                // items because Clear has not run yet.
                return e.ToString();
            }
            return null;
        }

        /// <summary>
        /// 向会退点移交案件
        /// </summary>
        /// <param name="StepID0">步骤ID0</param>
        /// <returns>会退点</returns>
        public static Hashtable FillHandBackNodeList(long StepID0)
        {
            return MelveTec.EgovInterface.Runtime.RuntimeQuery.Instance.GetStepFrontActivities(StepID0);
        }

        /// <summary>
        /// 字符串转换成方向
        /// </summary>
        /// <param name="Direct"></param>
        /// <returns></returns>
        public static HandoverDirection GetDirect(string Direct)
        {
            try
            {
                // Enum.Parse accepts both names and numeric strings. Anything it rejects,
                // including null, falls back to FORWARD instead of throwing.
                return (HandoverDirection)System.Enum.Parse(typeof(HandoverDirection), Direct);
            }
            catch
            {
                return HandoverDirection.FORWARD;
            }
        }

        /// <summary>
        /// 由案件步骤ID等参数获取移交信息结构体
        /// </summary>
        /// <param name="StepID"></param>
        /// <param name="CurrentManID"></param>
        /// <param name="Direction"></param>
        /// <param name="Opinion"></param>
        /// <returns></returns>
        public static HandOverInfoStru FillHandOverInfo(int StepID, int CurrentManID, HandoverDirection Direction, string Opinion)
        {
            //由案件ID，得到案件编号、流程ID、下一个活动ID和承办人ID
            //获取当前步骤信息
            MwCaseStep step = CaseManage.GetCaseStepInfo(StepID);
            // A missing step is the one case here that throws rather than returning an error
            // string.
            if (step == null)
            {
                throw new ArgumentException(string.Format("无法找到StepID=[{0}]的案卷步骤信息,请确认参数正确！", StepID));
            }
            //初始化移交信息
            HandOverInfoStru handinfo = new HandOverInfoStru();
            handinfo.ActiveID = System.Convert.ToInt32(step.ActiveID);
            handinfo.CaseNo = step.CaseNo;
            handinfo.CaseOption = Opinion;
            handinfo.CurrentManCode = CurrentManID;
            // Both branches look up the name of CurrentManID, because the else branch runs only
            // when it equals UnderTakeManID. A manager handling someone else's case is therefore
            // recorded under their own name.
            if (CurrentManID != step.UnderTakeManID)
                handinfo.CurrentnManName = MemberQuery.GetUserNameByUserID(CurrentManID);
            else
                handinfo.CurrentnManName = MemberQuery.GetUserNameByUserID(step.UnderTakeManID);
            handinfo.FlowID = System.Convert.ToInt32(step.FlowID);
            handinfo.HandDirect = Direction;
            handinfo.ID0 = System.Convert.ToInt32(step.ID);
            handinfo.UnderTakeMan = System.Convert.ToInt32(step.UnderTakeManID);
            // preUndertakeManCode is set only when the step has a predecessor and is left unset
            // otherwise; GetPreInfo yields 0 when the predecessor row is missing.
            if (step.PreStep > 0)
            {
                int preManID, preActiveID;
                GetPreInfo(Convert.ToInt32(step.PreStep), out preManID, out preActiveID);
                handinfo.preUndertakeManCode = preManID;
            }
            return handinfo;
        }

        /// <summary>
        /// Reads the predecessor step through entityManager and returns its undertaker and activity
        /// ID, both 0 when the step is not found.
        /// </summary>
        private static void GetPreInfo(int PreStep, out int preUndertakeManCode, out int PreActiveID)
        {
            MwCaseStep entity = SysObjects.entityManager.GetCaseStepInfo(PreStep);
            preUndertakeManCode = PreActiveID = 0;
            if (entity != null)
            {
                preUndertakeManCode = entity.UnderTakeManID;
                PreActiveID = entity.ActiveID;
            }
        }
        #endregion

        #region 私有方法，辅助树操作

        /// <summary>
        /// Depth-first search that stops once the list holds more than one entry. A checkable leaf
        /// counts only when it is its parent's only child. A checkable leaf among siblings adds two
        /// placeholder objects so that Count exceeds one and the search ends. Nodes that are not
        /// checkable leaves are searched recursively, and the caller treats Count == 1 as exactly
        /// one candidate.
        /// </summary>
        private static void ChooseUnderTakenMan(TreeNode Node, ref ArrayList list)
        {
            if (list != null && list.Count > 1) return;
            if (list == null) list = new ArrayList();
            if (Node != null && Node.ChildNodes.Count > 0)
            {
                foreach (TreeNode node in Node.ChildNodes)
                {
                    if (node.ShowCheckBox == true && node.ChildNodes.Count == 0)
                    {
                        if (Node.ChildNodes.Count == 1)
                        {
                            list.Add(node);
                        }
                        else
                        {
                            list.Add(new object());
                            list.Add(new object());
                            break;
                        }
                    }
                    else
                    {
                         ChooseUnderTakenMan(node, ref list);
                    }
                }
            }
        }
        /// <summary>
        /// 左边查看哪个人被选择
        /// </summary>
        /// <param name="tNode"></param>
        /// <returns></returns>
        private static ArrayList FindSelectedUser(TreeNode tNode)
        {
            ArrayList list = new ArrayList();
            // Null only when the root is missing or has no children; otherwise a list, possibly
            // empty.
            if (tNode == null || tNode.ChildNodes.Count == 0) return null;
            foreach (TreeNode node in tNode.ChildNodes)//遍历顶层节点
            {
                if (node.ChildNodes != null)
                {
                    GetAllSelectedNodes(node, ref list);
                }
            }
            return list;
        }

        /// <summary>
        /// Collects every ticked checkbox node below rootNode and turns its Value into an
        /// ActivityAndUserPolymer. Recursion goes only into nodes that are not ticked checkboxes,
        /// so children of a ticked node are never collected, and rootNode itself is not examined.
        /// </summary>
        private static void GetAllSelectedNodes(TreeNode rootNode, ref ArrayList list)
        {
             if (rootNode == null) return;
             foreach (TreeNode node in rootNode.ChildNodes)
             {
                if (node.ShowCheckBox == true && node.Checked == true)
                {
                    list.Add(new ActivityAndUserPolymer(node.Value));
                }
                else
                {
                    GetAllSelectedNodes(node, ref list);
                }
            }
             
        }
        #endregion
    }
}
