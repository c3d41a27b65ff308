/*
 * Validates a workflow handover before it is carried out, using the current step and the chosen
 * list of target activity/user pairs, and returns a message on failure or null/empty on success.
 * CheckHandoverData is the main entry: it loads the step through CoreDataDAO and requires it to be
 * current. For forward handovers it requires CheckThisStepFinish, and when the node's
 * CheckFrontNodeDone flag is set it runs checkMulHandOver. It then de-duplicates the selection and
 * delegates to CheckSelectedItem. The line-group rules in CheckLineGroup, CheckLineGroupExt and
 * CheckSelectedItem compare LineStruct.Group values from the flow route. The constructor builds
 * all collaborators from one IDataBaseHandler, so every query goes through that handler.
 */
namespace MelveTec.WorkFlowDotNet
{
    using ZalraVia.Commons;
    using ZalraVia.Commons.Lang;
    using ZalraVia.QuickDataBase;
    using MelveTec.DataTblCtrlLayer;
    using MelveTec.WorkFlowDotNet.Basic;
    using MelveTec.WorkFlowDotNet.Entity;
    using MelveTec.WorkFlowModel;
    using MelveTec.WorkFlowModel.Entity;
    using System;
    using System.Text;
    using System.Collections;
    using System.Collections.Generic;
    using System.Data;

    internal class WFHandOverChecking
    {
        private CoreDataDAO m_CoreDataDAO;
        private IDataBaseHandler m_handler;
        private WFMembersAgent m_MembersAgent;
        private WFModelAgent m_ModelAgent;

        public WFHandOverChecking(IDataBaseHandler handler)
        {
            this.m_handler = handler;
            this.m_MembersAgent = new WFMembersAgent(this.m_handler);
            this.m_ModelAgent = new WFModelAgent(this.m_handler);
            this.m_CoreDataDAO = new CoreDataDAO(this.m_handler);
        }

        /// <summary>
        /// Returns null when every check passes, otherwise the message of the first failing check,
        /// so the order of the checks decides which message the user sees. AcceptManCode is passed
        /// by ref because FilterRepeatSelectedItem may replace it with a new, de-duplicated array,
        /// and the caller then holds that new array.
        /// </summary>
        public string CheckHandoverData(HandOverInfoStru handinfo, ref ActivityAndUserPolymer[] AcceptManCode)
        {
            // Negative IDs are rejected before any database access; zero passes this test and is
            // caught only if GetStepEntity then returns null.
            if (handinfo.ID0 < 0)
            {
                return "Argument [handinfo] is Invalid";
            }
            if ((AcceptManCode == null) || (AcceptManCode.Length == 0))
            {
                return "未选择任何数据";
            }
            MwCaseStep currentStep = this.m_CoreDataDAO.GetStepEntity(handinfo.ID0);
            if (currentStep == null)
            {
                return "Argument [handinfo] is Invalid";
            }
            else if (!currentStep.isCurrent())
            {
                return "当前节点未处于办理状态!";
            }
            else if ((handinfo.HandDirect == HandoverDirection.Forward) && !this.CheckThisStepFinish((long)currentStep.ID))
            {
                return "本步骤未办理完毕，不能向下移交";
            }
            MwFlowNode node = this.m_ModelAgent.GetActivityById(currentStep.ActiveID);
            // A node that cannot be found is not an error here; the front-node check is simply
            // skipped. checkMulHandOver reads the CheckFrontNodeDone flag again through its own
            // FlowActivity.
            if ((node != null) && node.CheckFrontNodeDone)
            {
                string templ15 = this.checkMulHandOver(currentStep.CaseNo, currentStep.ActiveID);
                if (!string.IsNullOrEmpty(templ15))
                {
                    return templ15;
                }
            }
            // De-duplication runs before CheckSelectedItem so that a pair chosen twice is not
            // counted as two users for one activity, which would trip the single-receiver rule.
            FilterRepeatSelectedItem(ref AcceptManCode);

            string result = CheckSelectedItem(handinfo,AcceptManCode); //返回null或没有null的返回都表示是通过检查的
            
            // CheckSelectedItem returns null on success, and an empty string is also treated as a
            // pass.
            if (!string.IsNullOrEmpty(result))
            {
                return result;
            }
            return null;
        }

