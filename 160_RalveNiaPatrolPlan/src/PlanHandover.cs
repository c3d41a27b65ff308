/*
 * Creates plan cases in the workflow engine and hands them to patrollers, with overloads that take
 * either a CurrentUserInfo or a plain user id and name. HandOverPlanCaseMul gives the existing
 * case to the first patroller of the first plan. It creates a new case for every other plan and
 * patroller pair and records each one through PatrolPlanDb.InsertPlanFlow, passing AutoUpdateState
 * through. HandOverUndoCaseMul hands several existing cases to a single person and writes no plan
 * rows. Every batch method returns the first non-empty handover message.
 */
using System;
using System.Linq;
using MelveTec.WorkFlowDotNet.Schema;
using MelveTec.WorkFlowDotNet.Entity;

using MelveTec.UI.Security;
using Peldavia.MapGISCitySvr.Lawer.Base;
using RalveNia.DatabaseDAL;
using RalveNia.DatabaseDAL.Factory;
using MapgisCity.WorkFlow;
using RalveNia.Utility;
using MapgisCity.LogManager;

namespace RalveNia.PatrolPlan
{
    /// <summary>
    /// Holds no state. Each batch method creates its own PatrolPlanDb and WorkFlowOper for the
    /// call.
    /// </summary>
    public class PlanHandover
    {
        /// <summary>
        /// 创建计划案件
        /// </summary>
        /// <returns></returns>
        public string CreatePlanCase(CurrentUserInfo curUser, string caseName, string flowCode)
        {
            try
            {
                //检查用户是否有创建案件的权限
                //根据事件类型
                string[] DataList = MelveTec.EgovInterface.FlowManage.GetUserCanCreateCaseFlow(Convert.ToInt64(curUser.UserID));
                int flowID = MelveTec.EgovInterface.FlowManage.GetFlowIDByCode(flowCode);
                if (!DataList.Contains<string>(flowID.ToString()))
                {
                    return "";
                }
                MelveTec.EgovInterface.Runtime.WFCaseDrivers WF = new MelveTec.EgovInterface.Runtime.WFCaseDrivers();
                // The case is created with a fixed status and description, and its case number is
                // returned.
                MwCaseStep stepInfo = MelveTec.EgovInterface.Runtime.WFCaseDrivers.CreateNewCase(Convert.ToInt32(curUser.UserID), flowID, null, caseName, "正常", "新增计划案件");
                string caseNo = stepInfo.CaseNo;
                 
                return caseNo;
            }
            catch (Exception ex)
            {
                throw ex;
                
            }
        }

        /// <summary>
        /// 创建计划案件
        /// </summary>
        /// <returns></returns>
        public string CreatePlanCase(CurrentUserInfo curUser, string caseName, int flowCode)
        {
            try
            {

                MelveTec.EgovInterface.Runtime.WFCaseDrivers WF = new MelveTec.EgovInterface.Runtime.WFCaseDrivers();
                // Here flowCode is used directly as the flow id and there is no permission check,
                // so callers must pass a resolved id.
                MwCaseStep stepInfo = MelveTec.EgovInterface.Runtime.WFCaseDrivers.CreateNewCase(Convert.ToInt32(curUser.UserID), flowCode, null, caseName, "正常", "新增计划案件");
                string caseNo = stepInfo.CaseNo;
                return caseNo;
            }
            catch (Exception ex)
            {
                throw;
            }
        }

        /// <summary>
        /// 供测试控制台
        /// </summary>
        /// <param name="userID"></param>
        /// <param name="caseName"></param>
        /// <param name="flowCode"></param>
        /// <returns></returns>
        public string CreatePlanCase(string userID, string caseName, int flowCode)
        {
            try
            {

                MelveTec.EgovInterface.Runtime.WFCaseDrivers WF = new MelveTec.EgovInterface.Runtime.WFCaseDrivers();
                // Convert.ToInt32 throws on a non-numeric userID, and the exception is rethrown to
                // the caller.
                MwCaseStep stepInfo = MelveTec.EgovInterface.Runtime.WFCaseDrivers.CreateNewCase(Convert.ToInt32(userID), flowCode, null, caseName, "正常", "新增计划案件");
                string caseNo = stepInfo.CaseNo;
                return caseNo;
            }
            catch (Exception ex)
            {
                throw;
            }
        }

