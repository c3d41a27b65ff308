/*
 * Records a request to send a case back. The workflow engine is told to hand the case back first.
 * A row describing the request is then written to CIV_GD_CASEBACK, and only that insert's outcome
 * sets the returned code and message.
 */
using CityWorkFlow.Module;
using MapgisCity_WorkFlowForm.Code.Entity.GD;
using Robot;
using CityServer.Lawer;
using System;
using System.Collections.Generic;

namespace MapgisCity_WorkFlowForm.Code.Module
{
    public class CaseBackManager
    {
        /// <summary>
        /// 申请回退案卷
        /// </summary>
        /// <param name="bean">回退申请实体</param>
        /// <returns></returns>
        public static ResultWithoutData Applicate(CaseBackBean bean)
        {
            ResultWithoutData result = new ResultWithoutData();
            // This runs before the insert. The returned code reflects only the insert's message
            // below.
            WorkFlowSupport.CaseHandBack(Convert.ToString(bean.UserID), bean.Applicator, bean.ID0, bean.Reason);
            string message = "";
            string sql = @"INSERT INTO CIV_GD_CASEBACK(CaseNo, CaseStep, Applicator, ApplicationTime, Reason) 
                VALUES(@CaseNo, @CaseStep, @Applicator, @ApplicationTime, @Reason)";
            List<DbParam> parameters = new List<DbParam>{DbParam.New("CaseNo", bean.CaseNo),
                DbParam.New("CaseStep", bean.CaseStep),
                DbParam.New("Applicator", bean.Applicator),
                DbParam.New("ApplicationTime", bean.ApplicationTime),
                DbParam.New("Reason", bean.Reason)};
            DatabaseHelper.Instance.ExecuteNonQuery(sql, ref message, parameters);
            // ExecuteNonQuery reports failure by filling message. An empty message means success
            // (200); any text is passed back with -400.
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
            return result;
        }
    }
}
