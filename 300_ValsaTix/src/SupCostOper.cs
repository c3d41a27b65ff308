/*
 * Records and reports supplementary project costs in CIV_RENTELIN_PROJECT_SUPCOST. Costs are
 * inserted with a server-side timestamp, edited by ID, listed per project with paging, and summed
 * per calendar month. isLeader checks group membership by a group name and sets per-row role
 * flags, both here and in GetAllProjectMsg2, a role-aware version of the project list that also
 * appears in GetAllProjectMsgOper. All values are written into SQL text with single quotes
 * doubled.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Robot;
using CityServer.Lawer;
using System.Data;

namespace ValsaTix
{
    public class SupCostOper
    {
        public int SupCost(SupCostModel model)
        {
            // The entry time is the server's local time, formatted by the current culture, and is
            // stored as text in TypeInTime; CountProSupCost later reads it back as a date.
            string typeInTime = DateTime.Now.ToString();
            // The batch has the same shape as the report insert: the savepoint comes after the
            // only insert, so the rollback to insertVal undoes nothing that the insert did before
            // the commit.
            string sql = string.Format(@"  BEGIN TRANSACTION;
                     insert into [CIV_RENTELIN_PROJECT_SUPCOST](PROJECTID,USERID,DEPTID,JLFEE,TSFEE,XSYJFEE,QFFJCFEE,REMARK,OTHERFEE,TypeInTime)
                     VALUES('{0}','{1}','{2}','{3}','{4}','{5}','{6}','{7}','{8}','{9}')
                     SAVE TRANSACTION insertVal;
                    if @@error<>0 rollback transaction insertVal;
                    commit transaction;",
                (model.projectID ?? "").Replace("'", "''"),
                (model.userID ?? "").Replace("'", "''"),
                ("" + model.deptID).Replace("'", "''"),
                (model.jlFee ?? "").Replace("'", "''"),
                (model.tsFee ?? "").Replace("'", "''"),
                (model.xsFee ?? "").Replace("'", "''"),
                (model.qffFee ?? "").Replace("'", "''"),
                ("" + model.remark).Replace("'", "''"),
                (model.otherFee ?? "").Replace("'", "''"),
                typeInTime);
            // The returned count comes from the helper's ExecuteNonQuery.
            return Robot.DatabaseHelper.Instance.ExecuteNonQuery(sql);
        }

        public List<SupCostModel> GetProSupCost(int pageSize, int pageNum, string sortFields, string direction, out int totalNum, out string statusCode, out string errMsg, string projectID, string userID)
        {
            totalNum = 0;
            // Costs are filtered by PROJECTID and joined to the project's name and EAS code and to
            // the name of the user who entered them; a missing user or project leaves those
            // columns empty.
            DataTable dt = CityServer.Lawer.DBTool.GetPagedDatatable(string.Format(@"SELECT supcost.*,main.PROJECTNAME,main.EASCODE,users.名称 as 费用录入人员
            FROM [CIV_RENTELIN_PROJECT_SUPCOST] supcost
            left join CIV_RENTELIN_PROJECT_MAIN main on main.ID = supcost.PROJECTID
            left join FLOW_USERS users on users.用户ID = supcost.USERID  where  PROJECTID='{0}'", (projectID ?? "").Replace("'", "''")), pageNum, pageSize, sortFields, direction, out totalNum, out errMsg);
            // A null table with an error message returns null and sets statusCode "1004"; on
            // success statusCode is "0000".
            if (dt == null && errMsg != "")
            {
                statusCode = "1004";
                errMsg = "EX31004:获取事件列表失败，可能需要更新数据库，请联系DBA";
                return null;
            }
            List<SupCostModel> result = new List<SupCostModel>();
            for (int i = 0; i < dt.Rows.Count; i++)
            {
                SupCostModel item = new SupCostModel();
                item.ID = dt.Rows[i]["ID"].ToString();
                item.projectID = dt.Rows[i]["PROJECTID"].ToString();
                item.jlFee = dt.Rows[i]["JLFEE"].ToString();
                item.qffFee = dt.Rows[i]["QFFJCFEE"].ToString();
                item.tsFee = dt.Rows[i]["TSFEE"].ToString();
                item.xsFee = dt.Rows[i]["XSYJFEE"].ToString();
                item.otherFee = dt.Rows[i]["OTHERFEE"].ToString();
                item.userID = dt.Rows[i]["USERID"].ToString();
                item.projectName = dt.Rows[i]["PROJECTNAME"].ToString();
                item.EasCode = dt.Rows[i]["EASCODE"].ToString();
                item.typeInTime = dt.Rows[i]["typeInTime"].ToString();
                item.费用录入人员 = dt.Rows[i]["费用录入人员"].ToString();
                // userID does not change inside the loop, so every row gets the same isLeader
                // value, and the membership query runs once per row.
                if (isLeader(userID, "建设管理单位领导"))
                {
                    item.isLeader = "领导";
                }
                else
                {
                    item.isLeader = "不是领导";
                }
                result.Add(item);
            }
            statusCode = "0000";
            errMsg = "";
            return result;
        }

        public List<SupCostModel> CountProSupCost(string projectID)
        {
            string errMsg = "";
            // Costs are grouped by year, month and project, and ordered chronologically. The month
            // label drops the year, so March of two different years gives two rows, both labelled
            // 3 followed by 月份.
            string sql = string.Format(@"select t.month,t.projectid,
                                sum(TSFEE) as 探伤费总和,
                                sum(XSYJFEE) as 牺牲阳极费总和,
                                sum(qffjcfee) as 全反腐检测费总和,
                                sum(otherfee) as 其他费用总和,
                                sum(jlfee) as 监理费总和
                                from (select *,DATEPART(YEAR,typeintime) as year,DATEPART(MONTH,typeintime) as month
                                from [CIV_RENTELIN_PROJECT_SUPCOST])t where projectid='{0}' group by t.year,t.month,t.projectid order by t.year asc,t.month asc ", (projectID ?? "").Replace("'", "''"));
            DataTable dt = Robot.DatabaseHelper.Instance.ExecuteDataTable(sql, ref errMsg);
            // Null is returned only when the table is null and an error text was set.
            if (dt == null && errMsg != "")
            {
                return null;
            }
            List<SupCostModel> result = new List<SupCostModel>();
            for (int i = 0; i < dt.Rows.Count; i++)
            {
                SupCostModel item = new SupCostModel();
                item.projectID = dt.Rows[i]["PROJECTID"].ToString();
                item.AlljlFee = dt.Rows[i]["监理费总和"].ToString();
                item.AllotherFee = dt.Rows[i]["其他费用总和"].ToString();
                item.AllqffFee = dt.Rows[i]["全反腐检测费总和"].ToString();
                item.AllxsFee = dt.Rows[i]["牺牲阳极费总和"].ToString();
                item.AlltsFee = dt.Rows[i]["探伤费总和"].ToString();
                item.month = dt.Rows[i]["month"].ToString() + "月份";
                result.Add(item);
            }
            return result;
        }

        /// <summary>
        /// Collects the user IDs of every type-2 group with this exact name and checks for an
        /// exact, case-sensitive match with userID.
        /// </summary>
        public static bool isLeader(string userID, string groupName)
        {
            string sql = string.Format(@"select users.用户ID as leaderUserID from [FLOW_GROUPS] groups
             left join FLOW_USER_ROLE role on groups.机构ID = role.机构ID
            left join FLOW_USERS users on users.用户ID = role.用户ID
            where groups.类型=2 and groups.名称='{0}'", (groupName ?? "").Replace("'", "''"));
            DataTable dt = Robot.DatabaseHelper.Instance.ExecuteDataTable(sql);
            List<string> leaderIDs = new List<string>();
            for (int i = 0; i < dt.Rows.Count; i++)
            {
                leaderIDs.Add(dt.Rows[i]["leaderUserID"].ToString());
            }
            if (leaderIDs.Contains(userID))
            {
                return true;
            }
            return false;
        }

        public int UpdateSupCost(SupCostModel model, out string errMsg)
        {
            string execMsg = "";
            int count = 0;
            if (model == null)
            {
                errMsg = "传入数据为空";
                return count;
            }
            // Only the five fee columns change; project, user, remark and entry time keep their
            // stored values, and an ID that matches no row gives a count of 0.
            string sql = string.Format(@" update [CIV_RENTELIN_PROJECT_SUPCOST] set  JLFEE='{0}',TSFEE='{1}',XSYJFEE='{2}',QFFJCFEE='{3}',OTHERFEE='{4}' where ID ='{5}'",
                (model.jlFee ?? "").Replace("'", "''"),
                (model.tsFee ?? "").Replace("'", "''"),
                (model.xsFee ?? "").Replace("'", "''"),
                (model.qffFee ?? "").Replace("'", "''"),
                (model.otherFee ?? "").Replace("'", "''"),
                (model.ID ?? "").Replace("'", "''"));
            try
            {
                // Both a helper-reported message and a thrown exception end up in errMsg, and
                // count stays 0 when the call throws.
                count = Robot.DatabaseHelper.Instance.ExecuteNonQuery(sql, out execMsg);
            }
            catch (Exception ex)
            {
                execMsg = ex.Message;
            }
            finally
            {
                errMsg = execMsg;
            }
            return count;
        }

        public List<ProjectCaseInfo> GetAllProjectMsg2(string userID, string projectName, string easCode, int pageSize, int pageIndex, string sortFields, string direction, string useGasType, string approvalMan, string dateFrom, string dateTo, string userRole, out int totalNum, out string statusCode, out string errMsg)
        {
            totalNum = 0;
            statusCode = "";
            errMsg = "";
            List<ProjectCaseInfo> result = new List<ProjectCaseInfo>();
            string sql = "select * from CIV_RENTELIN_PROJECT_MAIN where EXIST=1";
            // A role string containing "关闭工程人员" skips the per-user project restriction. userRole
            // must not be null, since IndexOf is called on it directly.
            if (userRole.IndexOf("关闭工程人员") == -1)
            {
                sql = LimitsOfRank.ProjectidLimits(userID, sql, "ID");
            }
            // Only the '关闭' state is excluded here, and it is appended after the restriction.
            sql += " and PROJECTSTATE <> '关闭'";
            if (!string.IsNullOrWhiteSpace(projectName))
            {
                sql += string.Format(@" and PROJECTNAME like '%{0}%'", projectName.Replace(" ", "").Replace("'", "''"));
            }
            if (!string.IsNullOrWhiteSpace(easCode))
            {
                // EASCODE is matched as a substring with spaces removed, not exactly as in
                // GetAllProjectMsgOper.
                sql += string.Format(@" and EASCODE like'%{0}%'", easCode.Replace(" ", "").Replace("'", "''"));
            }
            if (!string.IsNullOrWhiteSpace(useGasType))
            {
                sql += string.Format(@" and PROJECTTYPE like '%{0}%'", useGasType.Replace(" ", "").Replace("'", "''"));
            }
            if (!string.IsNullOrWhiteSpace(approvalMan))
            {
                sql += string.Format(@" and CREATEUSER like '%{0}%'", approvalMan.Replace(" ", "").Replace("'", "''"));
            }
            if (!string.IsNullOrWhiteSpace(dateFrom))
            {
                sql += string.Format(@" and CREATETIME >= '{0}'", dateFrom.Replace("'", "''"));
            }
            if (!string.IsNullOrWhiteSpace(dateTo))
            {
                sql += string.Format(@" and CREATETIME <= '{0}'", dateTo.Replace("'", "''"));
            }
            // totalNum counts every filtered match before paging.
            totalNum = Robot.DatabaseHelper.Instance.GetRecordCount(sql, ref errMsg);
            if (pageIndex > 0 && pageSize > 0 && !string.IsNullOrWhiteSpace(sortFields))
            {
                // The bounds follow the same formula as in GetAllProjectMsgOper: page 2 of 10
                // gives start 11 and end 21.
                int startRowIndex = pageSize * (pageIndex - 1) + 1;
                int endRowIndex = pageSize * pageIndex + 1;
                sql = Robot.DatabaseHelper.Instance.Oper.GetPagedQuerySql2(sql, sortFields, startRowIndex, endRowIndex, direction == "desc");
            }
            DataTable dataTable = Robot.DatabaseHelper.Instance.ExecuteDataTable(sql, ref errMsg);
            if (dataTable == null || errMsg != "")
            {
                statusCode = "EX310002";
                errMsg = "查询数据失败" + errMsg;
                return result;
            }
            for (int i = 0; i < dataTable.Rows.Count; i++)
            {
                ProjectCaseInfo pcInfo = new ProjectCaseInfo();
                DataRow dr = dataTable.Rows[i];
                pcInfo.ProjectID = CityServer.Lawer.DBTool.ToString(dr["ID"]);
                pcInfo.ProjectName = CityServer.Lawer.DBTool.ToString(dr["PROJECTNAME"]);
                pcInfo.EasCode = CityServer.Lawer.DBTool.ToString(dr["EASCODE"]);
                pcInfo.CaseNO = CityServer.Lawer.DBTool.ToString(dr["CASENO"]);
                pcInfo.ProjectPlace = CityServer.Lawer.DBTool.ToString(dr["PROJECTADDR"]);
                pcInfo.ProjectState = CityServer.Lawer.DBTool.ToString(dr["PROJECTSTATE"]);
                pcInfo.UseGasType = CityServer.Lawer.DBTool.ToString(dr["PROJECTTYPE"]);
                pcInfo.ApprovalMan = CityServer.Lawer.DBTool.ToString(dr["CREATEUSER"]);
                pcInfo.ApprovalManID = CityServer.Lawer.DBTool.ToString(dr["CREATEUSERID"]);
                pcInfo.ApprovalTime = CityServer.Lawer.DBTool.ToDateString(dr["CREATETIME"]);
                pcInfo.PlanFinishTime = CityServer.Lawer.DBTool.ToDateString(dr["PLANFINISHTIME"]);
                // As in GetProSupCost, the flag depends only on userID and is recomputed with a
                // query for every row.
                if (isLeader(userID, "工程录入员"))
                {
                    pcInfo.isApprovalMan = "工程录入员";
                }
                else
                {
                    pcInfo.isApprovalMan = "不是工程录入员";
                }
                result.Add(pcInfo);
            }
            return result;
        }
    }
}
