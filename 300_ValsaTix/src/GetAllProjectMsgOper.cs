/*
 * Builds a filtered, optionally paged list of active projects that the given user may see, and
 * reports the total match count and any failure through out parameters. A base query on
 * CIV_RENTELIN_PROJECT_MAIN is first narrowed by LimitsOfRank.ProjectidLimits, then each non-blank
 * filter adds one AND clause. The total is counted on the filtered but unpaged query. The query is
 * then wrapped for paging, executed, and each row is mapped to a ProjectCaseInfo. On success
 * statusCode stays empty; on failure it becomes "EX310002" and an empty list is returned.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Robot;
using CityServer.Lawer;
using System.Data;

namespace ValsaTix
{
    public class GetAllProjectMsgOper
    {
        public List<ProjectCaseInfo> GetAllProjectMsg(string userID, string projectName, string easCode, int pageSize,int pageIndex, string sortFields, string direction, string useGasType, string approvalMan, string dateFrom, string dateTo, out int totalNum, out string statusCode, out string errMsg)
        {
            totalNum = 0;
            statusCode = "";
            errMsg = "";
            List<ProjectCaseInfo> result = new List<ProjectCaseInfo>();
            // Only rows with EXIST=1 are kept, and projects in the three listed states, '待开工',
            // '待分配' and '关闭', never appear in the result.
            string sql = string.Format(@"select * from CIV_RENTELIN_PROJECT_MAIN where EXIST=1  and PROJECTSTATE not in ('待开工','待分配','关闭')");
            // The user-based restriction is applied before any filter, so every later clause is
            // appended after whatever SQL this call returns, with the ID column named here.
            sql = LimitsOfRank.ProjectidLimits(userID, sql,"CIV_RENTELIN_PROJECT_MAIN.ID ");

            if (!string.IsNullOrWhiteSpace(projectName))
            {
                // Spaces are removed from the search text, and single quotes are doubled so the
                // value stays inside its SQL literal; searching for "A B" matches a stored name
                // containing "AB".
                sql += string.Format(@" and PROJECTNAME like '%{0}%'", projectName.Replace(" ", "").Replace("'", "''"));
            }
            if (!string.IsNullOrWhiteSpace(easCode))
            {
                // EASCODE must match exactly here, unlike the other text filters, which match a
                // substring with LIKE.
                sql += string.Format(@" and EASCODE='{0}'", easCode.Replace("'", "''"));
            }

            if (!string.IsNullOrWhiteSpace(useGasType))
            {
                sql += string.Format(@" and PROJECTTYPE like '%{0}%'", useGasType.Replace("'", "''"));
            }
            if (!string.IsNullOrWhiteSpace(approvalMan))
            {
                sql += string.Format(@" and CREATEUSER like '%{0}%'", approvalMan.Replace("'", "''"));
            }
            if (!string.IsNullOrWhiteSpace(dateFrom))
            {
                // Both date bounds are inclusive and are compared as strings, in whatever format
                // the caller passes.
                sql += string.Format(@" and CREATETIME >= '{0}'", dateFrom.Replace("'", "''"));
            }
            if (!string.IsNullOrWhiteSpace(dateTo))
            {
                sql += string.Format(@" and CREATETIME <= '{0}'", dateTo.Replace("'", "''"));
            }
            // The count runs on the filtered but unpaged query, so totalNum is the number of all
            // matches, not the size of one page.
            totalNum = Robot.DatabaseHelper.Instance.GetRecordCount(sql, ref errMsg);
            // Paging is applied only when pageIndex and pageSize are positive and a sort field is
            // given; otherwise every matching row is returned.
            if (pageIndex > 0 && pageSize > 0 && !string.IsNullOrWhiteSpace(sortFields))
            {
                // Sort text containing anything but letters, digits, whitespace, underscore, comma
                // or dot is replaced by "ID"; "PROJECTNAME, ID" passes, while "ID;x" becomes "ID".
                if (!sortFields.All(c => char.IsLetterOrDigit(c) || char.IsWhiteSpace(c) || c == '_' || c == ',' || c == '.'))
                {
                    sortFields = "ID";
                }
                // Row bounds are one-based; pageSize 20 and pageIndex 3 give start 41 and end 61,
                // which are passed to GetPagedQuerySql2 along with a descending flag that is set
                // only for the exact string "desc".
                int startRowIndex = pageSize * (pageIndex - 1) + 1;
                int endRowIndex = pageSize * pageIndex + 1;
                sql = Robot.DatabaseHelper.Instance.Oper.GetPagedQuerySql2(sql, sortFields, startRowIndex, endRowIndex, direction == "desc");
            }
            DataTable dateTable = Robot.DatabaseHelper.Instance.ExecuteDataTable(sql, ref errMsg);
            // A null table or any accumulated error text counts as failure; the prefixed message
            // keeps the database error text at its end.
            if (dateTable == null || errMsg != "")
            {
                statusCode = "EX310002";
                errMsg = "查询数据失败" + errMsg;
                return result;
            }
            for (int i = 0; i < dateTable.Rows.Count; i++)
            {
                ProjectCaseInfo pcInfo = new ProjectCaseInfo();
                DataRow dr = dateTable.Rows[i];
                //创建事件的id
                pcInfo.ProjectID = CityServer.Lawer.DBTool.ToString(dr["ID"]);
                //创建事件的名称
                pcInfo.ProjectName = CityServer.Lawer.DBTool.ToString(dr["PROJECTNAME"]);
                //创建事件的Eas代码
                pcInfo.EasCode = CityServer.Lawer.DBTool.ToString(dr["EASCODE"]);
                //创建事件的CaseNO
                pcInfo.CaseNO = CityServer.Lawer.DBTool.ToString(dr["CASENO"]);
                //创建事件的Place
                pcInfo.ProjectPlace = CityServer.Lawer.DBTool.ToString(dr["PROJECTADDR"]);
                //创建事件的状态
                pcInfo.ProjectState = CityServer.Lawer.DBTool.ToString(dr["PROJECTSTATE"]);
                //创建事件的事件类型
                pcInfo.UseGasType = CityServer.Lawer.DBTool.ToString(dr["PROJECTTYPE"]);
                //创建事件的请准人
                pcInfo.ApprovalMan = CityServer.Lawer.DBTool.ToString(dr["CREATEUSER"]);
                //创建事件的请准时间
                pcInfo.ApprovalTime = CityServer.Lawer.DBTool.ToDateString(dr["CREATETIME"]);
                //创建事件的竣工时间
                pcInfo.PlanFinishTime = CityServer.Lawer.DBTool.ToDateString(dr["PLANFINISHTIME"]);
                result.Add(pcInfo);
            }
            return result;
        }

    }
}