        /// <summary>
        /// Forward handovers only: outgoing lines that share a nonzero Group must be chosen all or
        /// none. The first entry of eventList decides the direction for the whole list, so the
        /// array must be non-empty.
        /// </summary>
        internal string CheckLineGroup(int NowDoingCaseID0, LANDFLOWGLOB[] eventList)
        {

            if (eventList[0].YiJiaoFangXiang == Convert.ToInt32(HandoverDirection.Forward))
            {
                LANDFLOWGLOB currentgdbh = this.m_CoreDataDAO.GetRecordFromTableStep(NowDoingCaseID0);
                if (currentgdbh == null)
                {
                    return "无法找到当前节点步骤!";
                }
                // Lines are taken from the activity of the stored step record, not from eventList.
                // Because removal below uses the ToString form of the node ID, an entry matches
                // only if its InnerEndNodeID equals that string.
                LineStruct[] LienBWithActiveB = WorkflowModelObjects.CreateFlowRoute(m_handler).GetLineBeginWithNodes(Convert.ToInt32(currentgdbh.HuoDongID));
                foreach (LineStruct slb in LienBWithActiveB)
                {
                    if (slb.Group != 0)
                    {
                        ArrayList tempar = new ArrayList();
                        foreach (LineStruct slb1 in LienBWithActiveB)
                        {
                            if (slb1.Group == slb.Group)
                            {
                                tempar.Add(slb1.InnerEndNodeID);
                            }
                        }
                        // Example: group 2 ends at nodes A, B and C, so tearlength is 3. Choosing
                        // A and B leaves one entry, and 1 > 0 with 1 != 3 gives the error.
                        // Choosing none leaves 3 (equal to tearlength), and choosing all leaves 0,
                        // so both pass.
                        int tearlength = tempar.Count;
                        foreach (LANDFLOWGLOB xxx in eventList)
                        {
                            // ArrayList.Remove drops only the first matching entry and does
                            // nothing when the value is absent, so chosen nodes outside the group
                            // have no effect.
                            tempar.Remove(this.m_ModelAgent.GetNodeIDByActivityID(Convert.ToInt32(xxx.HuoDongID)).ToString());
                        }
                        if ((tempar.Count > 0) && (tempar.Count != tearlength))
                        {
                            return "您选择的移交线路上含有分组:" + slb.Group + ",你必需全选分组" + slb.Group;

                        }
                    }
                }
            }
            // An empty string means the check passed.
            return "";
        }
        #region 为了让多次移交用来验证线路
        /// <summary>
        /// 为了让多次移交用来验证线路
        /// </summary>
        /// <param name="CurrentActiveID"></param>
        /// <param name="ActiveID"></param>
        /// <param name="hd"></param>
        /// <returns></returns>
        internal string CheckLineGroupExt(int CurrentActiveID, int[] ActiveID, HandoverDirection hd)
        {
            // Applies the same all-or-none group rule as CheckLineGroup, but takes the current
            // activity and the chosen activity IDs directly, with no step lookup. A null or empty
            // line array passes.
            if (hd == HandoverDirection.Forward)
            {
                LineStruct[] LienBWithActiveB = WorkflowModelObjects.CreateFlowRoute(m_handler).GetLineBeginWithNodes(CurrentActiveID);
                if (LienBWithActiveB != null && LienBWithActiveB.Length>0)
                {
                    foreach (LineStruct slb in LienBWithActiveB)
                    {
                        if (slb.Group != 0)
                        {
                            System.Collections.ArrayList tempar = new System.Collections.ArrayList();
                            foreach (LineStruct slb1 in LienBWithActiveB)
                            {
                                if (slb1.Group == slb.Group)
                                {
                                    tempar.Add(slb1.InnerEndNodeID);
                                }
                            }
                            int tearlength = tempar.Count;
                            if (tearlength > 0)
                            {
                                foreach (int xxx in ActiveID)
                                {
                                    tempar.Remove(this.m_ModelAgent.GetNodeIDByActivityID(xxx).ToString());
                                }
                                if ((tempar.Count > 0) && (tempar.Count != tearlength))
                                {
                                    return "您选择的移交线路上含有分组:" + slb.Group + ",你必需全选分组" + slb.Group;

                                }
                            }
                        }
                    }
                }
            }
            return "";
        }
        #endregion

