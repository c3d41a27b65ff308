/*
 * Reads attachment and equipment-maintenance review records by building SQL text and running it
 * through DatabaseHelper.Instance. One method returns the joined path and file name of each
 * attachment under a given path. The other builds a filtered, optionally paged query over review
 * records and maps each row into a CureTaskCheckInfo. Both report through out parameters:
 * statusCode starts as "0000" and errMsg as empty, and either is replaced when validation or the
 * query fails.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Data;
using System.Data.SqlClient;
using Robot;
using DBTool = CityServer.Lawer.DBTool;

namespace TelnoDex
{
    public partial class EquipmentMaintenance
    {
        /// <summary>
        /// Returns null in three cases: a blank path (statusCode "2001"), a query error reported
        /// through errMsg (statusCode "1004"), and no matching rows, where statusCode stays "0000";
        /// callers must check statusCode to tell an empty result from a failure.
        /// </summary>
        public List<string> GetFileByPath(string path, out string statusCode, out string errMsg)
        {
            statusCode = "0000";
            errMsg = "";
            if (string.IsNullOrWhiteSpace(path))
            {
                statusCode = "2001";                
                errMsg = "EX" + statusCode + "：路径不存在，请检查";
                return null;
            }

            // Single quotes in path are doubled so the value stays inside the quoted literal; each
            // result is path + '/' + filename, e.g. path "a/b" and filename "c.pdf" give
            // "a/b/c.pdf".
            string sql = string.Format(" select path+'/'+filename as files from  CIV_COMMON_ATTACHMENT where path = '{0}'" , path.Replace("'", "''"));
            DataTable dt = DatabaseHelper.Instance.ExecuteDataTable(sql, out errMsg);
            if (!string.IsNullOrWhiteSpace(errMsg))
            {
                statusCode = "1004";
                errMsg = "EX" + statusCode + "：" + errMsg;
                return null;
            }

            if (dt == null || dt.Rows.Count == 0)
            {
                return null;
            }          

            List<string> files = new List<string>();
            foreach (DataRow item in dt.Rows)
            {
                files.Add(item["files"].ToString());                
            }
            return files;
        }

        #region 巡检审核人获取列表
        /// <summary>
        /// 巡检审核人获取列表
        /// </summary>
        /// <returns></returns>
        public List<CureTaskCheckInfo> GetRagulatorTaskInfoList(int pageSize, int pageIndex, string sortFields, string direction,
            string userID, string bizName, string dateFrom, string dateTo, string verifyState, string taskInfo,
            out int totalNum, out string statusCode, out string errMsg)
        {
            totalNum = 0;
            statusCode = "0000";
            errMsg = "";
            List<CureTaskCheckInfo> list = new List<CureTaskCheckInfo>();
            try
            {               
                // The base query drops rows whose 是否删除 is '1' but keeps NULL ones; "where 1=1"
                // lets each optional filter below be appended the same way with " and ...".
                string sql = string.Format(@"
                            select distinct 
                              ID
                              ,事件编号
                              ,工单编号 as CaseNo
                              , 送审名称 as Name
                              , 审核人ID as CheckerID
                              , 审核人姓名 as CheckerName
                              , 审核时间 as CheckTime
                              ,上报人ID as SenderID 
                              ,上报人名称 as SenderName
                              ,不通过原因 as Reason
                              , 是否通过 as IsPass
                              ,上报时间 as CreateTime
                              ,上报站点 as Station
                            FROM 设备养护审核表 patrolCheck                    
                            where 1=1 and (是否删除 is NULL or 是否删除 <> '1')");

                #region 条件
                if (!string.IsNullOrWhiteSpace(bizName))
                {
                    sql += string.Format(" and patrolCheck.业务名称 = '{0}'", bizName.Replace("'", "''"));
                }
                // The date range is added only when both bounds are given; with just one bound, no
                // date filter applies.
                if (!string.IsNullOrWhiteSpace(dateFrom) && !string.IsNullOrWhiteSpace(dateTo))
                {
                    sql += string.Format(" and patrolCheck.上报时间 >= '{0}' and patrolCheck.上报时间<='{1}'", dateFrom.Replace("'", "''"), dateTo.Replace("'", "''"));
                }
                if (!string.IsNullOrWhiteSpace(verifyState))//审核状态
                {
                    sql += string.Format(" and patrolCheck.是否通过 = '{0}'", verifyState.Replace("'", "''"));
                }                
                if (!string.IsNullOrWhiteSpace(taskInfo))
                {
                    // The trimmed text must match 工单编号 through LIKE with no added wildcards, while
                    // 送审名称 matches it anywhere because the value is wrapped in %.
                    sql += string.Format(" and (patrolCheck.工单编号 like '{0}' or patrolCheck.送审名称 like '%{0}%') ", taskInfo.Trim().Replace("'", "''"));
                }
                #endregion
                

                // The count runs on the unpaged query, so totalNum covers all matching rows, not
                // just the current page.
                totalNum = DatabaseHelper.Instance.GetRecordCount(sql,out errMsg);
                if (pageIndex > 0 && pageSize > 0 && !string.IsNullOrWhiteSpace(sortFields))
                {
                    // Paging applies only when pageIndex, pageSize and sortFields are all set;
                    // with pageSize 20 and pageIndex 3, minNum is 41 and maxNum is 61. Sorting is
                    // descending only for the exact lowercase "desc".
                    int minNum = pageSize * (pageIndex - 1) + 1;
                    int maxNum = pageSize * (pageIndex) + 1;
                    sql = DatabaseHelper.Instance.Oper.GetPagedQuerySql2(sql, sortFields, minNum, maxNum, direction == "desc");
                }
                DataTable dt = DatabaseHelper.Instance.ExecuteDataTable(sql,out errMsg);

                if (dt==null || errMsg != "")
                    throw new Exception("查询失败");

                foreach (DataRow row in dt.Rows)
                {
                    CureTaskCheckInfo item = new CureTaskCheckInfo();                    
                    int id;
                    // An empty or non-numeric ID leaves id at 0 instead of failing the row.
                    int.TryParse(row["ID"].ToString(), out id);
                    item.ID = id;
                    item.eventCode = row["事件编号"].ToString();
                    item.CaseNo = row["CaseNo"].ToString();
                    item.Name = row["Name"].ToString();                    
                    item.CheckerID = row["CheckerID"].ToString();
                    item.CheckerName = row["CheckerName"].ToString();
                    item.CheckTime = DBTool.ToDateString(row["CheckTime"]);
                    item.SenderID = row["SenderID"].ToString();
                    item.SenderName = row["SenderName"].ToString();
                    item.CreateTime = DBTool.ToDateString(row["CreateTime"]);
                    item.Reason = row["Reason"].ToString();
                    item.IsPass = row["IsPass"].ToString();

                    item.Station = row["Station"].ToString();

                    list.Add(item);
                }

            }
            catch (Exception ex)
            {
                // Any failure, including the thrown "查询失败", ends here; the list is still returned,
                // either empty or holding the rows mapped before the failure.
                statusCode = "1004";
                errMsg = ex.Message;
            }
            
            return list;
        }
        #endregion
    }
}
