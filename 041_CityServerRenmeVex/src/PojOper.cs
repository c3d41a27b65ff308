/*
 * Reads work orders and their flow state from the database and maps the rows to response models.
 * GetPojList lists projects whose construction area is filled in, with optional bounds on report
 * time, and labels each one finished or in progress. GetFeedbackInfo returns the handler and time
 * records of the feedback node for one case. Each method reports its outcome through status codes
 * and an error message rather than exceptions.
 */
using CityServer.RenmeVex;
using CityServer.Lawer;
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Linq;

namespace CityServer.RenmeVex
{
    public class PojOper
    {
        /// <summary>
        /// 【接口名】：工程工单列表
        /// 【表&相关表名】：工程监护工单表,流程表
        /// 【入参】：开始时间, 结束时间
        /// 【出参】：工程列表
        /// </summary>
        /// <param name="startTime"></param>
        /// <param name="endTime"></param>
        internal static Results<PojStatu> GetPojList(string startTime, string endTime)
        {
            Results<PojStatu> response = new Results<PojStatu>();
            response.say.statusCode = "0000";
            response.say.errMsg = "";

            // Only orders with a non-empty construction area are listed. The join drops orders
            // that have no row in the flow-state table.
            string sql = @"select T1.ID,T1.[工程名称],T1.[施工区域],T2.[是否结束] 
                           from [工程监护工单表] T1 join 工单流程状态表 T2
                           on T1.[工单编号]=T2.[工单编号] 
                           where T1.[施工区域] is not null and T1.[施工区域]<>''";
            if (!string.IsNullOrWhiteSpace(startTime))
            {
                // Single quotes are doubled so that the value stays one SQL string literal. Both
                // bounds are inclusive and compared as text.
                sql += " and T1.[上报时间]>='" + startTime.Replace("'", "''") + "'";
            }

            if (!string.IsNullOrWhiteSpace(endTime))
            {
                sql += " and T1.[上报时间]<='" + endTime.Replace("'", "''") + "'";
            }

            DataTable caseTable = DataBaseHelper.ExecuteDataTable(sql);
            // A null table is the only failure signal checked here. It yields "0001" and an empty
            // list.
            if (caseTable == null)
            {
                response.say.statusCode = "0001";
                response.say.errMsg = "服务错误";
                return response;
            }

            foreach (DataRow row in caseTable.Rows)
            {
                PojStatu pojStatu = new PojStatu();
                pojStatu.pojId = DBTool.ToInt(row["ID"]);
                pojStatu.pojName = DBTool.ToString(row["工程名称"]);
                pojStatu.rings = DBTool.ToString(row["施工区域"]);
                // Only the text "1" counts as finished. Null or any other value means in progress.
                pojStatu.status = DBTool.ToString(row["是否结束"]) == "1" ? "已完工" : "进行中";
                response.getMe.Add(pojStatu);
            }
            return response;
        }
        
        public List<FeedbackInfo> GetFeedbackInfo(string CaseNo, out string statusCode, out string errMsg)
        {
            statusCode = "0000";
            errMsg = "";
            List<FeedbackInfo> list = new List<FeedbackInfo>();
            string sql = "select t.* from LANDFLOWGLOB t left join FLOWNODE t1 on t.活动ID = t1.活动ID where t1.节点名称 = '反馈' and t.案件编号 ='" + (CaseNo == null ? null : CaseNo.Replace("'", "''")) + "' ";
            DataTable dt = DataBaseHelper.ExecuteDataTable(sql, out errMsg);
            // Any error text from the helper ends the call with "1001" and a null result, not an
            // empty list.
            if (errMsg != "")
            {
                statusCode = "1001";
                return null;
            }
            // No rows means the order has not reached feedback. The code sets "1002" but still
            // returns the empty list.
            if (dt.Rows.Count == 0)
            {
                errMsg = "工单未到反馈节点！";
                statusCode = "1002";
            }
            foreach (DataRow dr in dt.Rows)
            {
                FeedbackInfo info = new FeedbackInfo();
                info.userID = DBTool.ToString(dr["承办人ID"]);
                info.STTime = DBTool.ToString(dr["承办时间"]);
                info.EndTime = DBTool.ToString(dr["办结时间"]);
                if (info.EndTime == "")
                {
                    // A missing completion time is filled with the current local time, so open
                    // records show "now" as their end.
                    info.EndTime = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");
                }
                list.Add(info);
            }
            return list;
        }
    }
}