        /// <summary>
        /// Returns null when the activity does not require front nodes to be done, or when the case
        /// has fewer than two matching current rows. Otherwise it returns a message listing other
        /// current steps that lie on nodes reachable backwards from ActiveID, or an empty string
        /// when there are none.
        /// </summary>
        public string checkMulHandOver(string CaseNo, long ActiveID)
        {
            int i;
            FlowActivity wa = WorkflowModelObjects.CreateFlowActivity(this.m_handler);
            // The activity is dereferenced directly, so ActiveID must name an existing activity.
            if (!wa.GetActivityById((int)ActiveID).CheckFrontNodeDone)
            {
                return null;
            }
            else
            {
                LANDFLOWGLOB whe = new LANDFLOWGLOB();
                whe.XianZhuangBiaoZhi = 1;
                whe.AnJianBianHao = CaseNo;
                DAO4LANDFLOWGLOB dao = new DAO4LANDFLOWGLOB(whe, this.m_handler);
                // Only rows of this case with XianZhuangBiaoZhi 1 are read, excluding those whose
                // 案件状态 equals the literal in the filter.
                System.Collections.Generic.List<LANDFLOWGLOB> lists = dao.GetArrayList("案件状态<>'阅办'");
                // With a single current row, the step being handed over is the only open one, so
                // nothing can block it.
                if ((lists == null) || (lists.Count < 2))
                {
                    return null;
                }
                else
                {
                    ArrayList connectNodes = new ArrayList();
                    connectNodes.Add((int)ActiveID);
                    FlowRoute lines = WorkflowModelObjects.CreateFlowRoute(this.m_handler);
                    // connectNodes grows while it is being walked, so the Count bound also visits
                    // newly added nodes, in breadth-first order. A neighbor joins only if a line
                    // exists with the neighbor passed first and the current node second (the same
                    // argument order CheckSelectedItem uses for FromNodeID and target) and its
                    // BackFlag is not 1. Example: from node 5, a neighbor 3 whose line has
                    // BackFlag 0 is added and later expanded, while neighbor 7 with BackFlag 1 is
                    // not.
                    for (i = 0; i < connectNodes.Count; i++)
                    {
                        MwFlowNode[] neighbors = wa.GetNeighborActivities(Convert.ToInt32(connectNodes[i]), false);
                        for (int a = 0; (neighbors != null) && (a < neighbors.Length); a++)
                        {
                            if (!connectNodes.Contains(Convert.ToInt32(neighbors[a].ID)))
                            {
                                LineStruct lebb = lines.GetLineBetweenNodes(Convert.ToInt32(neighbors[a].ID), Convert.ToInt32(connectNodes[i]));
                                if ((lebb != null) && (lebb.BackFlag != 1))
                                {
                                    connectNodes.Add(Convert.ToInt32(neighbors[a].ID));
                                }
                            }
                        }
                    }
                    // The header is appended once, before the first blocking entry. If nothing
                    // blocks, the result is empty and CheckHandoverData treats it as a pass.
                    StringBuilder result = new StringBuilder();
                    for (i = 0; i < lists.Count; i++)
                    {
                        LANDFLOWGLOB gl = lists[i];
                        MwFlowNode tempwa = null;
                        // The activity being handed over is excluded, so only other current steps
                        // in the reachable set produce entries.
                        if ((gl.HuoDongID != ActiveID) && connectNodes.Contains(gl.HuoDongID))
                        {
                            tempwa = wa.GetActivityById(Convert.ToInt32(gl.HuoDongID));
                        }
                        if (tempwa != null)
                        {
                            if (result.Length == 0)
                            {
                                result.Append("前面有节点在办，不能移交。在办信息：\r\n");
                            }
                            //在办节点名称
                            result.Append(tempwa.Name + "：");

                            //并在办人名称
                            result.Append(this.m_MembersAgent.GetUserNameByUserID(Convert.ToInt32(gl.ChengBanRenID)) + "；\r\n");
                        }
                    }
                    return result.ToString();
                }
            }
        }

