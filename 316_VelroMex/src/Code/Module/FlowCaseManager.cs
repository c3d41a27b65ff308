/*
 * Lists the cases a user is currently handling, each paired with the opinion and time recorded by
 * the step that handed it over. GetDoingCase returns result codes instead of throwing: -200 for a
 * database error, -400 when there are no cases, -404 for any other failure and 200 on success.
 */
using System;
using System.Data;
using System.Linq;
using VelroMex.Code.Entity.FlowCase;
using Robot;
using CityServer.Lawer;

namespace VelroMex.Code.Module
{
    /// <summary>
    /// 流程案卷管理
    /// </summary>
    class FlowCaseManager
    {
        /// <summary>
        /// 获取用户在办案卷
        /// </summary>
        /// <param name="userID"></param>
        /// <param name="planID"></param>
        /// <returns></returns>
        public ResultData<DoingCase> GetDoingCase(int userID, int planID)
        {
            ResultData<DoingCase> Res = new ResultData<DoingCase>();

            try
            {
                //查询工程项目流程中的在办件信息     去掉工作计划流程流程id==3
                string strSql;
                string strError = "";
                // Subquery x joins each of the user's FLOWDOINGCASE rows to LANDFLOWGLOB records
                // whose activity is the node named in 前活动 and whose handler is the user named in
                // 前承办人. Subquery y takes the latest 承办时间 per case, and joining on it keeps only
                // that latest record; tied times give several rows. Flow 3 is always excluded, and
                // planID is excluded too when above zero: 7 drops flow 7, while 0 adds no filter.
                strSql = "select x.* from (select  a.*,b.承办时间 as time1,b.承办意见 as Opinion from FLOWDOINGCASE a,LANDFLOWGLOB b where a.案件编号=b.案件编号 and a.承办人ID=" + userID +
                    (planID > 0 ? " AND a.流程ID<>" + planID : "") + "AND a.流程ID<>3 and b.活动ID in (select 活动ID from FLOWNODE where 节点名称=a.前活动) and b.承办人ID in (select 用户ID from FLOW_USERS where 名称=a.前承办人)" +
                    "  ) x,(select  b.案件编号,max(b.承办时间) as time1 from FLOWDOINGCASE a,LANDFLOWGLOB b where a.案件编号=b.案件编号 and a.承办人ID=" + userID +
                    (planID > 0 ? " AND a.流程ID<>" + planID : "") + "AND a.流程ID<>3 and b.活动ID in (select 活动ID from FLOWNODE where 节点名称=a.前活动) and b.承办人ID in (select 用户ID from FLOW_USERS where 名称=a.前承办人) group by b.案件编号) y where x.案件编号=y.案件编号 and x.time1=y.time1";

                DataTable dt = DatabaseHelper.Instance.ExecuteDataTable(strSql, out strError);
                if (!string.IsNullOrEmpty(strError))
                {
                    Res.ResultCode = -200;
                    Res.ResultMessage = strError;
                    return Res;
                }

                if (dt == null || dt.Rows.Count == 0)
                {
                    Res.ResultCode = -400;
                    Res.ResultMessage = "没有在办案卷";
                    return Res;
                }

                foreach (DataRow oRow in dt.Rows)
                {
                    DoingCase oDoingCase = new DoingCase();
                    // Convert.ToInt32 throws on a null column; that ends the loop and returns
                    // -404, with DataList holding the rows built so far.
                    oDoingCase.ID0 = Convert.ToInt32(oRow["ID0"]);
                    oDoingCase.CaseNo = Convert.ToString(oRow["案件编号"]);
                    oDoingCase.ActiveID = Convert.ToInt32(oRow["活动ID"]);
                    oDoingCase.FlowName = Convert.ToString(oRow["流程名称"]);
                    oDoingCase.ActiveName = Convert.ToString(oRow["活动名称"]);
                    oDoingCase.CaseName = Convert.ToString(oRow["案件名称"]);
                    oDoingCase.PreStepUnderTakenManName = Convert.ToString(oRow["前承办人"]);
                    oDoingCase.Opinion = Convert.ToString(oRow["承办意见"]);
                    oDoingCase.FlowID = Convert.ToInt32(oRow["流程ID"]);
                    Res.DataList.Add(oDoingCase);
                }
                Res.ResultCode = 200;
                Res.ResultMessage = "获取在办案卷成功";
            }
            catch (Exception ex)
            {
                Res.ResultCode = -404;
                Res.ResultMessage = ex.Message;
                return Res;
            }

            return Res;
        }
    }
}
