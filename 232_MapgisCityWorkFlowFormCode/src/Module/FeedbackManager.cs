/*
 * Records a reply to a work order. CaseNo, FlowName and StepName are added to the submitted
 * controls, which then go to SourceEventManager.ReportGDForm for the reply table. When the
 * FeedbackPattern setting is missing or 1, the case's earlier replies are deleted first so each
 * case keeps one; any other value keeps every reply.
 */
using MapgisCity_WorkFlowForm.Code.Entity.GD;
using Robot;
using CityServer.Lawer;
using System;
using System.Collections.Generic;
using CityWorkFlow.Module;
using System.Data.Common;
using Peldavia.MapGISCitySvr.Lawer.Base;

namespace MapgisCity_WorkFlowForm.Code.Module
{
    public class FeedbackManager
    {
        /// <summary>
        /// 工单回复，即在回复表中插入一条记录
        /// </summary>
        /// <param name="caseNo"></param>
        /// <param name="flowName"></param>
        /// <param name="stepName"></param>
        /// <param name="tableName">历史工单表名</param>
        /// <param name="controls"></param>
        /// <returns></returns>
        /// <remarks>根据 FeedbackPattern 的配置来确定是增添回复还是覆盖回复，str=1时一个案件只有一次回复，str=2时一个案件支持多次回复</remarks>
        public static ResultData<string> Feedback(string caseNo,string flowName,string stepName, string tableName, List<GDControlBase> controls)
        {
            ResultData<string> result = new ResultData<string>();
            try
            {
                // These are appended to the caller's list, so that list has changed after the
                // call.
                controls.Add(new GDControlBase() { Name = "CaseNo", Value = caseNo });
                controls.Add(new GDControlBase() { Name = "FlowName", Value = flowName });
                controls.Add(new GDControlBase() { Name = "StepName", Value = stepName });
                //默认为覆盖
                string feedbackPattern = Utility.GetConfigValue("FeedbackPattern");
                if (feedbackPattern == null || feedbackPattern.Equals("1"))
                {
                    string message = "";
                    string deleteSql = "DELETE FROM " + tableName + " WHERE CaseNo = @caseNo";
                    DatabaseHelper.Instance.ExecuteNonQuery(deleteSql,ref message, DbParam.New("caseNo", caseNo));
                }
                // The reported result is returned as is; this method itself sets -200 only when an
                // exception is thrown.
                return SourceEventManager.ReportGDForm(tableName, controls);
            }
            catch (Exception ex)
            {
                result.ResultCode = -200;
                result.ResultMessage = ex.Message;              
            }
            return result;
        }
    }
}
