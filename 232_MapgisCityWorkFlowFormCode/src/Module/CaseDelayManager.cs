/*
 * Starts a delay request as a case of its own. The delay flow's ID is looked up by the name in the
 * DelayFlowName setting, and a new case is created in that flow for the applicant. A row in
 * CIV_GD_CASEDELAY then links the original case number to the new one. Any exception thrown along
 * the way becomes -404 with its message.
 */
using MapgisCity_WorkFlowForm.Code.Entity.GD;
using Robot;
using CityServer.Lawer;
using System;
using System.Collections.Generic;
using CityWorkFlow.Module;
using MelveTec.WorkFlowDotNet.Entity;

namespace MapgisCity_WorkFlowForm.Code.Module
{
    class CaseDelayManager
    {
        /// <summary>
        /// 申请延期,返回新的案卷号
        /// </summary>
        /// <param name="bean">延期申请实体</param>
        /// <returns></returns>
        public static ResultData<int> Applicate(CaseDelayBean bean)
        {
            ResultData<int> result = new ResultData<int>();
            try
            {
                // ExecuteScalar gives null when no FLOWCTRLTBL row has the configured flow name,
                // and that is answered with -300 just below.
                var delayFlowID = DatabaseHelper.Instance.ExecuteScalar(string.Format("SELECT 流程ID FROM FLOWCTRLTBL WHERE 流程名称='{0}'", Utility.GetConfigValue("DelayFlowName")));
                if (delayFlowID == null)
                {
                    result.ResultCode = -300;
                    result.ResultMessage = "检查工作流是否配置了延期流程";
                    return result;
                }
                // The new case is created before anything is recorded, so it stays in place even
                // if the insert below reports an error.
                MwCaseStep msi =WorkFlowSupport.CreateNewCase(bean.UserID, "申请延期", Convert.ToInt32(delayFlowID), "申请延期");
                if (string.IsNullOrEmpty(msi.CaseNo))
                {
                    result.ResultCode = -200;
                    result.ResultMessage = "创建延期案卷失败，请检查工作流配置";
                    return result;
                }
                else
                {
                    // The new case's ID is added before the insert runs, so callers receive it
                    // with a -400 result as well as with 200.
                    result.DataList.Add(msi.ID);
                    string sql = @"INSERT INTO CIV_GD_CASEDELAY(CaseNo,CaseStep,DelayCaseNo,Applicator,ApplicationTime,CurrentEndTime,DelayTimeLength,Reason) VALUES(@CaseNo,@CaseStep,@DelayCaseNo,@Applicator,@ApplicationTime,@CurrentEndTime,@DelayTimeLength,@Reason)";
                    List<DbParam> parameters = new List<DbParam>{DbParam.New("CaseNo", bean.CaseNo),
                        DbParam.New("CaseStep", bean.CaseStep),
                        DbParam.New("DelayCaseNo", msi.CaseNo),
                        DbParam.New("Applicator", bean.Applicator),
                        DbParam.New("ApplicationTime", bean.ApplicationTime),
                        DbParam.New("CurrentEndTime", bean.CurrentEndTime),
                        DbParam.New("DelayTimeLength", bean.DelayTimeLength),
                        DbParam.New("Reason", bean.Reason)};
                    string message = "";
                    // Failure is signalled by text in message rather than by an exception, so the
                    // check below picks between 200 and -400.
                    DatabaseHelper.Instance.ExecuteNonQuery(sql, ref message, parameters);
                    if (string.IsNullOrEmpty(message))
                    {
                        result.ResultCode = 200;
                        result.ResultMessage = "申请成功";
                    }
                    else
                    {
                        result.ResultCode = -400;
                        result.ResultMessage = message;
                    }
                }
            }
            catch (Exception ex)
            {
                result.ResultCode = -404;
                result.ResultMessage = ex.Message;
            }
            return result;
        }
    }
}