        /// <summary>
        /// Groups the selection by activity, rejects picks that mix different nonzero line groups,
        /// then applies per-activity rules based on batch state and the node's CooperateFlag.
        /// Returns null when everything passes.
        /// </summary>
        public string CheckSelectedItem(HandOverInfoStru handinfo, ActivityAndUserPolymer[] Items)
        {
            long CaseStepID0 = Convert.ToInt64(handinfo.ID0);
            int FromNodeID = handinfo.ActiveID;
            if (Items == null || Items.Length == 0)
            {
                return "未选择任何数据";
            }
            //先按活动ID归类
            System.Collections.Hashtable hasreceivers = new System.Collections.Hashtable();
            System.Collections.ArrayList receivers = new System.Collections.ArrayList();

            // hasreceivers maps ActivityID to its list of UserIDs. receivers keeps the activity
            // IDs in first-seen order for the pairwise loop. Example: (10,u1), (10,u2), (12,u3)
            // gives {10:[u1,u2], 12:[u3]} and receivers [10,12].
            foreach (ActivityAndUserPolymer aup in Items)
            {
                System.Collections.ArrayList auparray = hasreceivers[aup.ActivityID] as System.Collections.ArrayList;
                if (auparray != null)
                    auparray.Add(aup.UserID);
                else
                {
                    auparray = new System.Collections.ArrayList();
                    auparray.Add(aup.UserID);
                    hasreceivers[aup.ActivityID] = auparray;
                    receivers.Add(aup.ActivityID);
                }
            }
            //检查选择的线路是否分属不同的分组
            if ((receivers.Count > 1))
            {
                FlowRoute lines = WorkflowModelObjects.CreateFlowRoute(m_handler);
                // Every pair of chosen activities is compared on its line from FromNodeID. A
                // conflict needs both lines present, both Group values nonzero and the values
                // different. So groups 1 and 2 fail, while groups 1 and 0 pass.
                for (int i = 0; i < receivers.Count; i++)
                {
                    LineStruct lst_i = lines.GetLineBetweenNodes(FromNodeID, Convert.ToInt32(receivers[i]));
                    for (int j = i + 1; j < receivers.Count; j++)
                    {
                        LineStruct lst_j = lines.GetLineBetweenNodes(FromNodeID, Convert.ToInt32(receivers[j]));
                        if (lst_i != null && lst_j != null && lst_i.Group != 0 && lst_j.Group != 0 && lst_i.Group != lst_j.Group)
                        {
                            return string.Format(Properties.Resources.CanntHandOverCanntChooseMultiLine, m_ModelAgent.GetActivityById(Convert.ToInt32(receivers[i])).Name, m_ModelAgent.GetActivityById(Convert.ToInt32(receivers[j])).Name);
                        }
                    }
                }
            }

            // The step is loaded once, and its CaseNo is used in both branches below. It must
            // exist, which CheckHandoverData has already verified.
            MelveTec.WorkFlowDotNet.Entity.MwCaseStep currentStep = this.m_CoreDataDAO.GetStepEntity(CaseStepID0);

            #region 先检查办理人，再根据办理人覆盖掉上次办理人的勾选

            foreach (int ActivityID in hasreceivers.Keys)
            {
                ArrayList receiverIDCodes = hasreceivers[ActivityID] as ArrayList;

                // The batch test depends only on CaseStepID0, so it gives the same answer for
                // every activity. A positive batch ID forces the single-receiver rule whatever the
                // cooperate flag is.
                bool isbatch = new CaseBatchDeal(m_handler).GetCaseBatchID(CaseStepID0) > 0;

                MwFlowNode currentNode = m_ModelAgent.GetActivityById(ActivityID);
                int cooperateFlag = currentNode.CooperateFlag;
                

                // Single mode allows exactly one receiver. If the activity already has a current,
                // non-history step with a 承办人ID, the receiver must be that person unless the
                // handover is Local and the caller is that same undertaker.
                if (isbatch || cooperateFlag == Convert.ToInt32(NodeCooperateFlag.Single))
                {
                    if (receiverIDCodes.Count > 1)
                    {
                        return currentNode.Name + Properties.Resources.CanntHandOverCanntMultiChoose;
                    }
                    #region 检查是否是当前指定人
                    LANDFLOWGLOB cwhe =new LANDFLOWGLOB();
                    cwhe.AnJianBianHao=currentStep.CaseNo;
                    cwhe.HuoDongID=ActivityID;
                    cwhe.XianZhuangBiaoZhi=1;
                    cwhe.LiShiBiaoZhi=0;
                    DAO4LANDFLOWGLOB  cdao=new DAO4LANDFLOWGLOB(cwhe,this.m_handler);
                    // A null or DBNull value means nobody is assigned yet, so any single receiver
                    // passes.
                    object CurrentUnderTakeman = cdao.GetOneField("承办人ID");
                    if (CurrentUnderTakeman != null && CurrentUnderTakeman != DBNull.Value && Convert.ToInt32(CurrentUnderTakeman) != Convert.ToInt32(receiverIDCodes[0]))
                    {
                        // When the current undertaker hands over locally to someone else, the
                        // check passes. Any other mismatch returns a message naming the person the
                        // step must go to.
                        if ((handinfo.HandDirect == HandoverDirection.Local) && (handinfo.UnderTakeMan == Convert.ToInt32(CurrentUnderTakeman)))
                        {
                            if (Convert.ToInt32(receiverIDCodes[0]) == handinfo.UnderTakeMan)
                            {
                                return "不能移交给自己,请重新选择!";
                            }
                        }
                        else
                        {
                            string currentUnderTakemanname = m_MembersAgent.GetUserNameByUserID(Convert.ToInt32(CurrentUnderTakeman));
                            return string.Format(Properties.Resources.CanntHandOverMustHandTo, currentUnderTakemanname);
                        }
                    }
                    #endregion
                }
                else if (cooperateFlag == Convert.ToInt32(NodeCooperateFlag.List))
                {
                    #region 检查是否有指定主承办人
                    // List mode allows several receivers. If any current, non-history step on this
                    // activity has a nonzero MelveVelBanRen, the first one in the returned order
                    // becomes the main person.
                    LANDFLOWGLOB cwhe =new LANDFLOWGLOB();
                    cwhe.AnJianBianHao=currentStep.CaseNo;
                    cwhe.HuoDongID=ActivityID;
                    cwhe.XianZhuangBiaoZhi=1;
                    cwhe.LiShiBiaoZhi=0;
                    DAO4LANDFLOWGLOB  cdao=new DAO4LANDFLOWGLOB(cwhe,this.m_handler);
                    List<LANDFLOWGLOB> stepcollection = cdao.GetArrayList();
                    if (stepcollection != null && stepcollection.Count > 0)
                    {
                        int mainchengbanid = 0;
                        foreach (LANDFLOWGLOB obj in stepcollection)
                        {
                            if (obj.MelveVelBanRen != 0)
                            {
                                mainchengbanid = obj.MelveVelBanRen;
                                break;
                            }
                        }
                        if (mainchengbanid > 0)
                        {
                            #region 如果有主承办人的情况下
                            // Local: a caller who is the main person may not include themselves,
                            // and any other selection passes. Non-local: the selection must be
                            // exactly the main person. Example with main 42: [42] passes, while
                            // [42,43] and [43] fail.
                            if (handinfo.HandDirect == HandoverDirection.Local) //本机移交
                            {
                                if (handinfo.UnderTakeMan == mainchengbanid)//如果是主承办人的话
                                {
                                    foreach (object code in receiverIDCodes)
                                    {
                                        if (Convert.ToInt32(code) == handinfo.UnderTakeMan)
                                        {
                                            return "不能移交给自己,请重新选择!";
                                        }
                                    }
                                }
                            }
                            else if (receiverIDCodes.Count > 1 || Convert.ToInt32(receiverIDCodes[0]) != mainchengbanid)    //不是本机移交
                            {
                                string userName = m_MembersAgent.GetUserNameByUserID(mainchengbanid);
                                return currentNode.Name + "已经被[" + userName + "]接收了!也只能由其办理，请单选中!";
                            }
                            #endregion
                        }
                    }
                    #endregion
                }
            }
            #endregion 
            // Non-batch activities whose flag is neither Single nor List get no per-user checks.
            return null;
        }