        //批量转派计划
        public string HandOverPlanCaseMul(CurrentUserInfo curUser, int fid, string caseNo, string[] tasknames, string[] planIdArray, string[] taskmanIdArray, string[] taskmanArray, string begintime, string endtime, string desc, int CycleID, int Weekend, bool AutoUpdateState)
        {
            string result = "";
            PatrolPlanDb patroldb = new PatrolPlanDb();
            WorkFlowOper workOper = new WorkFlowOper();
            // Assignment follows the same pairing as PatrolPlanDBNew: only the first plan's first
            // patroller gets caseNo, and every other pair gets a case created with tasknames[j].
            for (int j = 0; j < planIdArray.Length; j++)
            {
                if (j == 0)
                {
                    for (int i = 0; i < taskmanIdArray.Length; i++)
                    {
                        if (i == 0)
                        {
                            string handOverResult = workOper.HandOverCase(curUser, caseNo, fid, taskmanIdArray[0], desc);
                            // IsNullOrEmpty keeps the first non-empty handover message for the
                            // whole batch.
                            if (string.IsNullOrEmpty(result)) result = handOverResult;
                            // The first department name returned for the patroller becomes the
                            // agency stored in the plan-flow row.
                            string[] orgname = MelveTec.Security.MemberQuery.GetUserDepartmentName(Int32.Parse(taskmanIdArray[0]));
                            int rows=patroldb.InsertPlanFlow(planIdArray[0], caseNo, taskmanIdArray[0], taskmanArray[0], orgname[0], curUser.TrueName, begintime, endtime, "0", CycleID, Weekend, AutoUpdateState);
                        }
                        else
                        {
                            // New cases go through the int overload, so no create permission is
                            // checked for them.
                            string newcaseNO = CreatePlanCase(curUser, tasknames[j], fid);
                            string handOverResult = workOper.HandOverCase(curUser, newcaseNO, fid, taskmanIdArray[i], desc);
                            if (string.IsNullOrEmpty(result)) result = handOverResult;
                            string[] orgname = MelveTec.Security.MemberQuery.GetUserDepartmentName(Int32.Parse(taskmanIdArray[i]));
                            // Inside the first-plan branch every row uses planIdArray[0].
                            int rows=patroldb.InsertPlanFlow(planIdArray[0], newcaseNO, taskmanIdArray[i], taskmanArray[i], orgname[0], curUser.TrueName, begintime, endtime, "0", CycleID, Weekend, AutoUpdateState);
                        }
                    }
                }
                else
                {
                    for (int i = 0; i < taskmanIdArray.Length; i++)
                    {
                        string newcaseNO = CreatePlanCase(curUser, tasknames[j], fid);
                        string handOverResult = workOper.HandOverCase(curUser, newcaseNO, fid, taskmanIdArray[i], desc);
                        if (string.IsNullOrEmpty(result)) result = handOverResult;
                        string[] orgname = MelveTec.Security.MemberQuery.GetUserDepartmentName(Int32.Parse(taskmanIdArray[i]));
                        // Later plans pair planIdArray[j] with a fresh case for each patroller, so
                        // taskmanIdArray and taskmanArray must have equal lengths.
                        int rows=patroldb.InsertPlanFlow(planIdArray[j], newcaseNO, taskmanIdArray[i], taskmanArray[i], orgname[0], curUser.TrueName, begintime, endtime, "0", CycleID, Weekend, AutoUpdateState);
                    }
                }

            }
            return result;
        }

