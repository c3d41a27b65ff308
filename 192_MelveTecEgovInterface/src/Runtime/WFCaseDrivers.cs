/*
 * Wraps case-lifecycle operations of SysObjects.workflow: creating a case, creating and finishing
 * view tasks, deleting cases, finishing a step, archiving and handing steps over. Most members
 * pass their arguments straight through. Only creation checks the user ID, archiving refuses cases
 * that belong to a batch group, and manual hand-over returns early when no recipients are given.
 * All members are static except DeleteNewCase, which needs an instance.
 */
using System;
using System.Collections.Generic;
using MelveTec.WorkFlowDotNet;
using MelveTec.WorkFlowDotNet.Entity;

namespace MelveTec.EgovInterface.Runtime
{
    public class WFCaseDrivers
    {
        /// <summary>
        /// 【事件管理】创建新案卷
        /// </summary>
        /// <param name="UserID">创建人编号</param>
        /// <param name="FlowID">流程编号</param>
        /// <param name="CaseName">事件名</param>
        /// <param name="CaseState">案卷状态</param>
        /// <param name="CaseOption">案卷选项，文件导向任务</param>
        /// <returns>新创建的事件步</returns>
        public static MwCaseStep CreateNewCase(int UserID, int FlowID, string CustomCaseNo, string CaseName, string CaseState, string CaseOption)
        {
            // A UserID of zero or below throws before any workflow call is made.
            if (UserID <= 0) throw new Exception("UserID IS Error!");
            string CreateUserInfo = "";
            MwCaseStep step = null;
            // A null or empty CustomCaseNo uses the overload without a case number. Otherwise the
            // custom number is passed first. Both calls get the same empty CreateUserInfo.
            if (string.IsNullOrEmpty(CustomCaseNo))
                step= SysObjects.workflow.SaveNewCaseInfo(FlowID, CaseName, Convert.ToInt32(UserID), CaseState, CaseOption, CreateUserInfo);
            else
                step = SysObjects.workflow.SaveNewCaseInfo(CustomCaseNo, FlowID, CaseName, Convert.ToInt32(UserID), CaseState, CaseOption,CreateUserInfo);
            return  step ;
        }
        /// <summary>
        /// 创建案件查看任务
        /// </summary>
        /// <param name="activeID">【前置步】ID</param>
        /// <param name="CaseNo">事件编号</param>
        /// <param name="CaseName">事件名称</param>
        /// <param name="UndertakemanIDList">代办人list</param>
        /// <param name="mainUndertakemanID">主代办人id,如果为－1或0表示没有主代办人 </param>
        /// <param name="CaseStatus">事件状态</param>
        /// <param name="CaseOption">事件选项</param>
        /// <param name="UsingIP">操作人IP地址</param>
        /// <param name="EventCode">事件编码</param>
        public static void CreateViewCaseDoingCase(int activeID, string CaseNo, string CaseName, List<int> UndertakemanIDList,
            int mainUndertakemanID, string CaseStatus, string CaseOption, string UsingIP, string EventCode)
        {
           SysObjects.workflow.CreateViewCaseDoingCase(activeID, CaseNo, CaseName,UndertakemanIDList, mainUndertakemanID,
                CaseStatus, CaseOption, UsingIP, EventCode);
        }
        /// <summary>
        /// 完成查看任务
        /// </summary>
        /// <param name="ID0">任务ID</param>
        /// <param name="undertakeOpinion">查看意见</param>
        public static void SetViewCaseDoingFinish(long ID0,string undertakeOpinion)
        {
            SysObjects.workflow.SetViewCaseDoingFinish(ID0,undertakeOpinion);
        }
        /// <summary>
        /// This is the only instance member, so callers must create a WFCaseDrivers object to use
        /// it.
        /// </summary>
        public void DeleteNewCase(string CaseNo)
        {
            SysObjects.workflow.DeleteNewCase( CaseNo);
        } 
        public static bool DeleteOneCase(string CaseNo)
        {
            return SysObjects.workflow.DeleteOneCase(CaseNo);
        }
        public static void  SetThisStepFinish(long StepID0,long EventCode)
        {
            SysObjects.workflow.SetThisStepFinish(StepID0, EventCode);
        }
        public static void  SetThisCaseArchives(string CaseNo,long StepID0)
        {
            // The case is archived only when the step's batch ID is 0 or below. For example, a
            // step in group 7 throws an ArgumentException whose message is
            // ResourceIn.CannotArchiveByInGroup followed by "[7]", and whose parameter name
            // carries "CaseNo=" plus the case number.
            int GroupID = SysObjects.workflow.GetCaseBatchID(StepID0);
            if (GroupID <= 0)
            {
                try
                {
                    SysObjects.workflow.SetThisCaseArchives(StepID0, CaseNo);
                }
                catch (Exception ex)
                {
                    // Any exception from archiving is rethrown to the caller.
                    throw ex;
                }

            }
            else
            {
                throw new ArgumentException(ResourceIn.CannotArchiveByInGroup + "[" + GroupID + "]", "CaseNo=" + CaseNo);

            }
           
        }
        /// <summary>
        /// 代办交接
        /// </summary>
        /// <param name="handinfo"></param>
        /// <param name="AcceptManCode"></param>
        /// <returns></returns>
        public static string  HandoverThisStep(HandOverInfoStru handinfo, ActivityAndUserPolymer[] AcceptManCode)
        {
            // A null or empty recipient array returns a fixed message string without calling the
            // workflow. Callers get a string either way and must tell this message apart from the
            // workflow's own result.
            if (AcceptManCode == null || AcceptManCode.Length == 0) return "还未选择人呢！";

            string info = SysObjects.workflow.HandoverThisStep(handinfo, AcceptManCode);
            return info;
        }
        /// <summary>
        /// 自动寻址代办交接
        /// </summary>
        /// <param name="handinfo"></param>
        /// <returns></returns>
        public static string HandoverThisStepAuto(HandOverInfoStru handinfo )
        {
            // No recipients are passed here, so choosing them is left to the workflow's
            // SmartHandOver_QuickHandOver.
            string info = SysObjects.workflow.SmartHandOver_QuickHandOver(handinfo);
            return info;
        }
    }
}