        /// <summary>
        /// Reads the step's done events, activity and 分组ID. A 分组ID of zero or less checks the step
        /// alone; otherwise every row in its batch must be finished. A missing step row returns
        /// false.
        /// </summary>
        internal bool CheckThisStepFinish(long StepID0)
        {
            string sql = "select 已办事件,活动ID,分组ID  from LANDFLOWGLOB where ID0 = " + StepID0;
            DataSet ds = m_handler.ExecuteQuery(sql);
            if (ds != null && ds.Tables[0].Rows.Count > 0)
            {
                DataRow dr = ds.Tables[0].Rows[0];
                string DoneEvents = dr["已办事件"].ToString();
                long ActiveID = Convert.ToInt64(dr["活动ID"], System.Globalization.CultureInfo.CurrentCulture);
                long TBIndex = Convert.ToInt64(dr["分组ID"], System.Globalization.CultureInfo.CurrentCulture);
                if (TBIndex <= 0)
                {
                    return CheckThisStepFinish(DoneEvents, ActiveID);
                }
                else
                {
                    bool isFinish = true;
                    // If no batch list comes back, isFinish stays true and the step counts as
                    // finished. Batch rows that cannot be read are skipped.
                    string[] caseBatchIDs = GetCaseBatchIDsByMainID(TBIndex);
                    if (caseBatchIDs != null)
                    {
                        foreach (string caseBatchID in caseBatchIDs)
                        {
                            string sql1 = "select 已办事件,活动ID  from LANDFLOWGLOB where ID0 = " + caseBatchID;
                            DataSet ds1 = m_handler.ExecuteQuery(sql1);
                            if (ds1 != null && ds1.Tables[0].Rows.Count > 0)
                            {
                                DataRow dr1 = ds1.Tables[0].Rows[0];
                                string DoneEvents1 = dr1["已办事件"].ToString();
                                long ActiveID1 = Convert.ToInt64(dr1["活动ID"], System.Globalization.CultureInfo.CurrentCulture);
                                // The batch list includes the head row itself, because its 分组ID
                                // equals its own ID0. The first unfinished row ends the loop with
                                // false.
                                isFinish = CheckThisStepFinish(DoneEvents1, ActiveID1);
                                if (!isFinish)
                                {
                                    return false;
                                }
                            }
                        }
                    }
                    return isFinish;
                }
            }
            return false;
        }