        public string HandOverPlanCaseMul(string userID, string userTrueName,int fid, string caseNo, string[] tasknames, string[] planIdArray, string[] taskmanIdArray, string[] taskmanArray, string begintime, string endtime, string desc, int CycleID, int Weekend, bool AutoUpdateState)
        {
            string result = "";
            PatrolPlanDb patroldb = new PatrolPlanDb();
            WorkFlowOper workOper = new WorkFlowOper();
            for (int j = 0; j < planIdArray.Length; j++)
            {
                if (j == 0)
                {
                    for (int i = 0; i < taskmanIdArray.Length; i++)
                    {
                        if (i == 0)
                        {
                            // Same pairing as the overload above, but the handover and the stored
                            // assigner name use the passed userID and userTrueName.
                            string handOverResult = workOper.HandOverCase(userID, userTrueName, caseNo, fid, taskmanIdArray[0], desc);
                            if (string.IsNullOrEmpty(result)) result = handOverResult;
                            string[] orgname = MelveTec.Security.MemberQuery.GetUserDepartmentName(Int32.Parse(taskmanIdArray[0]));
                            int rows = patroldb.InsertPlanFlow(planIdArray[0], caseNo, taskmanIdArray[0], taskmanArray[0], orgname[0], userTrueName, begintime, endtime, "0", CycleID, Weekend, AutoUpdateState);
                        }
                        else
                        {
                            string newcaseNO = CreatePlanCase(userID, tasknames[j], fid);
                            string handOverResult = workOper.HandOverCase(userID, userTrueName, newcaseNO, fid, taskmanIdArray[i], desc);
                            if (string.IsNullOrEmpty(result)) result = handOverResult;
                            string[] orgname = MelveTec.Security.MemberQuery.GetUserDepartmentName(Int32.Parse(taskmanIdArray[i]));
                            int rows = patroldb.InsertPlanFlow(planIdArray[0], newcaseNO, taskmanIdArray[i], taskmanArray[i], orgname[0], userTrueName, begintime, endtime, "0", CycleID, Weekend, AutoUpdateState);
                        }
                    }
                }
                else
                {
                    for (int i = 0; i < taskmanIdArray.Length; i++)
                    {
                        string newcaseNO = CreatePlanCase(userID, tasknames[j], fid);
                        string handOverResult = workOper.HandOverCase(userID, userTrueName, newcaseNO, fid, taskmanIdArray[i], desc);
                        if (string.IsNullOrEmpty(result)) result = handOverResult;
                        string[] orgname = MelveTec.Security.MemberQuery.GetUserDepartmentName(Int32.Parse(taskmanIdArray[i]));
                        int rows = patroldb.InsertPlanFlow(planIdArray[j], newcaseNO, taskmanIdArray[i], taskmanArray[i], orgname[0], userTrueName, begintime, endtime, "0", CycleID, Weekend, AutoUpdateState);
                    }
                }

            }
            return result;
        }

        //批量转派临时案件(Web简易版本)
        public string HandOverUndoCaseMul(CurrentUserInfo curUser,int fid, string[] caseNo, string taskmanId,  string desc)
        {
            string result = "";
            PatrolPlanDb patroldb = new PatrolPlanDb();
            WorkFlowOper workOper = new WorkFlowOper();
            for (int i = 0; i < caseNo.Length; i++)
            {
                //string[] 案件编号, 整数 流程ID, 字符串 转派到的人员ID, 字符串 转派描述
                string handOverResult = workOper.HandOverCase(curUser,caseNo[i], fid, taskmanId, desc);
                if (string.IsNullOrEmpty(result)) result = handOverResult;
            }
            //每个案件，转派一次
            return result;
        }

        public string HandOverUndoCaseMul(string userID,string userTrueName, int fid, string[] caseNo, string taskmanId, string desc)
        {
            string result = "";
            PatrolPlanDb patroldb = new PatrolPlanDb();
            WorkFlowOper workOper = new WorkFlowOper();
            for (int i = 0; i < caseNo.Length; i++)
            {
                //string[] 案件编号, 整数 流程ID, 字符串 转派到的人员ID, 字符串 转派描述
                string handOverResult = workOper.HandOverCase(userID,userTrueName,caseNo[i], fid, taskmanId, desc);
                if (string.IsNullOrEmpty(result)) result = handOverResult;
            }
            //每个案件，转派一次
            return result;
        }
    } 
}
