/*
 * Loads the cases a user is currently handling, for the mobile client, and returns them as
 * MobileTask items inside a ResultData. The single method runs one SQL query, maps each row to a
 * task, and reports every outcome through ResultCode and ResultMessage rather than by throwing.
 */
using RalveNia.DAL.IxroVex;
using RalveNia.DAL.ValdaLia;
using Robot;
using CityServer.Lawer;
using System;
using System.Data;
using System.Linq;
using System.Runtime.Serialization.Json;

namespace MapgisCity_AltaBex.Code.Common
{
    public class CityMobile
    {
        public ResultData<MobileTask> GetDoingCase(int userID,int planID)
        {
            ResultData<MobileTask> msg = new ResultData<MobileTask>();
            try
            {
                string errMsg = string.Empty;

                // Subquery x joins the user's in-progress cases to their history entries that
                // match the case's previous activity and previous handler. Subquery y takes the
                // latest 承办时间 per case. Joining on case number and time keeps only each case's
                // newest entry, sorted newest first. Flow 3 is always excluded, and planID is
                // excluded only when it is positive. If two entries tie on the latest time, the
                // case appears twice.
                string strSql = @"select x.* from (select  a.*,b.承办时间 as time1,b.承办意见 as Opinion from FLOWDOINGCASE a,LANDFLOWGLOB b where a.案件编号=b.案件编号 and a.承办人ID=" + userID
                    + (planID > 0 ? " AND a.流程ID<>" + planID : "") //过滤项目立项和附件核查流程
                    + @"AND a.流程ID<>3 and b.活动ID in (select 活动ID from FLOWNODE where 节点名称=a.前活动) and b.承办人ID in (select 用户ID from FLOW_USERS where 名称=a.前承办人) 
                ) x,(select  b.案件编号,max(b.承办时间) as time1 from FLOWDOINGCASE a,LANDFLOWGLOB b where a.案件编号=b.案件编号 and a.承办人ID=" + userID
                    + (planID > 0 ? " AND a.流程ID<>" + planID : "") //过滤项目立项和附件核查流程
                    + @"AND a.流程ID<>3 and b.活动ID in (select 活动ID from FLOWNODE where 节点名称=a.前活动) and b.承办人ID in (select 用户ID from FLOW_USERS where 名称=a.前承办人) group by b.案件编号) y where x.案件编号=y.案件编号 and x.time1=y.time1 order by time1 desc";

                DataTable dt = DatabaseHelper.Instance.ExecuteDataTable(strSql, ref errMsg);
                // Result codes: -200 means the database reported an error, -400 means no rows, 200
                // means success, and -404 means an exception such as a DBNull in an integer column
                // reaching Convert.ToInt32.
                if(!string.IsNullOrEmpty(errMsg))
                {
                    msg.ResultCode = -200;
                    msg.ResultMessage = errMsg;
                    return msg;
                }
                else
                {
                    if (dt==null || dt.Rows.Count==0)
                    {
                        msg.ResultCode = -400;
                        msg.ResultMessage = "没有在办案卷";
                        return msg;
                    }
                }

                foreach (DataRow item in dt.Rows)
                {
                    MobileTask temp = new MobileTask();
                    temp.ID0 = Convert.ToInt32(item["ID0"]);
                    temp.CaseNo = Convert.ToString(item["案件编号"]);
                    temp.ActiveID = Convert.ToInt32(item["活动ID"]);
                    temp.FlowName = Convert.ToString(item["流程名称"]);
                    temp.ActiveName = Convert.ToString(item["活动名称"]);
                    temp.CaseName = Convert.ToString(item["案件名称"]);
                    temp.PreStepUnderTakenManName = Convert.ToString(item["前承办人"]);
                    temp.Opinion = Convert.ToString(item["Opinion"]);
                    temp.FlowID = Convert.ToInt32(item["流程ID"]);
                    msg.DataList.Add(temp);
                }

                msg.ResultCode = 200;
                msg.ResultMessage = "获取在办案卷成功";
                return msg;
            }
            catch (Exception ex)
            {
                msg.ResultCode = -404;
                msg.ResultMessage = ex.Message;
            }

            return msg;

        }
    }
}