        /// <summary>
        /// The rule comes from the node's UnionFlag parsed into NodeEventCooperateFlag, and a
        /// missing node means None, which counts as finished. A numeric value outside the enum
        /// parses without error and falls to default, giving false. Done events are split on commas
        /// and compared exactly with each task's EventCode string.
        /// </summary>
        private bool CheckThisStepFinish(string DoneEvents, long ActiveID)
        {
            NodeEventCooperateFlag nodeGranularity = NodeEventCooperateFlag.None;
            MwFlowNode node = m_ModelAgent.GetActivityById(Convert.ToInt32(ActiveID));
            if (node != null)
            {
                nodeGranularity = (NodeEventCooperateFlag)Enum.Parse(typeof(NodeEventCooperateFlag), node.UnionFlag.ToString(), false);
            }
            string[] doneEvents = DoneEvents.Split(new char[] { ',' });
            MwFlowFunCodeLib[] tasks = WorkflowModelObjects.CreateFlowActivityTask(m_handler).GetTaskByActivityId(ActiveID);
            switch (nodeGranularity)
            {
                // Example: done events "3,5" with tasks 3, 5 and 8 returns false because 8 is
                // missing. A null task list counts as finished.
                case NodeEventCooperateFlag.Multi:   //需要所有的工作都办理
                    {
                        if (tasks != null)
                        {
                            foreach (MwFlowFunCodeLib task in tasks)
                            {
                                if (ArrayHelper.FindInArray(doneEvents, task.EventCode.ToString()) == -1)//只要没找到，则未完成
                                {
                                    return false;
                                }
                            }
                        }
                        return true;
                    }
                // Example: done events "3,5" with tasks 5 and 9 returns true. A null task list
                // counts as finished, but an empty non-null array returns false.
                case NodeEventCooperateFlag.Alternative: //只要有一个工作办理就可以
                    if (tasks == null)
                    {
                        return true;
                    }
                    else
                    {
                        foreach (MwFlowFunCodeLib task in tasks)
                        {
                            if (ArrayHelper.FindInArray(doneEvents, task.EventCode.ToString()) != -1)
                                return true;
                        }
                        return false;
                    }
                case NodeEventCooperateFlag.None: //办理完就可以
                    return true;
                default:
                    return false;
            }
        }

