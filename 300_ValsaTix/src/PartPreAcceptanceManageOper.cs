/*
 * Stores pre-acceptance requests in CIV_RENTELIN_PROJECT_PREACCEPTANCE and starts a workflow case
 * for them. A caller first saves a row through savePartAcceptDetails to get its ID, then passes
 * that ID to CreatePrjPartPreAcceptFlow, which writes the new case number onto the row. Once a
 * case number is set, GetProjectPartAcceptDetails stops returning that row, because it lists only
 * rows with an empty CASENO. Failures come back through the statusCode and errMsg out parameters,
 * with codes 1001 to 1004, and not as exceptions. Text values pass through SqlText before they are
 * placed inside quoted SQL literals.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Data;
using Robot;
using MapgisCity_WorkFlow;

namespace ValsaTix
{
    public class PartPreAcceptanceManageOper
    {
        /// <summary>
        /// 转义SQL字符串中的单引号
        /// </summary>
        private static string SqlText(object value)
        {
            // A null value becomes an empty string. Otherwise each single quote is doubled, so
            // O'Neil becomes O''Neil and the value stays inside one '...' literal.
            return value == null ? "" : value.ToString().Replace("'", "''");
        }

        /// <summary>
        /// 获取项目列表
        /// </summary>
        /// <param name="userID">用户ID</param>
        /// <param name="stage">阶段参数</param>
        /// <param name="statusCode">状态码</param>
        /// <param name="errMsg">状态消息</param>
        /// <returns></returns>
        public List<PartPreAcceptanceModel> GetProjectPartAcceptDetails(string userID, string stage, string projectID, string CaseNO, out string statusCode, out string errMsg)
        {
            statusCode = "";
            errMsg = "";

            List<PartPreAcceptanceModel> cc = new List<PartPreAcceptanceModel>();

            // The empty CASENO filter keeps only this user's rows for the project that are not yet
            // attached to a workflow case.
            string onlyOneSel = string.Format(" select * from [CIV_RENTELIN_PROJECT_PREACCEPTANCE] where ProjectID = '{0}' and LAUNCHMANID = '{1}' and CASENO = ''", SqlText(projectID), SqlText(userID));
            DataTable dataTable = DatabaseHelper.Instance.ExecuteDataTable(onlyOneSel, ref errMsg);
            // A failed query gives a null table, and errMsg is filled through ref. Both that case
            // and an empty result return an empty list, and statusCode stays empty.
            if (dataTable == null || dataTable.Rows.Count == 0)
            {
                return cc;
            }
            else
            {
                foreach (DataRow row in dataTable.Rows)
                {
                    PartPreAcceptanceModel a = new PartPreAcceptanceModel();
                    // Convert.ToInt32 throws on a DBNull in ID or LAUNCHMANID. DBNull.ToString()
                    // yields an empty string for the text columns.
                    a.ID = Convert.ToInt32(row["ID"]);
                    a.LAUNCHUNIT = row["LAUNCHUNIT"].ToString();
                    a.LAUNCHMAN = row["LAUNCHMAN"].ToString();
                    a.LAUNCHMANID = Convert.ToInt32(row["LAUNCHMANID"]);
                    a.LAUNCHTIME = row["LAUNCHTIME"].ToString();
                    a.CaseNO = row["CASENO"].ToString();
                    a.DESCRIPTION = row["DESCRIPTION"].ToString();
                    a.PARTDESCRIPTION = row["PARTDESCRIPTION"].ToString();
                    a.LaunchUnitID = row["LAUNCHUNITID"].ToString();
                    a.partPreAcceptanceTime = row["preacceptance_time"].ToString();
                    a.DESCRIPTION_POS = row["PARTADDRDES"].ToString();
                    cc.Add(a);
                }
                return cc;
            }
        }

        /// <summary>
        /// 保存工作流申请信息
        /// </summary>
        /// <param name="userID">用户ID</param>
        /// <param name="list">表单实体</param>
        /// <param name="statusCode">状态码</param>
        /// <param name="errMsg">状态消息</param>
        /// <returns></returns>
        public int savePartAcceptDetails(string userID, PartPreAcceptanceModel list, out string statusCode, out string errMsg)
        {
            statusCode = "";
            errMsg = "";
            int count = 0;
            string sql = string.Empty;
            // An ID of 0 marks a new record and leads to an insert. Any other ID rewrites only
            // PARTDESCRIPTION and PARTADDRDES.
            if (list.ID == 0)
            {
                // The insert ends with "select @@identity" so ExecuteScalar returns the new row
                // ID; the update ends with "select @@rowcount" so ExecuteScalar returns the number
                // of rows updated.
                sql = string.Format(@"insert into CIV_RENTELIN_PROJECT_PREACCEPTANCE(Projectid,launchunit,launchman,launchmanid,launchtime,caseno,description,launchunitid,preacceptance_time,PARTADDRDES,ISPART,PARTDESCRIPTION)values('{0}','{1}','{2}','{3}','{4}','{5}','{6}','{7}','{8}','{9}','{10}','{11}');select @@identity",
                         SqlText(list.ProjectID), SqlText(list.LAUNCHUNIT), SqlText(list.LAUNCHMAN), list.LAUNCHMANID, SqlText(list.LAUNCHTIME), SqlText(list.CaseNO), SqlText(list.DESCRIPTION), SqlText(list.LaunchUnitID), DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss"), SqlText(list.DESCRIPTION_POS), "是", SqlText(list.PARTDESCRIPTION));
            }
            else
            {
                // The ispart='是' condition matches only rows that the insert branch flagged. Any
                // other ID gives a rowcount of 0, which ends in status 1001.
                sql = string.Format(@"update CIV_RENTELIN_PROJECT_PREACCEPTANCE set PARTDESCRIPTION = '{0}' , PARTADDRDES = '{1}' where ID = '{2}' and ispart='是';select @@rowcount", SqlText(list.PARTDESCRIPTION), SqlText(list.DESCRIPTION_POS), list.ID);
            }
            
            try
            {
                // For an insert the scalar is the new identity, for example 57. A null scalar
                // converts to 0 and takes the failure branch.
                count = Convert.ToInt32(DatabaseHelper.Instance.ExecuteScalar(sql,ref errMsg));
                if (count <= 0)
                {
                    statusCode = "1001";
                    errMsg = "插入或更新数据失败";
                    return count;
                }
            }
            catch (Exception e)
            {
                // On an exception, statusCode stays empty and count stays 0, so the caller must
                // check errMsg.
                errMsg = e.Message;
            }
            return count;
        }

        /// <summary>
        /// 工作流进程申请案卷创建
        /// </summary>
        /// <param name="userID"></param>
        /// <param name="pb"></param>
        /// <param name="statusCode"></param>
        /// <param name="errMsg"></param>
        /// <returns></returns>
        public string CreatePrjPartPreAcceptFlow(string userID, PartPreAcceptanceModel pb, out string statusCode, out string errMsg)
        {
            statusCode = "";
            errMsg = "";

            // Only a blank ID is rejected here. A non-numeric ID later parses to 0 through
            // TryParse.
            if (string.IsNullOrWhiteSpace(userID))
            {
                errMsg = "用户不存在";
                statusCode = "1001";
                return "";
            }

            string wfName = "竣工验收预验";
            // The flow is looked up by its fixed name, and any ID below 1 is treated as not found.
            int flowID = CityWorkFlow.Module.WorkFlowSupport.GetFlowIDByName(wfName);
            if (flowID < 1)
            {
                statusCode = "1002";
                errMsg = "错误的流程ID";
                return "";
            }

            CityWorkFlow.Module.WorkFlowSupport.GetFirstActiveIDByFlowID(flowID);
            string strCaseIdS = string.Empty;
            int usidTamp = 0;
            int.TryParse(userID, out usidTamp);
            // The case is created with the parsed user as initiator and pb.NextUserID as the next
            // handler. The returned string is the case number used below.
            strCaseIdS = CityWorkFlow.Module.WorkFlowSupport.WFCreateNewCase(wfName, usidTamp, pb.NextUserID, wfName, "预验收申请");

            if (string.IsNullOrWhiteSpace(strCaseIdS))
            {
                errMsg = "创建工作流案卷失败";
                statusCode = "1003";
                return "";
            }
            // One batch stamps the case number on row pb.ID, so that row must already be saved,
            // and adds a caseflow row with FinishFlag 0 and EXIST 1. The savepoint lets a failed
            // caseflow insert roll back alone while the CaseNO update still commits.
            string sql = @"begin transaction
                update [CIV_RENTELIN_PROJECT_PREACCEPTANCE] set CaseNO = '{0}' where ID = '{1}';
                save transaction start;
                insert into CIV_RENTELIN_PROJECT_CASEFLOW (ProjectID,CaseNO,CreateTime,FinishFlag,EXIST) values ('{2}','{0}','{3}','{4}','{5}')
                if @@ERROR <> 0  rollback transaction start;
                commit transaction;";
            sql = string.Format(sql, SqlText(strCaseIdS), pb.ID, SqlText(pb.ProjectID), DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss"), 0, 1);
            // A result of 0 affected rows is reported as status 1004 with an empty return value.
            if (DatabaseHelper.Instance.ExecuteNonQuery(sql) == 0 || errMsg != "")
            {
                errMsg = "创建工作流失败";
                statusCode = "1004";
                return "";
            }
            // Each message is tagged with the new case number. SendMultiMessage then overwrites
            // statusCode and errMsg, so the caller sees the outcome of sending while still getting
            // the case number back.
            if (pb.FlowMessages.Count > 0)
            {
                ProjectMessageOper messageInfo = new ProjectMessageOper();
                List<ProjectMessageInfo> info = new List<ProjectMessageInfo>();
                foreach (ProjectMessageInfo m in pb.FlowMessages)
                {
                    m.CASENO = strCaseIdS;
                    info.Add(m);
                }
                messageInfo.SendMultiMessage(info, out statusCode, out errMsg);
            }
            return strCaseIdS;
        }
    }
}