        /// <summary>
        /// True when the step's XianZhuangBiaoZhi is 0. The record from GetOne is dereferenced, so
        /// StepID0 must exist.
        /// </summary>
        internal bool CheckThisStepHand(int StepID0)
        {
            LANDFLOWGLOB li = new LANDFLOWGLOB();
            li.ID0 = StepID0;
            DAO4LANDFLOWGLOB StepdbObj = new DAO4LANDFLOWGLOB(li, this.m_handler);
            return StepdbObj.GetOne().XianZhuangBiaoZhi == 0;
        }

        /// <summary>
        /// Only unset values (zero or less, or empty) are filled from the stored step, so values
        /// the caller supplied are kept. CurrentnManName is looked up from CurrentManCode, which is
        /// not filled here. The caller should use the returned value.
        /// </summary>
        internal HandOverInfoStru EnsureHandoverStep(HandOverInfoStru handinfo)
        {
            MelveTec.WorkFlowDotNet.Entity.MwCaseStep currentStep = this.m_CoreDataDAO.GetStepEntity(handinfo.ID0);
            if (handinfo.ActiveID <= 0)
            {
                handinfo.ActiveID = currentStep.ActiveID;
            }
            if (string.IsNullOrEmpty(handinfo.CaseNo))
            {
                handinfo.CaseNo = currentStep.CaseNo;
            }
            if (handinfo.FlowID <= 0)
            {
                handinfo.FlowID = currentStep.FlowID;
            }
            if (handinfo.UnderTakeMan <= 0)
            {
                handinfo.UnderTakeMan = currentStep.UnderTakeManID;
            }

            if (string.IsNullOrEmpty(handinfo.CurrentnManName))
            {
                handinfo.CurrentnManName = this.m_MembersAgent.GetUserNameByUserID(handinfo.CurrentManCode);
            }

            return handinfo;
        }
        /// <summary>
        /// 过滤掉任何有重复选择的
        /// </summary>
        /// <param name="Items"></param>
        public void FilterRepeatSelectedItem(ref ActivityAndUserPolymer[] Items)
        {
            // Duplicates are found by comparing ToString forms. If there are none, the original
            // array is kept as it is. Otherwise the array is rebuilt from the string keys, so the
            // order follows Hashtable enumeration rather than input order. Example: [a,b,a]
            // becomes a new array of two.
            if (Items != null)
            {
                System.Collections.Hashtable checktable = new System.Collections.Hashtable();
                foreach (ActivityAndUserPolymer item in Items)
                {
                    checktable[item.ToString()] = "X";
                }
                if (checktable.Count != Items.Length)
                {
                    Items = new ActivityAndUserPolymer[checktable.Count];
                    int templ12 = 0;
                    System.Collections.IDictionaryEnumerator enumer = checktable.GetEnumerator();
                    while (enumer.MoveNext())
                    {
                        Items[templ12] = new ActivityAndUserPolymer((string)enumer.Key);
                        templ12++;
                    }
                }
            }
        }

        /// <summary>
        /// Returns null when MainID0 is below 1, when no row is its own batch head, or when no rows
        /// match. Otherwise it returns the ID0 strings of all rows whose 分组ID equals MainID0, the
        /// head included.
        /// </summary>
        internal string[] GetCaseBatchIDsByMainID(long MainID0)
        {
            if (MainID0 < 1)
                return null;
            // Confirms that MainID0 is a batch head, meaning a row whose ID0 and 分组ID both equal
            // MainID0, before listing its members.
            string countsql = " SELECT Count(*) FROM " + LANDFLOWGLOB.TableName + " WHERE ID0=" + MainID0 + " AND 分组ID=" + MainID0;
            int resultc = Convert.ToInt32(m_handler.ExecuteScalar(countsql));
            if (resultc > 0)
            {
                string sql = "select ID0 from " + LANDFLOWGLOB.TableName + " where 分组ID =" + MainID0;
                DataSet ds = m_handler.ExecuteQuery(sql);
                if (ds != null && ds.Tables[0].Rows.Count > 0)
                {
                    string[] IDs = new string[ds.Tables[0].Rows.Count];
                    int i = 0;
                    foreach (DataRow dr in ds.Tables[0].Rows)
                    {
                        IDs[i] = Convert.ToString(dr["ID0"]);
                        i++;
                    }
                    return IDs;
                }
            }
            return null;
        }
    }
}
